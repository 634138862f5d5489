/*
 * Runs one-time tutorial triggers. An HP hint listens to the player's low-HP event until it fires
 * while no other tutorial is active; it then tops up a stock item and starts the Hp tutorial,
 * recording in PlayerPrefs that it is done. A comment request is sent to the system while the
 * CanComment preference is 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

namespace PelreVio
{
    public sealed class SpeacialEducation:MonoBehaviour
    {
        public static SpeacialEducation instance;
        public bool AutoInitHp;
        void Awake()
        {
            instance = this;
        }
        void OnDisable()
        {
            instance = null;
            StopAllCoroutines();
        }
        IEnumerator Start()
        {
            // Waiting to the end of the first frame lets other objects' Awake and Start run first,
            // since EducationHP uses Player.instance.
            yield return new WaitForEndOfFrame();
            if (AutoInitHp)
            {
                EducationHP();
            }
        }
        public void BeginSpecialEducation(string _educationName)
        {
            // Names other than @Comment and @Hp are ignored.
            switch (_educationName)
            {
                case "@Comment":
                    EducationComment();
                    break;
                case "@Hp":
                    EducationHP();
                    break;
            }
        }

        private void EducationComment()
        {
            if(PlayerPrefs.GetInt("CanComment",1 )== 1)
            {
              MessageExchanger.SendToSystem("comment=ask");
            }
        }
        private void EducationHP()
        {
            if(PlayerPrefs.GetInt("EducationHP",0) == 0)
            {
                Player.instance.lowHP.AddListener(OnHpLow);
            }
        }

        private void OnHpLow()
        {
            if(EducationInfo.instance !=null && EducationInfo.instance.isEducating == false)
            {
                // Unsubscribing first makes the hint fire at most once per subscription.
                Player.instance.lowHP.RemoveListener(OnHpLow);
                StartCoroutine(_OnHpLow());
            }
        }

        private IEnumerator _OnHpLow()
        {
            yield return new WaitForSeconds(0.3f);
            // Skipped if the player died during the 0.3 second wait.
            if(Player.instance.hp > 0)
            {
                PELVITIXNode_Goods goods = PELVITIXContainer.instance.goodsList.GetValueWithKey(2);
                // Ensures at least 5 of the goods with key 2: a count of 0 becomes 5 and registers
                // its spell before adding the shop item; 3 becomes 5, while 7 stays 7.
                if (goods.curCount == 0)
                {
                    goods.curCount = 5;
                    PELVITIXContainer.instance.spellList[goods.attachedSpell].Regist(1);
                    MessageExchanger.SendToUI("add_shopitem=sprite:"+goods.icon+";count:"+goods.curCount+";id:"+goods.id);
                }
                else
                {
                    if (goods.curCount < 5)
                    {
                        goods.curCount = 5;
                    }
                    MessageExchanger.SendToUI("redraw_shopitem=0_count:" + goods.curCount);
                }

                PlayerPrefs.SetInt("EducationHP", 1);
                EducationInfo.instance.BeginEducation("Hp");
            }
        }
    }
}

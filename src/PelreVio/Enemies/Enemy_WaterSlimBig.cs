/*
 * A sleeping water-slime trap that reacts whenever something enters its trigger. Activation turns
 * it around, marks it asleep and starts a repeating eye blink. Each player contact casts its main
 * spell. If the player is still short of its standing distance and less than 4 units above it, it
 * also casts a push-back spell and may step back; otherwise the contact counts as a kill and
 * grants experience. Its level sets both its attributes and its step-back budget.
 */
using UnityEngine;
using DG.Tweening;

namespace PelreVio.Enemies
{
    public class Enemy_WaterSlimBig : EnemyTriggerTrap
    {
        [SerializeField]
        protected MaterialAnimation materialAnimation;

        [SerializeField, HideInInspector]
        protected int pushBackSpellID;

        private int remainCount = 0;

        public override int Level
        {
            get
            {
                return base.Level;
            }

            set
            {
                // Only a changed level reloads attributes from the enemy table, and that reload
                // also re-reads pushBackSpellID through the override below.
                if (level != value)
                {
                    SetAttributes(value, PELVITIXContainer.instance.enemyList[id]);
                }
            }
        }

        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);

            // The second extra property must parse as an integer spell id, since int.Parse throws
            // otherwise.
            pushBackSpellID = int.Parse(_info.otherProerties[1]);
        }

        public override void Regist()
        {
            base.Regist();

            PELVITIXContainer.instance.spellList[pushBackSpellID].Regist(10);
        }

        public override void UnRegist()
        {
            base.UnRegist();

            PELVITIXContainer.instance.spellList[pushBackSpellID].UnRegist(false);
        }

        public override void Active()
        {
            base.Active();

            cachedTransform.Rotate(Vector3.up, 180, Space.Self);
            GetComponent<Animator>().SetBool("IsSleeping", true);
            // A random first delay of 0 to 1.5 s staggers blinking between slimes activated
            // together.
            InvokeRepeating("BlinkEye", Random.Range(0, 1.5f), 1.5f);

            // Sets the step-back budget: at level 2, the first two qualifying push-backs also step
            // back, and later ones only push.
            remainCount = level;
        }
        public override void Deactive()
        {
            base.Deactive();
            // Stops the BlinkEye repeat started in Active.
            CancelInvoke();
        }

        protected void BlinkEye()
        {
            materialAnimation.Play("slim_sleep_blinkeye");
        }

        protected override void OnTriggerEnter(Collider _collider)
        {
            // Bounces for any collider, even one without a GameCharacter.
            GetComponent<Animator>().SetTrigger("Bounce");

            GameCharacter player = _collider.GetComponent<GameCharacter>();
            if (player != null)
            {
                CastSpell(spellID, player, level);

                if (player.AtDistance - standingDistance < 0 && player.cachedTransform.position.y - cachedTransform.position.y < 4f)
                {
                    CastSpell(pushBackSpellID, player, level);

                    if (remainCount > 0)
                    {
                        remainCount--;
                        StepBack(10, 0.5f, delegate()
                       {
                           // After stepping back, crashes water flowers within 4 units on layer 8,
                           // found by their clone name.
                           Collider[] res = Physics.OverlapSphere(cachedTransform.position, 4f, 1 << 8);
                           if (res != null && res.Length > 0)
                           {
                               for (int i = 0; i < res.Length; i++)
                               {
                                   if (res[i].name == "WaterFlower(Clone)")
                                   {
                                    res[i].GetComponent<Enemy_WaterFlower>().CrashedBySlim();
                                   }
                               }
                           }
                       });
                    }
                }
                else
                {
                    Player.instance.GainExp(PELVITIXContainer.instance.enemyList[id].exp, GetCurrentCenterPosition());
                    TriggerKillEvent(this);
                }

                materialAnimation.Play("slim_attacked");

                // Restarts the blink cycle so the next blink comes 1 s after the hit.
                CancelInvoke();
                InvokeRepeating("BlinkEye", 1f, 1.5f);
            }
        }
    }
}

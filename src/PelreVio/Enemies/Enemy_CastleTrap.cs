/*
 * Runs a track trap that stays retracted until the player is within stickOutDistance. It then
 * extends, switching its collider on and setting the animator's StickOut flag, and casts its spell
 * on any Player-tagged collider that enters its trigger. The AI is a one-way chain Hiding →
 * StickUp → Recollected; Recollected has no exits, and InitAI always restarts at Hiding. Once the
 * player's distance falls below -5, the trap deactivates.
 */
using System;
using UnityEngine;
using Incoming.AIExtension;

namespace PelreVio.Enemies
{
    public sealed class Enemy_CastleTrap : Enemy
    {
        [SerializeField, HideInInspector]
        private int stickSpellID;
        /// <summary>
        /// Default 25; CheckStickDistance compares distanceToPlayer against it.
        /// </summary>
        [SerializeField]
        private float stickOutDistance = 25;

        #region AITree
        private BasicAINode Hiding = new BasicAINode();//等待状态
        private BasicAINode StickUp = new BasicAINode();//伸出状态
        private BasicAINode Recollected = new BasicAINode();//收回状态
        #endregion

        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);

            // Only the first extra property is read: the index of the spell cast on contact.
            stickSpellID = int.Parse(_info.otherProerties[0]);
        }

        /// <summary>
        /// 注册玩家技能
        /// </summary>
        public override void Regist()
        {
            PELVITIXContainer.instance.spellList[stickSpellID].Regist(10);
        }

        /// <summary>
        /// 取消注册玩家技能
        /// </summary>
        public override void UnRegist()
        {
            PELVITIXContainer.instance.spellList[stickSpellID].UnRegist();//这里必须为false。
        }

        public override void Active()
        {
            base.Active();
            // Starts retracted: the collider is turned off here and on again in Stick, and the
            // animator flag is cleared to match.
            SetActiveCollider(false);
            GetComponent<Animator>().SetBool("StickOut", false);
        }
        public override void Kill()
        {
            // Kill plays no death sequence; the trap just deactivates.
            Deactive();
        }

        protected override void InitAI()
        {
            if (curAINode == null)
            {
                #region Hiding
                // Entry 0 of each node links its target, predicate list and action; there is one
                // entry per node except the final Recollected, which has none.
                Hiding.targets = new BasicAINode[1];
                Hiding.conditions = new Predicate[1][];

                Hiding.conditions[0] = new Predicate[1];

                Hiding.actions = new Action[1];

                Hiding.targets[0] = StickUp;
                Hiding.conditions[0][0] = CheckStickDistance;

                Hiding.actions[0] = Stick;
                #endregion
                #region StickUp
                StickUp.targets = new BasicAINode[1];
                StickUp.conditions = new Predicate[1][];

                StickUp.conditions[0] = new Predicate[1];

                StickUp.actions = new Action[1];

                StickUp.targets[0] = Recollected;
                StickUp.conditions[0][0] = CheckPassDistance;

                StickUp.actions[0] = Pass;
                #endregion
                #region Recollected
                Recollected.targets = new BasicAINode[0];
                Recollected.conditions = new Predicate[0][];
                Recollected.actions = new Action[0];
                #endregion
            }

            curAINode = Hiding;
        }

        #region AI检查节点
        private bool CheckStickDistance()
        {
            if (distanceToPlayer <= stickOutDistance)
                return true;
            return false;
        }
        private bool CheckPassDistance()
        {
            // A margin of -5 rather than 0 keeps the trap extended for a short way after the
            // player's distance reaches zero.
            if (distanceToPlayer < -5)
                return true;
            return false;
        }
        #endregion

        #region Stick | Pass
        private void Stick()
        {
            SetActiveCollider(true);
            GetComponent<Animator>().SetBool("StickOut", true);
        }

        private void Pass()
        {
            Deactive();
        }
        #endregion

        #region Trigger
        void OnTriggerEnter(Collider _c)
        {
            // The spell is cast again on every new trigger entry by a Player-tagged collider.
            if (_c.CompareTag("Player"))
                CastSpell(stickSpellID, _c.GetComponent<GameCharacter>(), Level);
        }
        #endregion
    }
}

/*
 * Runs a blade enemy whose animator "State" integer follows the AI: 0 on activation, 1 once the
 * player is within readyDistance (Stady → Ready), then 2 after crashDownTime seconds (Ready →
 * CrashDown). CrashDown has no exits, and InitAI always restarts at Stady. Blade contacts arrive
 * through the public OnPlayerHitBlade, which casts the spell only on Player-tagged colliders. Kill
 * only sets State 3 and changes no health.
 */
using System;

using UnityEngine;
using Incoming.AIExtension;

namespace PelreVio.Enemies
{
    public sealed class Enemy_NightDefender : Enemy
    {
        [SerializeField]
        private GameObject bladeCenter;
        [SerializeField,HideInInspector]
        private int spellID;

        /// <summary>
        /// Countdown seeded by GetReady and spent by CheckTimer.
        /// </summary>
        private float timer;
        [SerializeField]
        private float readyDistance = 40;
        /// <summary>
        /// Seconds between entering Ready and the crash; default 1.2.
        /// </summary>
        [SerializeField]
        private float crashDownTime = 1.2f;

        #region AI节点
        private BasicAINode Stady = new BasicAINode();
        private BasicAINode Ready = new BasicAINode();
        private BasicAINode CrashDown = new BasicAINode();
        #endregion

        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);
            // Only the first extra property is read: the index of the spell cast on blade contact.
            spellID = int.Parse(_info.otherProerties[0]);
        }

        /// <summary>
        /// 注册玩家技能
        /// </summary>
        public override void Regist()
        {
            PELVITIXContainer.instance.spellList[spellID].Regist(10);
        }

        /// <summary>
        /// 取消注册玩家技能
        /// </summary>
        public override void UnRegist()
        {
            PELVITIXContainer.instance.spellList[spellID].UnRegist();//这里必须为false。
        }

        public override void Active()
        {
            base.Active();
            cachedAnimator.SetInteger("State", 0);
        }

        /// <summary>
        /// Public entry point for blade contacts; the spell is cast at the colliding character with
        /// this enemy's level.
        /// </summary>
        public void OnPlayerHitBlade(Collider _c)
        {
            if (_c.CompareTag("Player"))
                CastSpell(spellID, _c.GetComponent<GameCharacter>(), level);
        }
        public override void Kill()
        {
            cachedAnimator.SetInteger("State", 3);
        }

        protected override void InitAI()
        {
            if (curAINode == null)
            {
                #region Stady
                Stady.targets = new BasicAINode[1];
                Stady.conditions = new Predicate[1][];

                Stady.conditions[0] = new Predicate[1];

                Stady.actions = new Action[1];

                Stady.targets[0] = Ready;
                Stady.conditions[0][0] = CheckReadyDistance;

                Stady.actions[0] = GetReady;
                #endregion
                #region Ready
                // Ready's single check is a timer, so the crash follows a fixed delay regardless
                // of where the player is by then.
                Ready.targets = new BasicAINode[1];
                Ready.conditions = new Predicate[1][];

                Ready.conditions[0] = new Predicate[1];

                Ready.actions = new Action[1];

                Ready.targets[0] = CrashDown;
                Ready.conditions[0][0] = CheckTimer;
                
                Ready.actions[0] = Crash;
                #endregion
                #region CrashDown
                CrashDown.targets = new BasicAINode[0];
                CrashDown.conditions = new Predicate[0][];
                CrashDown.actions = new Action[0];
                #endregion
            }

            // Every activation restarts at Stady, matching the State 0 set in Active.
            curAINode = Stady;
        }

        #region AI 检查节点
        private bool CheckReadyDistance()
        {
            if (distanceToPlayer <= readyDistance)
            {
                
                return true;
            }
            return false;
        }
        #endregion

        #region 行为节点
        private void GetReady()
        {
            // Must run before CheckTimer is first evaluated, because it seeds the countdown.
            timer = crashDownTime;
            cachedAnimator.SetInteger("State", 1);
        }
        private bool CheckTimer()
        {
            // Example: with the default 1.2 seconds at 60 frames per second, this returns true on
            // about the 72nd evaluation.
            timer -= Time.deltaTime;
            if (timer <= 0)
                return true;
            return false;
        }
        private void Crash()
        {
            cachedAnimator.SetInteger("State", 2);
        }
        #endregion
    }
}

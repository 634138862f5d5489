/*
 * Bomb thrown by the current boss. It waits until the boss is no more than 15 units short of the
 * bomb's spot, then plays the throw by jumping to the boss's center and easing back to its own
 * spot over 0.5 seconds with an alert. It then waits until the player is within 12 units, casts
 * its spell at its level and deactivates. The AI runs CheckBossPosition, GettingPosition, Timing
 * and Broken in that order, and Broken ends it.
 */
using PelreVio;
using DG.Tweening;
using Incoming.AIExtension;
using UnityEngine;

namespace PelreVio.Enemies {
    public class Enemy_TukeBumb : Enemy {
        protected Enemy curBoss;

        //抛出AI
        private BasicAINode GettingPosition = new BasicAINode();
        //延时AI
        private BasicAINode Timing = new BasicAINode();
        private BasicAINode Broken = new BasicAINode();
        private BasicAINode CheckBossPosition = new BasicAINode();

        [HideInInspector, SerializeField]
        protected int spellID;

        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info) {
            base.SetAttributes(_level, _info);
            spellID = int.Parse(_info.otherProerties[0]);
        }
        public override void Regist() {
            PELVITIXContainer.instance.spellList[spellID].Regist(10);
        }
        public override void UnRegist() {
            PELVITIXContainer.instance.spellList[spellID].UnRegist(false);
        }

        public override void Active() {
            base.Active();
            // The boss is read once per activation from EnemyContainer and is null when no boss ID
            // is set there.
            curBoss = EnemyContainer.instance.curBoss;
        }

        #region AI
        protected override void InitAI() {
            if (curAINode == null) {
                #region 到点
                GettingPosition.targets = new BasicAINode[1];
                GettingPosition.conditions = new Predicate[1][];
                GettingPosition.conditions[0] = new Predicate[] { this.CheckHasReachedPosition };
                GettingPosition.actions = new System.Action[1];

                GettingPosition.targets[0] = Timing;

                GettingPosition.conditions[0][0] = CheckHasReachedPosition;

                GettingPosition.actions[0] = BeginTime;
                #endregion

                #region 计时
                Timing.targets = new BasicAINode[1];
                Timing.conditions = new Predicate[1][];
                Timing.conditions[0] = new Predicate[] { CheckTimer };
                Timing.actions = new System.Action[1];

                Timing.targets[0] = Broken;

                Timing.conditions[0][0] = CheckTimer;

                Timing.actions[0] = Explosion;
                #endregion

                #region Broken
                Broken.targets = new BasicAINode[0];
                Broken.conditions = new Predicate[0][];
                Broken.actions = new System.Action[0];
                #endregion

                #region 确定Boss的位置
                CheckBossPosition.targets = new BasicAINode[1];
                CheckBossPosition.conditions = new Predicate[1][];
                CheckBossPosition.conditions[0] = new Predicate[] { CheckBossDistance };
                CheckBossPosition.actions = new System.Action[1];

                CheckBossPosition.targets[0] = GettingPosition;

                CheckBossPosition.conditions[0][0] = CheckBossDistance;

                CheckBossPosition.actions[0] = Throw;
                #endregion
            }

            // Each activation restarts at CheckBossPosition.
            curAINode = CheckBossPosition;
        }
        #endregion

        #region 到点
        /// <summary>
        /// Always true, so GettingPosition moves on to Timing at the next check.
        /// </summary>
        private bool CheckHasReachedPosition() {
            return true;
        }

        private void BeginTime() {
        }
        #endregion

        #region 计时
        private bool CheckTimer() {
            if (distanceToPlayer < 12.0f)
                return true;

            return false;
        }

        private void Explosion() {
            GetComponent<Animator>().SetInteger("State", 0);
            // Casts without a target, using Level as the spell parameter, then deactivates so the
            // bomb fires once.
            CastSpell(spellID, Level);
            Deactive();
        }
        #endregion

        #region 确定Boss的位置
        private bool CheckBossDistance() {
            // Example: with standingDistance 100, a boss at 80 keeps the bomb waiting (80 < 85),
            // while a boss at 86 starts the throw. With no boss, it throws at once.
            if (curBoss != null && curBoss.AtDistance < standingDistance - 15.0f)
                return false;

            return true;
        }

        private void Throw() {
            GetComponent<Animator>().SetInteger("State", 1);

            if (curBoss != null) {
                // The bomb's original position is saved before teleporting, so the throw animates
                // from the boss back to that spot.
                var newPos = cachedTransform.position;
                cachedTransform.position = curBoss.GetCurrentCenterPosition();

                cachedTransform.DOMove(newPos, 0.5f);

                ShowAlert();
            }
        }
        #endregion
    }
}

/*
 * Trap that stays hidden until the player comes within stickOutDistance, then turns its collider
 * on and sets the Animator "State" to 1. Active hides it again by turning the collider off and
 * setting State to 0. InitAI then restarts its three-node AI at Hiding. Each node pairs
 * conditions[i], actions[i] and targets[i] by index.
 */
using System;
using UnityEngine;
using PelreVio;
using Incoming.AIExtension;

namespace PelreVio.Enemies {
    public class EnemyStructureTrap : EnemyStructure {
		/// <summary>
		/// Distance, measured as distanceToPlayer, at or below which the trap sticks out.
		/// </summary>
		[SerializeField]
		private float stickOutDistance;

        #region AI
		//正在隐藏
		private BasicAINode Hiding = new BasicAINode();
		//小刺弯曲
		private BasicAINode StickUp = new BasicAINode();
		//收缩
		private BasicAINode Recollected = new BasicAINode();
        #endregion

        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info) {
            base.SetAttributes(_level, _info);
        }

        public override void Active() {
            base.Active();

            SetActiveCollider(false);
            GetComponent<Animator>().SetInteger("State", 0);
        }

        protected override void InitAI() {
		    // The nodes are wired only on the first call, while curAINode is still null; later
		    // activations reuse the same graph and only reset the start node.
		    if (curAINode == null) {
                #region 正在隐藏
                Hiding.targets = new BasicAINode[1];
                Hiding.conditions = new Predicate[1][];
                Hiding.conditions[0] = new Predicate[] { CheckStickDistance };
                Hiding.actions = new Action[1];

                Hiding.targets[0] = StickUp;

                Hiding.conditions[0][0] = CheckStickDistance;

                Hiding.actions[0] = Stick;
                #endregion

                #region 小刺弯曲
                StickUp.targets = new BasicAINode[1];
                StickUp.conditions = new Predicate[1][];
                StickUp.conditions[0] = new Predicate[] { CheckPassDistance};
                StickUp.actions = new Action[1];

                StickUp.targets[0] = Recollected;

                StickUp.conditions[0][0] = CheckPassDistance;

                StickUp.actions[0] = Pass;
                #endregion

                #region 收缩
                Recollected.targets = new BasicAINode[0];
                Recollected.conditions = new Predicate[0][];
                Recollected.actions = new Action[0];
                #endregion
            }

            curAINode = Hiding;
		}

        #region 正在支撑
        /// <summary>
        /// Example: standingDistance 120 with the player having run 110 gives distanceToPlayer 10,
        /// so a stickOutDistance of 10 returns true.
        /// </summary>
        private bool CheckStickDistance() {
            if (distanceToPlayer <= stickOutDistance)
                return true;

            return false;
        }

        private void Stick() {
            SetActiveCollider(true);
            GetComponent<Animator>().SetInteger("State", 1);
        }
        #endregion

        #region 结束
        private bool CheckPassDistance() {
            return false;
        }

        private void Pass() {
            Deactive();
        }
        #endregion
    }
}

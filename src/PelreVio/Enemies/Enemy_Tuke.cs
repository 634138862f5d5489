/*
 * Boss that rides along with a FriendlyAIForTukeBoss companion. Active lifts it 20 units with
 * gravity off and the companion stopped, and the AI waits in Hiding until the game state is
 * BossCombating; GoFight then sets the run speed and turns gravity on. While escaping,
 * EscapingUpdate copies the companion's position and counts down the skill timer. The boss
 * celebrates if the player dies and resumes escaping when combat returns, or runs the death
 * sequence when its HP reaches zero. Star items drop at three HP thresholds as it is hurt.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Incoming.AIExtension;

namespace PelreVio.Enemies {
    /// <summary>
    /// Enemy : tuke
    /// </summary>
    public sealed class Enemy_Tuke : Boss {
        [SerializeField]
        private FriendlyAIForTukeBoss attachedAI;
        [SerializeField, HideInInspector]
        private float cdTime;
        [SerializeField, HideInInspector]
        private float escapingSpeed;

        //逃走AI
        private BasicAINode Escaping = new BasicAINode();
        //嘲笑AI
        private BasicAINode LaughAtPlayer = new BasicAINode();
        //死亡AI
        private BasicAINode Dead = new BasicAINode();
        //隐藏AI
        private BasicAINode Hiding = new BasicAINode();

        private float timer;

		[SerializeField]
		private GameObject particleShield;
		[SerializeField]
		private GameObject particleFell;

		private int nextDropStarHp;
		private int dropedCount;

        /// <summary>
        /// Reads escapingSpeed, the far edge of the cruising safe range and cdTime from
        /// otherProerties[1..3], with the near edge fixed at 3. Active later overwrites the
        /// companion's range with (-20, 25).
        /// </summary>
        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info) {
            base.SetAttributes(_level, _info);
            escapingSpeed = float.Parse(_info.otherProerties[1], System.Globalization.CultureInfo.InvariantCulture);

            #region 设置巡航时的安全距离
            safeRange.x = 3;
            safeRange.y = float.Parse(_info.otherProerties[2], System.Globalization.CultureInfo.InvariantCulture);
            attachedAI.safeRange = safeRange;
            #endregion

            cdTime = float.Parse(_info.otherProerties[3], System.Globalization.CultureInfo.InvariantCulture);
        }

        public override PELVITIXContainer.ResurrectMethod resurrectMethod { get { return PELVITIXContainer.ResurrectMethod.RollBackCurrent; } }

        public override void Regist() { }
        public override void UnRegist() { }

        #region Boss - AI design
        public override void Active() {
            base.Active();

            cachedTransform.position += new Vector3(0, 20, 0);

            attachedAI.speed = 0.0f;
            attachedAI.handleGravity = false;
            attachedAI.SetDistanceHasRan(standingDistance);
            attachedAI.safeRange = new Vector2(-20, 20 + 5);

			// The first star threshold is 75% of the HP at activation, and dropedCount caps the
			// drops at three.
			nextDropStarHp = (int)(curHp * 0.75f);
			dropedCount = 0;
        }

        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false) {
            MessageExchanger.SendToUI("show_text=value:" + _damage + ";color:white", (object)GetCurrentCenterPosition());

            if(!base.GetInjured(_damage, _attacker, _isCritical)) {
				// At most one star drops per hit, even if the damage crosses several thresholds.
				// Later thresholds come from max hp, so with hp 1000 the steps are 750, 500 and
				// 250.
				if(curHp < nextDropStarHp && dropedCount < 3) {
					DropItem(6, 0, 3, attachedAI.xOffset);

					dropedCount ++;

					if(dropedCount < 3) {
						nextDropStarHp = hp * (3 - dropedCount) / 4;
					}
				}

                cacheAnimator.Play("Injured", 2);

                return false;
            }

            return true;
        }

        #region AI
        /// <summary>
        /// Hiding goes to Escaping on BossCombating. Escaping branches to LaughAtPlayer when the
        /// player is dead, or to Dead at zero HP, and each branch is led by EscapingUpdate.
        /// LaughAtPlayer returns to Escaping on BossCombating, and Dead has no exits.
        /// </summary>
        protected override void InitAI() {
            if (curAINode == null) {
				#region 逃走
                Escaping.targets = new BasicAINode[2];
                Escaping.conditions = new Predicate[2][];
                Escaping.conditions[0] = new Predicate[] { EscapingUpdate, CheckGameState1 };
                Escaping.conditions[1] = new Predicate[] { EscapingUpdate, CheckHP };
                Escaping.actions = new Action[2];

                Escaping.targets[0] = LaughAtPlayer;
                Escaping.targets[1] = Dead;

                Escaping.conditions[0][0] = EscapingUpdate;
                Escaping.conditions[0][1] = CheckGameState1;
                Escaping.conditions[1][0] = EscapingUpdate;
                Escaping.conditions[1][1] = CheckHP;

                Escaping.actions[0] = Action1;
                Escaping.actions[1] = Action3;
				#endregion

				#region 嘲笑玩家
                LaughAtPlayer.targets = new BasicAINode[1];
                LaughAtPlayer.conditions = new Predicate[1][];
                LaughAtPlayer.conditions[0] = new Predicate[] { CheckGameState2 };
                LaughAtPlayer.actions = new Action[1];

                LaughAtPlayer.targets[0] = Escaping;

                LaughAtPlayer.conditions[0][0] = CheckGameState2;

                LaughAtPlayer.actions[0] = Action2;
				#endregion

				#region 死亡
                Dead.targets = new BasicAINode[0];
                Dead.conditions = new Predicate[0][];
                Dead.actions = new Action[0];
				#endregion

				#region 正在躲
                Hiding.targets = new BasicAINode[1];
                Hiding.conditions = new Predicate[1][];
                Hiding.conditions[0] = new Predicate[] { CheckGoFight };
                Hiding.actions = new Action[1];

                Hiding.targets[0] = Escaping;

                Hiding.conditions[0][0] = CheckGoFight;

                Hiding.actions[0] = Action0;
				#endregion
            }

            curAINode = Hiding;
        }
        #endregion

        #region 逃走
        private bool CheckGameState1() {
            if (GameStateController.instance.currentGameState == GameState.PlayerDead)
                return true;

            return false;
        }

        private bool EscapingUpdate() {
            // This method always returns true, so it never blocks a branch and is there for its
            // per-check side effects. Once timer reaches 0, it resets to cdTime and calls Attack.
            timer -= Time.deltaTime;

            //CD时间后施放技能
            if (timer <= 0) {
                timer = cdTime;

                Attack();
            }

            // Moves the boss to the companion's world position, then zeroes the companion's local
            // position.
            cachedTransform.position = attachedAI.cachedTransform.position;
            attachedAI.cachedTransform.localPosition = Vector3.zero;

            return true;
        }

        private bool CheckHP() {
            if (curHp <= 0)
                return true;

            return false;
        }

        private void Action1() {
            // Stops both the boss and its companion before the celebrate animation.
            speed = attachedAI.speed = 0;
			cacheAnimator.Play("Celebrate", 0);
		}

		private void Action3() {
			Enemy.isBossDead = true;
			Enemy.isBossReadyToFight = false;

			particleShield.SetActive(false);
			particleFell.SetActive(true);

			// Animator.Update(0) applies the Play, so the next-state info on layer 2 holds the
			// death clip; that clip's length sets the timings below.
			cacheAnimator.Play("DeadAsBoss", 2);
			cacheAnimator.Update(0);
			var state = cacheAnimator.GetNextAnimatorStateInfo(2);
			var aniTime = state.length;

			Player.instance.Victory();

			attachedAI.safeRange = new Vector2(0, attachedAI.safeRange.y);
			// Eases the companion's speed to 0 over one second while time runs at 0.4.
			DOTween.To(() => attachedAI.speed, (float x) => attachedAI.speed = x, 0, 1);

			TimeController.instance.ChangeTimeScale(0.4f);

			// Halfway through the death clip, time scale goes back to 1, exp is granted and both
			// kill events fire. The key includes this object's hash so each instance has its own
			// call.
			InvokeController.Call("Dead" + GetHashCode(), aniTime * 0.5f, () => {
				TimeController.instance.ChangeTimeScale(1);

                //玩家获得经验
                Player.instance.GainExp(PELVITIXContainer.instance.enemyList[id].exp, GetCurrentCenterPosition());

                //触发事件： 本敌人被击杀
                Enemy.TriggerKillEvent(this);
                //触发事件： Boss被击杀
                OnThisEnemyDead.Invoke();
            }, false);

			// One second after the clip ends, the shared isBossDead flag is cleared.
			InvokeController.Call("ExitBoss", aniTime + 1.0f, () => {
				Enemy.isBossDead = false;
			}, false);
		}
        #endregion

        #region 嘲笑玩家
        private bool CheckGameState2() {
            if (GameStateController.instance.currentGameState == GameState.BossCombating)
                return true;

            return false;
        }

        private void Action2() {
            // Here escapingSpeed is added to Player.originalSpeed, while GoFight adds it to the
            // player's current speed.
            speed = escapingSpeed + Player.originalSpeed;
            attachedAI.speed = speed;
			cacheAnimator.Play("Run", 0);

            timer = cdTime;
        }
        #endregion

        #region 正在躲
        private bool CheckGoFight() {
            if (GameStateController.instance.currentGameState == GameState.BossCombating)
                return true;

            return false;
        }

        private void Action0() {
            // Setting timer to cdTime makes the first Attack come one cooldown after the fight
            // starts.
            GoFight();

            timer = cdTime;
        }
        #endregion

        #region 攻击
        private void Attack() {
        }
        #endregion

        public override void GoFight() {
            speed = escapingSpeed + Player.instance.speed;
            attachedAI.speed = speed;

            //重力开启
            attachedAI.handleGravity = true;

            //向下震动
            InvokeController.Call("Shake Camera", 0.3f, () => {
                // The camera shakes 0.3 seconds after GoFight.
                CameraController.instance.Shake(ref CameraController.EarthQuake);
            }, true);

            base.GoFight();
        }
        #endregion
    }
}

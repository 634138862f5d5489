/*
 * Runs a roadside ghost enemy through a node-based AI. It drifts forward and backward along the
 * track until the player comes within findYouDistance, pauses, then stays just ahead of the
 * player, casting its spell every cdTime seconds and switching lanes after each cast. One `timer`
 * field serves every phase: direction changes, the pause, the attack cooldown and the delay before
 * fighting again, so each node's entry action reseeds it before the next node's checks count it
 * down. `isMage` picks one of two fighting nodes that share logic but keep the ghost within 30 or
 * 10 units ahead of the player. Damage only lowers curHp; the AI's health checks lead to the death
 * sequence.
 */
using System;
using System.Text;

using UnityEngine;
using Incoming.AIExtension;
using DG.Tweening;

namespace PelreVio.Enemies
{
    public sealed class Enemy_CastleGhost : Enemy
    {
        /// <summary>
        /// Movement mode while wandering; UpdatePortalMovements faces along the track only for
        /// Forward and faces the reverse direction for any other value.
        /// </summary>
        private enum PortalType
        {
            Forward,
            Backward,
            Stady
        }

        [SerializeField]
        private bool isMage;
        /// <summary>
        /// Distance at or below which the wandering phase ends; read from the first extra property
        /// string in SetAttributes.
        /// </summary>
        [HideInInspector, SerializeField]
        private float findYouDistance;
        [SerializeField, HideInInspector]
        private int spellID;
        /// <summary>
        /// Seconds between attacks while fighting; SetAttributes replaces any inspector value with
        /// the spell's cooldown at this enemy's level.
        /// </summary>
        [SerializeField]
        private float cdTime;

        private PortalType currentyType = PortalType.Stady;
        /// <summary>
        /// Target lane while fighting, one of -1, 0 or 1; UpdateChangeRoad slides offset.x toward
        /// roadIndex * 6.
        /// </summary>
        private int roadIndex;
        /// <summary>
        /// Shared countdown used by every phase: FindYou sets 2 seconds, StopCelebrating 1, a
        /// scheduled attack cdTime and each wandering direction 1.
        /// </summary>
        private float timer;

        /// <summary>
        /// Set when an attack is scheduled and cleared 0.3 + 0.8 seconds later; while true the
        /// ghost turns toward the player instead of along the track.
        /// </summary>
        private bool isAttacking;
        private Quaternion lookAtRotation;

        #region AI Tree
        private BasicAINode Portaling = new BasicAINode();  //牛鬼出现吓人
        private BasicAINode ReadyToAttack = new BasicAINode();//准备攻击
        private BasicAINode MageFighting = new BasicAINode();//牛鬼战斗
        private BasicAINode FighterFighting = new BasicAINode();//门神战斗
        private BasicAINode Dead = new BasicAINode();//死亡
        private BasicAINode Clebrating = new BasicAINode();//嘲讽
        private BasicAINode PlayerIsBack = new BasicAINode();//玩家去而复返
        #endregion

        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);

            // Extra properties are positional: [0] is the find distance, parsed
            // culture-invariantly so a decimal point is read the same in every locale, and [1] is
            // the spell index; malformed text makes Parse throw.
            findYouDistance = float.Parse(_info.otherProerties[0], System.Globalization.CultureInfo.InvariantCulture);
            spellID = int.Parse(_info.otherProerties[1]);
            // Depends on spellID being assigned on the line above, so these two lines cannot be
            // swapped.
            cdTime = PELVITIXContainer.instance.spellList[spellID].cdTime.GetValue(_level);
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

        /// <summary>
        /// Resets the ghost to a standing pose for the configured kind and lane 0, records where it
        /// sits relative to the track, then lets DeterminePortalDirection pick a first wandering
        /// direction if the timer has run out.
        /// </summary>
        public override void Active()
        {
            base.Active();
            speed = 0;
            cachedAnimator.SetFloat("Speed", speed);
            cachedAnimator.SetBool("IsMage", isMage);
            roadIndex = 0;

            GroundCube currentLoadCube = GroundController.instance.GetCurrentGroundCube(standingDistance);

            Vector3 position;
            Vector3 direction;
            currentLoadCube.GetPositionForNonePlayer(standingDistance, out position, out direction);
            // This offset is passed to every later GetPositionForNonePlayer call, so the ghost
            // keeps its placed displacement from the track point; only UpdateChangeRoad later
            // rewrites its x.
            offset = cachedTransform.position - position;

            DeterminePortalDirection();
        }
        /// <summary>
        /// Returns true when the hit leaves curHp at or below zero, but does not switch the AI node
        /// itself; CheckHP or CheckHpDuraionFighting notice the health on their next evaluation and
        /// lead to Dead.
        /// </summary>
        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            // The health fraction before damage is captured first so the UI bar can run from the
            // old value to the new one.
            float origionPercent = (float)curHp / (float)hp;

            curHp -= _damage;

            if (_isCritical)
                MessageExchanger.SendToUI("show_text=value:" + "Critical " + _damage + ";color:yellow;size:20", GetCurrentCenterPosition());
            else
                MessageExchanger.SendToUI("show_text=value:" + _damage + ";color:white", GetCurrentCenterPosition());

            if (curHp > 0)
            {
                cachedAnimator.SetTrigger("Injured");
                StringBuilder sb = new StringBuilder();
                sb.Append("show_bloodline=");
                // Example: hp 100, curHp 60 and damage 25 produce "show_bloodline=0.6_0.35_0".
                sb.Append(origionPercent);
                sb.Append('_');
                sb.Append((float)curHp / (float)hp);
                sb.Append("_0");
                MessageExchanger.SendToUI(sb.ToString(), cachedTransform);

                return false;
            }
            else
            {
                // On a lethal hit the bar is sent straight to 0 and the Injured trigger is not
                // set.
                StringBuilder sb = new StringBuilder();
                sb.Append("show_bloodline=");
                sb.Append(origionPercent);
                sb.Append("_0_0");
                MessageExchanger.SendToUI(sb.ToString(), cachedTransform);
                return true;
            }
        }
        public override void Kill()
        {
            // With curHp at most hp, dealing the full maximum always brings curHp to zero or
            // below, so the normal health checks then start the death sequence.
            GetInjured(hp, Player.instance);
        }

        protected override void InitAI()
        {
            // The nodes are fields, so their wiring is built only once; later calls only reset the
            // starting node. In every node, entry i links targets[i] with the predicate list
            // conditions[i] and the action actions[i].
            if (curAINode == null)
            {
                #region Portaling
                Portaling.targets = new BasicAINode[1];
                Portaling.conditions = new Predicate[1][];

                Portaling.conditions[0] = new Predicate[1];

                Portaling.actions = new Action[1];

                Portaling.targets[0] = ReadyToAttack;
                Portaling.conditions[0][0] = CheckFindYouDistance;

                Portaling.actions[0] = FindYou;
                #endregion
                #region ReadyToAttack
                ReadyToAttack.targets = new BasicAINode[4];
                ReadyToAttack.conditions = new Predicate[4][];

                ReadyToAttack.conditions[0] = new Predicate[2];
                ReadyToAttack.conditions[1] = new Predicate[2];
                ReadyToAttack.conditions[2] = new Predicate[1];
                ReadyToAttack.conditions[3] = new Predicate[1];

                ReadyToAttack.actions = new Action[4];

                ReadyToAttack.targets[0] = MageFighting;
                ReadyToAttack.targets[1] = FighterFighting;
                ReadyToAttack.targets[2] = Dead;
                ReadyToAttack.targets[3] = Clebrating;

                // CheckBeginFightingTimer also counts the timer down and moves the ghost, so it is
                // this node's running work as well as a test; the mage and non-mage entries differ
                // only in their second predicate.
                ReadyToAttack.conditions[0][0] = CheckBeginFightingTimer;
                ReadyToAttack.conditions[0][1] = IsMage;
                ReadyToAttack.conditions[1][0] = CheckBeginFightingTimer;
                ReadyToAttack.conditions[1][1] = IsNotMage;
                ReadyToAttack.conditions[2][0] = CheckHP;
                ReadyToAttack.conditions[3][0] = CheckPlayerDead;

                // No entry action is needed for fighting: CheckBeginFightingTimer has already
                // matched the player's speed when it returns true.
                ReadyToAttack.actions[0] = null;
                ReadyToAttack.actions[1] = null;
                ReadyToAttack.actions[2] = Die;
                ReadyToAttack.actions[3] = Celebrate;
                #endregion
                #region MageFighting
                MageFighting.targets = new BasicAINode[2];
                MageFighting.conditions = new Predicate[2][];

                MageFighting.conditions[0] = new Predicate[1];
                MageFighting.conditions[1] = new Predicate[1];

                MageFighting.actions = new Action[2];

                MageFighting.targets[0] = Dead;
                MageFighting.targets[1] = Clebrating;

                MageFighting.conditions[0][0] = CheckHpDuraionFighting;
                MageFighting.conditions[1][0] = CheckPlayerDead;

                MageFighting.actions[0] = Die;
                MageFighting.actions[1] = Celebrate;
                #endregion
                #region FighterFighting
                FighterFighting.targets = new BasicAINode[2];
                FighterFighting.conditions = new Predicate[2][];

                FighterFighting.conditions[0] = new Predicate[1];
                FighterFighting.conditions[1] = new Predicate[1];

                FighterFighting.actions = new Action[2];

                FighterFighting.targets[0] = Dead;
                FighterFighting.targets[1] = Clebrating;

                FighterFighting.conditions[0][0] = CheckHpDuraionFighting;
                FighterFighting.conditions[1][0] = CheckPlayerDead;

                FighterFighting.actions[0] = Die;
                FighterFighting.actions[1] = Celebrate;
                #endregion
                #region Dead
                // Dead has no outgoing entries, so once entered the AI stays there.
                Dead.targets = new BasicAINode[0];
                Dead.conditions = new Predicate[0][];
                Dead.actions = new Action[0];
                #endregion
                #region Clebrating
                Clebrating.targets = new BasicAINode[1];
                Clebrating.conditions = new Predicate[1][];

                Clebrating.conditions[0] = new Predicate[1];

                Clebrating.actions = new Action[1];

                Clebrating.targets[0] = PlayerIsBack;
                Clebrating.conditions[0][0] = CheckPlayerAlive;

                Clebrating.actions[0] = StopCelebrating;
                #endregion
                #region PlayerIsBack
                PlayerIsBack.targets = new BasicAINode[2];
                PlayerIsBack.conditions = new Predicate[2][];

                PlayerIsBack.conditions[0] = new Predicate[2];
                PlayerIsBack.conditions[1] = new Predicate[2];

                PlayerIsBack.actions = new Action[2];

                PlayerIsBack.targets[0] = MageFighting;
                PlayerIsBack.targets[1] = FighterFighting;
                PlayerIsBack.conditions[0][0] = CheckBackToFightTimer;
                PlayerIsBack.conditions[0][1] = IsMage;
                PlayerIsBack.conditions[1][0] = CheckBackToFightTimer;
                PlayerIsBack.conditions[1][1] = IsNotMage;

                PlayerIsBack.actions[0] = null;
                PlayerIsBack.actions[1] = null;
                #endregion
            }

            // Every activation restarts the AI at the wandering node, even when the tree was
            // already built.
            curAINode = Portaling;
        }

        #region Portaling
        private bool CheckFindYouDistance()
        {
            // Wandering movement runs on each evaluation of this check.
            UpdatePortaling();

            if (distanceToPlayer <= findYouDistance)
                return true;

            return false;
        }
        /// <summary>
        /// Starts the pause before fighting. speed is not reset here, so during the 2 seconds
        /// UpdatePortalMovements keeps drifting the ghost at its last wandering speed.
        /// </summary>
        private void FindYou()
        {
            cachedAnimator.SetTrigger("FindPlayer");
            currentyType = PortalType.Stady;
            timer = 2;
        }
        #endregion
        #region ReadyToAttack
        /// <summary>
        /// Counts down the 2-second pause from FindYou; on expiry it sets the ghost's speed to the
        /// player's and returns true, otherwise it keeps the drift going.
        /// </summary>
        private bool CheckBeginFightingTimer()
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                speed = Player.instance.speed;
                cachedAnimator.SetFloat("Speed", speed);
                return true;
            }
            else
            {
                UpdatePortalMovements();
                return false;
            }
        }
        private bool IsMage()
        {
            return isMage;
        }
        private bool IsNotMage()
        {
            return !isMage;
        }
        private bool CheckHP()
        {
            if (curHp <= 0)
                return true;
            return false;
        }
        #endregion
        #region MageFighting & FighterFighting
        private bool CheckHpDuraionFighting()
        {
            // The whole fighting update (movement, cooldown and attack scheduling) runs on each
            // evaluation, before the health test.
            UpdateFighting();

            if (curHp <= 0)
                return true;
            return false;
        }
        private bool CheckPlayerDead()
        {
            // Both the player's death and a victory end the fight and send the ghost to
            // Clebrating.
            if (GameStateController.instance.currentGameState == GameState.PlayerDead || GameStateController.instance.currentGameState == GameState.Victory)
                return true;
            return false;
        }
        private void Die()
        {
            // Pushes the ghost back 20 over 0.1 seconds; the death event, spell cancellation and
            // ordinary death run in the callback passed to StepBack.
            StepBack(20, 0.1f, () =>
            {
                OnThisEnemyDead.Invoke();
                CancelSpell(spellID,false);
                OridinaryDeath();
            });   
        }
        #endregion
        #region Clebrating
        private void Celebrate()
        {
            // Only the speed value and animator change; no movement code runs while celebrating,
            // because Clebrating's only check is CheckPlayerAlive.
            speed = 3;
            cachedAnimator.SetFloat("Speed", speed);
        }
        private bool CheckPlayerAlive()
        {
            // Only the DefaultCombating state counts as the player being back in play.
            if (GameStateController.instance.currentGameState == GameState.DefaultCombating)
                return true;
            return false;
        }
        private void StopCelebrating()
        {
            // Seeds the 1-second delay that CheckBackToFightTimer counts down before fighting
            // resumes.
            timer = 1;
            speed = 0;
            cachedAnimator.SetFloat("Speed", speed);
        }
        private bool CheckBackToFightTimer()
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
                return true;
            return false;
        }
        #endregion

        #region UpdatePortalAI 牛鬼特用
        private void UpdatePortaling()
        {
            DeterminePortalDirection();
            UpdatePortalMovements();
        }
        /// <summary>
        /// Picks a new direction each time the shared timer runs out and holds it for 1 second.
        /// Random.Range with int bounds excludes the upper bound, so it returns 1 or 2: forward at
        /// speed 3 or backward at speed -3.
        /// </summary>
        private void DeterminePortalDirection()
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                switch (UnityEngine.Random.Range(1, 3))
                {
                    case 0:
                        currentyType = PortalType.Stady;
                        speed = 0;
                        break;
                    case 1:
                        currentyType = PortalType.Forward;
                        speed = 3;
                        break;
                    case 2:
                        currentyType = PortalType.Backward;
                        speed = -3;
                        break;
                    default:
                        break;
                }

                timer = 1;
                cachedAnimator.SetFloat("Speed", speed);
            }
        }
        private void UpdatePortalMovements()
        {
            // Example: at speed -3 and a 0.02-second frame, standingDistance drops by 0.06.
            standingDistance += speed * Time.deltaTime;

            GroundCube currentLoadCube = GroundController.instance.GetCurrentGroundCube(standingDistance);
            Vector3 position;
            Vector3 direction;
            currentLoadCube.GetPositionForNonePlayer(standingDistance, offset, out position, out direction);
            cachedTransform.position = position;

            // Flattening y keeps the ghost upright where the track slopes.
            direction.y = 0;
            if (currentyType == PortalType.Forward)
                cachedTransform.rotation = Quaternion.LookRotation(direction);
            else
                cachedTransform.rotation = Quaternion.LookRotation(-direction);
        }
        #endregion
        #region UpdateFightAI 牛鬼特用
        /// <summary>
        /// When the cooldown expires, the ghost shows an alert, freezes its run animation and
        /// schedules the attack 0.3 seconds later. Its call name includes GetHashCode, so
        /// RemoveCall cancels only this ghost's pending attack. timer is reset to cdTime at once,
        /// so the cooldown counts from scheduling, not from the cast.
        /// </summary>
        private void UpdateFighting()
        {
            timer -= Time.deltaTime;

            UpdateFightingMovements();

            if (timer <= 0)
            {
                ShowAlert();
                string invokeName = "Attack" + GetHashCode();
                isAttacking = true;
                cachedAnimator.SetFloat("Speed", 0);
                InvokeController.RemoveCall(invokeName);
                InvokeController.Call(invokeName, 0.3f, () =>
                {
                    cachedAnimator.SetTrigger("Attack");
                    CastSpell(spellID, Level);

                    // Random.Range(-1, 2) returns -1, 0 or 1, the next lane that UpdateChangeRoad
                    // moves toward.
                    int newRoadIndex = UnityEngine.Random.Range(-1, 2);
                    roadIndex = newRoadIndex;
                    InvokeController.Call("Refly" + GetHashCode(), 0.8f, () =>
                     {
                         isAttacking = false;
                         // Restores the animator to the current speed after 0.8 seconds, ending
                         // the attack pose.
                         cachedAnimator.SetFloat("Speed", speed);
                     });
                }, false);
                

                timer = cdTime;
            }
        }
        private void UpdateFightingMovements()
        {
            UpdateChangeRoad();
            // Moves 100 units per second but is then clamped to the player's run distance plus at
            // most 30 (mage) or 10 (fighter). Example: player at 500 with a mage ghost at 529
            // gives 530.
            standingDistance += 100 * Time.deltaTime;
            if (isMage)
                standingDistance = Mathf.Clamp(standingDistance, Player.instance.DistanceHasRan, Player.instance.DistanceHasRan + 30);
            else
                standingDistance = Mathf.Clamp(standingDistance, Player.instance.DistanceHasRan, Player.instance.DistanceHasRan + 10);

            GroundCube currentLoadCube = GroundController.instance.GetCurrentGroundCube(standingDistance);
            Vector3 position;
            Vector3 direction;
            currentLoadCube.GetPositionForNonePlayer(standingDistance, offset, out position, out direction);
            cachedTransform.position = position;

            Quaternion newRot;

            if (isAttacking)
                newRot = Quaternion.LookRotation(Player.instance.GetCurrentCenterPosition() - cachedTransform.position);
            else
            {
                direction.y = 0;
                newRot = Quaternion.LookRotation(direction);
            }


            // Slerp at 10 * deltaTime turns the ghost gradually instead of snapping between track
            // and player facing.
            cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, newRot, 10 * Time.deltaTime);
        }
        private void UpdateChangeRoad()
        {
            // Lanes are 6 units apart and the move rate is 3 units per second, so going from lane
            // 0 to lane 1 (x = 6) takes 2 seconds.
            offset.x = Mathf.MoveTowards(offset.x, roadIndex * 6, 3 * Time.deltaTime);
        }
        #endregion
    }
}

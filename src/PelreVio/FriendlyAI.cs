/*
 * Drives computer-controlled companion runners that move along the same ground track as the
 * player, measured by distance run rather than by free physics. Each frame Update runs the base
 * player update, then HandleAIProbe fires scripted actions from probes placed on the current
 * ground cube, and HandleEnemy throws a punch once a distance set by DetectEnemy is reached.
 * HandleMovement keeps the companion's distance inside a window around the player's, and falling
 * behind or off the road calls Resurrect, which hides it and shows it again ahead of the player.
 * Two subclasses switch parts of this off: one mirrors its distance onto a linked enemy, and one
 * floats and fires a spell at the boss during boss combat.
 */
using UnityEngine;
using System.Collections;
using PelreVio;
using System.Collections.Generic;
using DG.Tweening;

namespace PelreVio
{
    public class FriendlyAI : Player
    {
        /// <summary>
        /// Registry of companions keyed by GameObject name; OnDestroy removes this object's entry.
        /// </summary>
        public static Dictionary<string, FriendlyAI> curAIs = new Dictionary<string, FriendlyAI>();
        public int referencedHeroID;
        /// <summary>
        /// Allowed window relative to the player's run distance: x is the lowest offset and y the
        /// highest. The Vector3 initialiser converts to Vector2, keeping -20 and 300.
        /// </summary>
        public Vector2 safeRange = new Vector3(-20, 300);
        protected static int detectLayer = SpellNodeDetail.SpellCollisionInfo.GetLayer(new string[] { "Enemy", "Boss" });
        protected GroundCube curStepingGroundCube;

        protected GroundAIProbe curTargetingAIProbe;

        private bool isFastFalling;
        public bool detectEnemy = true;
        /// <summary>
        /// Run distance at which the next punch fires. NaN means no punch is pending, which is the
        /// value DetectEnemy writes before it searches.
        /// </summary>
        protected float nextPunchDistance;

        /// <summary>
        /// Maps one probe action to its handler. Actions not listed here are ignored.
        /// </summary>
        public void TakeAction(GroundAIProbe.Action _action)
        {
            switch (_action)
            {
                case GroundAIProbe.Action.AttackInAir:
                    DoAttackInAir();
                    break;
                case GroundAIProbe.Action.FastFall:
                    DoFastFall();
                    break;
                case GroundAIProbe.Action.Jump:
                    DoJump();
                    break;
                case GroundAIProbe.Action.SwitchRoadToLeft:
                    DoSwitchToRoadLeft();
                    break;
                case GroundAIProbe.Action.SwitchRoadToRight:
                    DoSwitchToRoadRight();
                    break;
                case GroundAIProbe.Action.SwitchRoadToMiddle:
                    DoSwitchToRoadMiddle();
                    break;
                case GroundAIProbe.Action.Rolling:
                    DoRolling();
                    break;
            }
        }

        /// <summary>
        /// Road index -1 is the left road, 0 the middle and 1 the right, so from the right road two
        /// left jumps are needed. On the left road nothing happens.
        /// </summary>
        protected virtual void DoSwitchToRoadLeft()
        {
            if (curRoadIndex == 0)
                JumpToLeft();
            else if (curRoadIndex == 1)
            {
                JumpToLeft();
                JumpToLeft();
            }
        }

        /// <summary>
        /// Mirror of DoSwitchToRoadLeft: from the left road (-1) it makes two right jumps, and on
        /// the right road it does nothing.
        /// </summary>
        protected virtual void DoSwitchToRoadRight()
        {
            if (curRoadIndex == 0)
                JumpToRight();
            else if (curRoadIndex == -1)
            {
                JumpToRight();
                JumpToRight();
            }
        }

        protected virtual void DoSwitchToRoadMiddle()
        {
            if (curRoadIndex == 1)
                JumpToLeft();
            else if (curRoadIndex == -1)
                JumpToRight();
        }

        /// <summary>
        /// After each punch, enemy detection restarts 0.1 s later under the same per-instance key
        /// that Hide and DeleteThisAI cancel.
        /// </summary>
        protected virtual void DoAttack()
        {
            Attacking();
            if (detectEnemy)
                InvokeController.Call("DetectEnemy" + GetHashCode(), 0.1f, DetectEnemy);
        }

        protected virtual void DoAttackInAir()
        {
            Attacking();
        }

        protected virtual void DoRolling()
        {
            Rolling();
        }

        /// <summary>
        /// Rolling itself chooses between a fast fall in the air and a ground roll, so this and
        /// DoRolling behave the same.
        /// </summary>
        protected virtual void DoFastFall()
        {
            Rolling();
        }

        protected virtual void DoJump()
        {
            Jumping();
        }

        protected override void Update()
        {
            base.Update();

            HandleAIProbe();
            HandleEnemy();
        }

        /// <summary>
        /// While moving forward, the target probe fires once the run distance passes the cube start
        /// plus the probe's trigger distance. Only the first action and the first next-index are
        /// used, and -1 ends the chain. With negative speed the target is chosen again as the probe
        /// nearest the current distance.
        /// </summary>
        protected virtual void HandleAIProbe()
        {
            if (speed >= 0)
            {
                if (curTargetingAIProbe != null)
                {
                    if (distanceHasRan >= curStepingGroundCube.cubeStartLength + curTargetingAIProbe.triggerDistance)
                    {
                        TakeAction(curTargetingAIProbe.actions[0]);

                        int nextIndex = curTargetingAIProbe.nextProbeIndexes[0];
                        if (nextIndex != -1)
                            curTargetingAIProbe = curStepingGroundCube.GetAIProbe(nextIndex);
                        else
                            curTargetingAIProbe = null;
                    }
                }
            }
            else
            {
                curTargetingAIProbe = curStepingGroundCube.GetNearestAIProbe(distanceHasRan);
            }
        }
        
        /// <summary>
        /// Clearing the pending distance before attacking makes the punch fire once. DoAttack then
        /// schedules DetectEnemy to set the next one.
        /// </summary>
        protected virtual void HandleEnemy()
        {
            if (!float.IsNaN(nextPunchDistance) && DistanceHasRan >= nextPunchDistance)
            {
                nextPunchDistance = float.NaN;
                DoAttack();
            }
        }

        /// <summary>
        /// Resolves what CharacterController.Move reported this frame. Each flag group is checked
        /// separately, so a single move can both push back along the road and land.
        /// </summary>
        protected override void HandleCollision(CollisionFlags cf, ref Vector3 curvePos)
        {
            if (cf == CollisionFlags.None)
                return;

            if ((cf & CollisionFlags.Sides) == CollisionFlags.Sides)
            {
                // The gap between where the road curve wanted the body and where it ended up,
                // flattened to the horizontal plane and split into sideways and forward parts.
                Vector3 horizontalDis = curvePos - cachedTransform.position;
                horizontalDis.y = 0;
                Vector3 leftRight = Vector3.Project(horizontalDis, cachedTransform.right);
                Vector3 forwardBack = Vector3.Project(horizontalDis, cachedTransform.forward);
                // Lateral offset is applied as right * 6 * leftRightJumpValue, so dividing by 6
                // converts world units back. Being blocked 3 units sideways undoes 0.5 of a lane.
                float xDis = leftRight.magnitude / 6;
                if (curRoadIndex > preRoadIndex)
                    leftRightJumpValue -= xDis;
                else
                    leftRightJumpValue += xDis;
                float yDis = forwardBack.magnitude;
                // Distance lost to a frontal block is taken off the run distance, so the companion
                // falls back along the road instead of sliding through.
                distanceHasRan -= yDis;

                // With the default range the threshold is -40, twice the lower clamp bound of
                // HandleMovement.
                if (distanceHasRan - Player.instance.DistanceHasRan <= safeRange.x * 2)
                {
                    Resurrect(PELVITIXContainer.ResurrectMethod.Original);
                }
            }

            if ((cf & CollisionFlags.Below) == CollisionFlags.Below)
            {
                // Only counts as landing while jumping and not moving upward, so brushing ground
                // on the way up does nothing.
                if (isJumping && verticalSpeed <= 0)
                {
                    OnLand();
                }
            }

            if ((cf & CollisionFlags.Above) == CollisionFlags.Above)
            {
                verticalSpeed = 0;
            }
        }

        /// <summary>
        /// Advances the run distance by speed, clamps it to the window around the player, and turns
        /// it into a world position on the current cube. With the player at 1000 and the default
        /// range, the distance stays between 980 and 1300.
        /// </summary>
        protected override void HandleMovement(out Vector3 curvePos, out CollisionFlags cf)
        {
            if (Player.canMove)
                distanceHasRan += speed * Time.deltaTime;
            distanceHasRan = Mathf.Clamp(distanceHasRan, Player.instance.DistanceHasRan + safeRange.x, Player.instance.DistanceHasRan + safeRange.y);

            // The cube is looked up again only when the distance leaves [cubeStartLength,
            // cubeStartLength + cubeTotalLength). The probe target is reset at the same time
            // because probe indexes belong to one cube.
            if (curStepingGroundCube == null || distanceHasRan < curStepingGroundCube.cubeStartLength || distanceHasRan >= (curStepingGroundCube.cubeStartLength + curStepingGroundCube.cubeTotalLength))
            {
                curStepingGroundCube = GroundController.instance.GetCurrentGroundCube(distanceHasRan);
                curTargetingAIProbe = curStepingGroundCube.GetNearestAIProbe(distanceHasRan);
            }

            if (curStepingGroundCube != null)
            {
                Vector3 dir;
                curStepingGroundCube.GetPositionForNonePlayer(distanceHasRan, out curvePos, out dir);
                dir.y = 0;
                cachedTransform.rotation = Quaternion.LookRotation(dir);

                // Sideways offset from the road centre line; leftRightJumpValue 1 puts the body 6
                // units to the right.
                curvePos = curvePos + (cachedTransform.right * 6 * leftRightJumpValue);

                Vector3 dis = curvePos - cachedTransform.position;
                // Horizontal motion heads for the curve point, while vertical motion comes from
                // characterMotion.y so jumping and gravity stay under the base class.
                dis.y = characterMotion.y;

                cf = cachedCharacterController.Move(dis);
            }
            else
            {
                curvePos = Vector3.zero;
                cf = CollisionFlags.None;
            }
        }

        /// <summary>
        /// Dropping more than 10 units below the road point counts as falling off, and the
        /// companion is respawned ahead.
        /// </summary>
        protected override bool HandleFallCliff(ref Vector3 curvePos)
        {
            if (cachedTransform.position.y < curvePos.y - 10)
            {
                Resurrect(PELVITIXContainer.ResurrectMethod.Original);
                return true;
            }
            return false;
        }

        protected override void JumpToLeft()
        {
            base.JumpToLeft();
            curState_Action = PlayerState_Action.LeftJumping;
            thisAnimator.SetTrigger(animatorHash_OnLeft);
        }

        protected override void JumpToRight()
        {
            base.JumpToRight();
            curState_Action = PlayerState_Action.RightJumping;
            thisAnimator.SetTrigger(animatorHash_OnRight);
        }

        /// <summary>
        /// Plays one punch and casts spell 1 with phyDamage. A punch started while already
        /// attacking sets the continue flag so the animator can chain the combo.
        /// </summary>
        private void Attacking()
        {
            bool shouldContinueAttack = curState_Action == PlayerState_Action.Attacking;
            thisAnimator.SetBool(animatorHash_ShouldContinueAttack, shouldContinueAttack);
            curState_Action = PlayerState_Action.Attacking;

            CastSpell(1, phyDamage, null);

            thisAnimator.SetTrigger(animatorHash_OnClick);
            // A zero-time animator update applies the trigger at once, so the next state on layer
            // 1 can be read for its length.
            thisAnimator.Update(0);
            attackDeltaTimer = thisAnimator.GetNextAnimatorStateInfo(1).length;
            // Running resumes after the attack clip plus 0.2 s, but never sooner than 0.5 s. A 0.2
            // s clip gives 0.5 and a 0.6 s clip gives 0.8.
            backToRunningTimer = Mathf.Max(0.5f, attackDeltaTimer + 0.2f);
            if (curState_Grounding == PlayerState_Grounding.Air)
            {
                // In the air a punch uses one of the air actions granted by a jump and holds the
                // jump still for the same time.
                curActionTimeInAir--;
                PauseJump(backToRunningTimer);
            }
        }

        /// <summary>
        /// In the air this becomes a fast fall: any paused jump resumes and the body is driven down
        /// at 45. On the ground it is a 0.5 s roll.
        /// </summary>
        private void Rolling()
        {
            thisAnimator.SetTrigger(animatorHash_OnDown);
            if (curState_Grounding == PlayerState_Grounding.Air)
            {
                isFastFalling = true;
                ResumeJump(false);
                verticalSpeed = -45f;
                curState_Action = PlayerState_Action.Attacking;
            }
            else
            {
                curState_Action = PlayerState_Action.Rolling;
                backToRunningTimer = 0.5f;
            }
        }

        /// <summary>
        /// External launch, which also works in mid-air. A fast fall or paused jump is cancelled
        /// first. int.MaxValue is passed where Jumping passes a target height.
        /// </summary>
        public override void PushToJump(float _startSpeed)
        {
            if (curState_Grounding == PlayerState_Grounding.Air)
            {
                if (isFastFalling)
                    isFastFalling = false;
                if (isJumpingPaused)
                    ResumeJump(false);
            }

            SetVerticalJump(_startSpeed, int.MaxValue);

            curState_Grounding = PlayerState_Grounding.Air;
            curState_Action = PlayerState_Action.Jumping;
            curActionTimeInAir = 6;
            thisAnimator.SetBool(animatorHash_IsGrounding, false);
            thisAnimator.SetTrigger(animatorHash_OnUp);

            backToRunningTimer = 0.1f;
        }

        /// <summary>
        /// Ignored in the air, so there is no double jump. The target height is the current height
        /// plus jumpTopHeight.
        /// </summary>
        private void Jumping()
        {
            if (curState_Grounding == PlayerState_Grounding.Air)
                return;

            SetVerticalJump(startJumpSpeed, cachedTransform.position.y + jumpTopHeight);
            curState_Grounding = PlayerState_Grounding.Air;
            curState_Action = PlayerState_Action.Jumping;
            curActionTimeInAir = 6;
            thisAnimator.SetBool(animatorHash_IsGrounding, false);
            thisAnimator.SetTrigger(animatorHash_OnUp);

            backToRunningTimer = 0.1f;
        }

        /// <summary>
        /// Walking off an edge starts a fall at -5 with the same air state as a jump. The animator
        /// is left without the jump trigger.
        /// </summary>
        protected override void OnPlayerOutofGround()
        {
            SetVerticalJump(-5, int.MaxValue);
            hasJumpAtHeapTriggered = true;
            curState_Grounding = PlayerState_Grounding.Air;
            curState_Action = PlayerState_Action.Jumping;
            curActionTimeInAir = 6;
            thisAnimator.SetBool(animatorHash_IsGrounding, false);

            backToRunningTimer = 0.1f;
        }

        protected override void OnLand()
        {
            base.OnLand();

            if (curState_Grounding == PlayerState_Grounding.Air)
            {
                // Grounding is set before Rolling is called, so a fast fall that lands chains into
                // a ground roll instead of another fall.
                if (isFastFalling)
                {
                    isFastFalling = false;
                    curState_Action = PlayerState_Action.Running;
                    curState_Grounding = PlayerState_Grounding.Ground;
                    thisAnimator.SetBool(animatorHash_IsGrounding, true);
                    Rolling();
                }
                else
                {
                    curState_Action = PlayerState_Action.Running;
                    curState_Grounding = PlayerState_Grounding.Ground;
                    thisAnimator.SetTrigger(animatorHash_OnLand);
                    thisAnimator.SetBool(animatorHash_IsGrounding, true);
                }
            }
        }

        /// <summary>
        /// Returns true only when this hit takes health to zero or below. Awake sets isInvincible,
        /// so hits are refused while that flag stays set.
        /// </summary>
        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            if (isInjured || _damage <= 0)
                return false;

            if (isInvincible)
                return false;

            curHp -= _damage;
            if (_isCritical)
                MessageExchanger.SendToUI("show_text=value:Critical " + _damage + ";color:red;size:20", GetCurrentCenterPosition());
            else
                MessageExchanger.SendToUI("show_text=value:" + _damage + ";color:red", GetCurrentCenterPosition());

            if (curHp <= 0)
            {
                GetInjuredAnyway();
                return true;
            }
            thisAnimator.Play("Injured", 2);
            return false;
        }

        /// <summary>
        /// Death sequence: buffs are removed, the body stops, faces the camera and snaps 2 units in
        /// front of it in 0.2 s. After a shake and a 1 s delay it drops 10 units along the camera's
        /// up axis over 2 s.
        /// </summary>
        public override void GetInjuredAnyway()
        {
            RemoveBuff();

            isInjured = true;
            speed = 0;
            curHp = 0;

            thisAnimator.Play("Dead", 2);

            Vector3 cameraPos = CameraController.instance.mainCameraTransform.position;
            Vector3 cameraForward = CameraController.instance.mainCameraTransform.forward;
            cachedTransform.rotation = CameraController.instance.mainCameraTransform.rotation;
            Vector3 tarPos = cameraPos + cameraForward * 2;
            Tweener moveTween = cachedTransform.DOMove(tarPos, 0.2f);
            // tarPos is lowered before the callback runs, so the captured value used by the second
            // tween is the lowered one.
            tarPos -= CameraController.instance.mainCameraTransform.up * 10;
            moveTween.OnComplete(() =>
            {
                CameraController.instance.Shake(ref CameraController.PlayerInjured);
                Tweener t = cachedTransform.DOMove(tarPos, 2);
                t.SetDelay(1);
                t.SetEase(Ease.InExpo);
            });
        }

        /// <summary>
        /// Resets action, road and buff state. Companions start invincible.
        /// </summary>
        protected override void Awake()
        {
            GetAnimatorHashCode();

            backToRunningTimer = 0;
            isInjured = false;
            isAbsorbing = false;
            curRoadIndex = 0;
            preRoadIndex = 0;
            curState_Grounding = PlayerState_Grounding.Ground;
            curState_Action = PlayerState_Action.Running;
            buffList = new SortedList<uint, Buff>(10);
            PreBuffIndex = 0;
            isInvincible = true;
        }

        /// <summary>
        /// Places the companion on the track by adding its horizontal distance from the player to
        /// the player's run distance. The distance is never negative, so it always starts level
        /// with or ahead of the player. It also loads punch damage for the player's level and
        /// starts enemy polling.
        /// </summary>
        protected virtual void OnEnable()
        {
            //移动到合适起始位置
            distanceHasRan = Player.instance.DistanceHasRan + Vector3.Distance(new Vector3(cachedTransform.position.x, 0, cachedTransform.position.z), new Vector3(Player.instance.cachedTransform.position.x, 0, Player.instance.cachedTransform.position.z));

            PELVITIXNode_Hero tmpInfo = PELVITIXContainer.instance.heroList.GetValueWithKey(referencedHeroID);
            if (tmpInfo != null)
            {
                phyDamage = tmpInfo.phyDamage.GetValue(Player.instance.Level);
            }

            DetectEnemy();
        }

        protected virtual void OnDestroy()
        {
            FriendlyAI.curAIs.Remove(cachedObject.name);
        }                                             

        protected override void OnAnimationRunFoot(int _index)
        {
        }

        /// <summary>
        /// Casts a sphere of radius 2 forward as far as one second of travel. A live enemy sets the
        /// punch to 5 units before its standing distance: at 500 it fires at 495. Otherwise
        /// detection polls again every 0.25 s.
        /// </summary>
        protected virtual void DetectEnemy()
        {
            if (!detectEnemy)
                return;
            nextPunchDistance = float.NaN;
            RaycastHit hit;
            if (Physics.SphereCast(GetCurrentCenterPosition(), 2, cachedTransform.forward, out hit, speed, detectLayer))
            {
                Enemy tmpEnemy = hit.collider.GetComponent<Enemy>();
                if (tmpEnemy != null && tmpEnemy.curHp > 0)
                {
                    nextPunchDistance = tmpEnemy.standingDistance - 5;
                }
                else
                {
                    InvokeController.Call("DetectEnemy" + GetHashCode(), 0.25f, DetectEnemy);
                }
            }
            else
            {
                InvokeController.Call("DetectEnemy" + GetHashCode(), 0.25f, DetectEnemy);
            }
        }

        /// <summary>
        /// Scheduled calls are cancelled before destroying, so none can fire on a removed object.
        /// Hide does the same but only deactivates.
        /// </summary>
        public virtual void DeleteThisAI()
        {
            InvokeController.RemoveCall("delayInput");
            InvokeController.RemoveCall("jumppause" + GetHashCode());
            InvokeController.RemoveCall("DetectEnemy" + GetHashCode());
            GameObject.DestroyImmediate(cachedObject);
        }

        public virtual void Hide()
        {
            InvokeController.RemoveCall("delayInput");
            InvokeController.RemoveCall("jumppause" + GetHashCode());
            InvokeController.RemoveCall("DetectEnemy" + GetHashCode());
            cachedObject.SetActive(false);
        }

        /// <summary>
        /// Position must be set before activation because OnEnable measures the new run distance
        /// from where the object stands.
        /// </summary>
        public virtual void Show(Vector3 _pos)
        {
            curRoadIndex = 0;
            cachedTransform.position = _pos;
            cachedObject.SetActive(true);
        }

        public void SetDistanceHasRan(float _dis)
        {
            distanceHasRan = _dis;
        }

        /// <summary>
        /// While the player lives, the companion is hidden and shown 5 units above the road at the
        /// player's distance plus safeRange.y, 300 ahead by default. OnEnable then derives its run
        /// distance from that spot. If the player is dead it stays where it is.
        /// </summary>
        public override void Resurrect(PELVITIXContainer.ResurrectMethod _method)
        {
            Debug.Log("远远落后了，重置NPC");


            if (Player.instance.curHp > 0)
            {
                Hide();
                float nextDistance = Player.instance.DistanceHasRan + safeRange.y;
                Vector3 newPos;
                GroundController.instance.GetCurrentGroundCube(nextDistance).GetPositionForNonePlayer(nextDistance, out newPos);
                newPos.y += 5;
                Show(newPos);
            }
            else
            {
                Debug.Log("玩家也死了，不复活了");
            }
        }
    }

    /// <summary>
    /// Companion tied to one enemy. Detection, start placement, registry removal, victory and
    /// punches are all disabled.
    /// </summary>
    public class FriendlyAIForTukeBoss : FriendlyAI
    {
        [SerializeField]
        public Enemy enemy;
        public bool handleGravity;

        protected override void DetectEnemy()
        {

        }

        protected override void OnEnable()
        {

        }

        protected override void OnDestroy()
        {

        }

        public override void Victory()
        {

        }

        /// <summary>
        /// The full movement update runs only with handleGravity. The linked enemy's standing
        /// distance follows this object's run distance every frame either way.
        /// </summary>
        protected override void Update()
        {
            if (handleGravity)
            {
                base.Update();
            }
            enemy.standingDistance = distanceHasRan;
        }

        protected override void DoAttack()
        {

        }


        /// <summary>
        /// Lateral offset in world units, using the same factor 6 as HandleMovement and truncated
        /// toward zero. A value of 0.9 gives 5.
        /// </summary>
        public int xOffset
        {
            get
            {
                return (int)(leftRightJumpValue * 6);
            }
        }
    }

    /// <summary>
    /// Companion that floats beside the track at curFloatingOffset and, during boss combat, casts
    /// spell 41 at the current boss.
    /// </summary>
    public class FriendlyGhost : FriendlyAI
    {
        protected Enemy curBoss;
        [SerializeField]
        protected Vector3 curFloatingOffset = new Vector3(3, 3, 5);

        /// <summary>
        /// Same start placement as the base, then it takes the current boss, registers spell 41 and
        /// listens for game state changes.
        /// </summary>
        protected override void OnEnable()
        {
            //移动到合适起始位置
            distanceHasRan = Player.instance.DistanceHasRan + Vector3.Distance(new Vector3(cachedTransform.position.x, 0, cachedTransform.position.z), new Vector3(Player.instance.cachedTransform.position.x, 0, Player.instance.cachedTransform.position.z));

            curBoss = EnemyContainer.instance.curBoss;
            PELVITIXContainer.instance.spellList[41].Regist(2);
            GameStateController.on_StateChanged += GameStateController_on_StateChanged;
            thisAnimator.SetFloat("Speed", 30);
        }

        /// <summary>
        /// Entering BossCombating starts Fire after 3 s, repeating every 1.5 s. Any other state
        /// stops it, and the animation speed drops to 0 only if firing was running.
        /// </summary>
        private void GameStateController_on_StateChanged()
        {
            if (GameStateController.instance.currentGameState == GameState.BossCombating)
            {
                InvokeRepeating("Fire", 3, 1.5f);
            }
            else
            {
                if (IsInvoking("Fire"))
                {
                    thisAnimator.SetFloat("Speed", 0);
                }
                CancelInvoke("Fire");
            }
        }

        /// <summary>
        /// Undoes everything OnEnable set up, including the state listener, so a disabled ghost
        /// gets no state callbacks.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            CancelInvoke();
            GameStateController.on_StateChanged -= GameStateController_on_StateChanged;
            PELVITIXContainer.instance.spellList[41].UnRegist(false);
        }

        /// <summary>
        /// Replaces the whole base update: only buffs, floating motion and the return-to-running
        /// timer run, with no probes, enemy checks or collision handling.
        /// </summary>
        protected override void Update()
        {
            UpdateBuff(Time.deltaTime);

            UpdatingMotion();

            if (backToRunningTimer > 0)
            {
                backToRunningTimer -= Time.deltaTime;
                if (backToRunningTimer <= 0)
                {
                    BackToRunning();
                    backToRunningTimer = 0;
                }
            }

            // The A key fires on demand, through the same boss checks as the timed fire.
            if (UnityEngine.Input.GetKeyDown(KeyCode.A))
            {
                Fire();
            }
        }

        protected override void HandleAIProbe()
        {

        }

        protected override void HandleEnemy()
        {

        }

        protected override void DetectEnemy()
        {

        }

        protected void UpdatingMotion()
        {
            Vector3 curvePos;
            CollisionFlags cf;

            HandleMovement(out curvePos, out cf);
        }

        /// <summary>
        /// Like the base movement but with no probe lookup and no CharacterController. The position
        /// is written directly, so collision flags are always None.
        /// </summary>
        protected override void HandleMovement(out Vector3 curvePos, out CollisionFlags cf)
        {
            if (Player.canMove)
                distanceHasRan += speed * Time.deltaTime;
            distanceHasRan = Mathf.Clamp(distanceHasRan, Player.instance.DistanceHasRan + safeRange.x, Player.instance.DistanceHasRan + safeRange.y);

            if (curStepingGroundCube == null || distanceHasRan < curStepingGroundCube.cubeStartLength || distanceHasRan >= (curStepingGroundCube.cubeStartLength + curStepingGroundCube.cubeTotalLength))
            {
                curStepingGroundCube = GroundController.instance.GetCurrentGroundCube(distanceHasRan);
            }

            if (curStepingGroundCube != null)
            {
                Vector3 dir;
                curStepingGroundCube.GetPositionForNonePlayer(distanceHasRan, curFloatingOffset, out curvePos, out dir);
                dir.y = 0;
                cachedTransform.rotation = Quaternion.LookRotation(dir);

                curvePos = curvePos + (cachedTransform.right * 6 * leftRightJumpValue);

                Vector3 dis = curvePos;
                // Height eases toward the road point at 10 units per second, so a 5 unit gap
                // closes in 0.5 s.
                dis.y = Mathf.MoveTowards(cachedTransform.position.y, curvePos.y, 10 * Time.deltaTime);

                cachedTransform.position = dis;

                cf = CollisionFlags.None;
            }
            else
            {
                curvePos = Vector3.zero;
                cf = CollisionFlags.None;
            }
        }

        /// <summary>
        /// Fires only while a boss exists, is ready to fight and its object is active.
        /// </summary>
        protected void Fire()
        {
            if (Enemy.doesBossExist && Enemy.isBossReadyToFight && curBoss.cachedObject.activeInHierarchy)
            {
                thisAnimator.SetTrigger("Attack");
                CastSpell(41, curBoss, level, null);
            }
        }

        public override void Victory()
        {

        }
    }
}

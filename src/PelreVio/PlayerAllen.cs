/*
 * Controllable hero built on Player. ReadInfoFile fills its stats and spell IDs from the hero and
 * chapter tables in PELVITIXContainer and registers those spells. Touch input arrives through
 * InputController.OnPlayerInput, subscribed in Start and removed in OnDestroy, may be delayed, and
 * then DetectAction maps it to attacks, side jumps, jumps or rolls. The jump, landing and
 * fast-fall handlers use the InputController cache to hold or replay pending inputs. Damage,
 * healing and death push text commands to the UI through MessageExchanger.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Vectrosity;
using DarkTonic.MasterAudio;
using DG.Tweening;

namespace PelreVio
{
    public class PlayerAllen : Player
    {
		/// <summary>
		/// Spell IDs taken from the hero's otherProperties in ReadInfoFile; an ID with no entry
		/// there stays 0.
		/// </summary>
		private int spellIDAttack;
		private int spellIDAirAttack;
		private int spellIDFastFallProtection;
		private int spellIDFastFallCrash;
		private int spellIDInjuredFightBack;
		private int spellIDAttackBack;
		[SerializeField]
		protected Xft.XWeaponTrail trailLeft;
		[SerializeField]
		protected Xft.XWeaponTrail trailRight;
		
		/// <summary>
		/// Set when Rolling starts a fast fall in the air; cleared on landing or by PushToJump.
		/// </summary>
		protected bool isFastFalling = false;
		[SerializeField]
		protected GameObject fastFallParticle = null;
		[SerializeField]
		protected ParticleSystem astralCollected = null;
		private static Dictionary<string, int> ib = null;
		
		protected override void OnDisable()
		{
			// Unregisters the spells registered in ReadInfoFile, including the fixed spell 4, only
			// while the container still exists.
			if(PELVITIXContainer.HasInstance())
			{
                PELVITIXContainer.instance.spellList[4].UnRegist(false);
                PELVITIXContainer.instance.spellList[spellIDAttack].UnRegist(false);
				PELVITIXContainer.instance.spellList[spellIDAirAttack].UnRegist(false);
				PELVITIXContainer.instance.spellList[spellIDFastFallCrash].UnRegist(false);
				PELVITIXContainer.instance.spellList[spellIDFastFallProtection].UnRegist(false);
				PELVITIXContainer.instance.spellList[spellIDInjuredFightBack].UnRegist(false);
			}
		}
		
		protected virtual void OnDestroy()
		{
			// Clears the inherited static instance reference.
			instance = null;
			InputController.OnPlayerInput -= OnPlayerInput;
		}

		protected virtual void Start ()
		{
			// Hands the serialized trails to the animator's TrailToggle behaviour, which ignores
			// state changes until this Set call.
			thisAnimator.GetBehaviour<TrailToggle>().Set(trailLeft, trailRight);

            // Running speed and gravity come from the current chapter, keyed by curStarID;
            // originalSpeed and gravity are static members of Player.
            PELVITIXNode_Chapter curLevelStatus = PELVITIXContainer.instance.chapterList.GetValueWithKey(PELVITIXContainer.instance.curStarID);

            speed = curLevelStatus.normalRunningSpeed;
            Player.originalSpeed = curLevelStatus.normalRunningSpeed;
			Player.gravity = curLevelStatus.gravity;

			InputController.OnPlayerInput += OnPlayerInput;
			
			// Builds a semicolon-separated key:value command for the head UI; exp is sent as a
			// fraction, e.g. 30 of 120 gives 0.25.
			StringBuilder sb = new StringBuilder();
			sb.Append("redraw_head=0_");
			sb.Append(";health:"); sb.Append(hp.ToString());
			sb.Append(";curhealth:"); sb.Append(curHp.ToString());
			sb.Append(";level:"); sb.Append(level.ToString());
			sb.Append(";exp:"); sb.Append((float)curExp / (float)maxExpTolevel);
            MessageExchanger.SendToUI(sb.ToString());

			CameraController.instance.smoothFollowTarget = this.cachedTransform;
		}

        public override void Resurrect(PELVITIXContainer.ResurrectMethod _method)
        {
            // After the base resurrection, speed, camera follow and the head health display are
            // set again as in Start.
            base.Resurrect(_method);
            // Resets animator layer 2, where Injured and Dead play in this class, to its Empty
            // state.
            thisAnimator.Play("Empty", 2);
            PELVITIXNode_Chapter curLevelStatus = PELVITIXContainer.instance.chapterList.GetValueWithKey(PELVITIXContainer.instance.curStarID);
            speed = curLevelStatus.normalRunningSpeed;
            Player.originalSpeed = curLevelStatus.normalRunningSpeed;
            CameraController.instance.smoothFollowTarget = this.cachedTransform;
            MessageExchanger.SendToUI("redraw_head=0_" + "health:" + hp + ";curhealth:" + curHp);
        }

        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            // Hits are ignored after GetInjuredAnyway has set isInjured, and so is non-positive
            // damage.
            if (isInjured || _damage <= 0) return false;

            // An invincible player loses no health but casts the fight-back spell, shows an
            // immunity label and shakes the camera; the call returns false.
            if (isInvincible)
            {
                CastSpell(spellIDInjuredFightBack, 0, null);
                MessageExchanger.SendToUI("show_text=value:Immunized;color:yellow", GetCurrentCenterPosition());
                CameraController.instance.Shake(ref CameraController.PlayerInjured);
                return false;
            }

            if (phyDefence != 0)
            {
                // phyDefence is the fraction of damage removed, truncated: 25 damage with 0.3
                // defence removes (int)7.5 = 7, leaving 18.
                _damage -= (int)(_damage * phyDefence);
            }
            curHp -= _damage;
            if (_isCritical)
                MessageExchanger.SendToUI("show_text=value:Critical " + _damage + ";color:red;size:20", GetCurrentCenterPosition());
            else
                MessageExchanger.SendToUI("show_text=value:" + _damage + ";color:red", GetCurrentCenterPosition());
            // At or below 40% health the danger overlay is shown and lowHP is invoked on every hit
            // that lands there, the fatal one included.
            if((float)curHp / (float)hp <= 0.4f)
            {
                MessageExchanger.SendToUI("redraw_dangerview=show");
                lowHP.Invoke();
            }
			// Returns true only for the fatal hit, and the Injured animation is then skipped.
			if(curHp <= 0)
			{
                deathReason = DeathReason.Injured;
                GetInjuredAnyway();
                return true;
            }
            else
            {
                MessageExchanger.SendToUI("redraw_head=0_curhealth:" + curHp.ToString());
                // Damage the player deals to itself does not shake the camera.
                if (_attacker != this)
                    CameraController.instance.Shake(ref CameraController.PlayerInjured);
            }
            
			thisAnimator.Play("Injured", 2);
            return false;
        }

        public override void Heal(int _heal)
        {
            base.Heal(_heal);
            // Hides the danger overlay once health is back to 40% or more, the same threshold
            // GetInjured uses to show it.
            if ((float)curHp / (float)hp >= 0.4f)
            {
                MessageExchanger.SendToUI("redraw_dangerview=hide");
            }
        }

        public override void GetInjuredAnyway()
		{
            // Kills the player whatever its health: clears buffs, sets isInjured so GetInjured
            // ignores later hits, zeroes speed and health, disables UI raycasting, opens the
            // resurrect panel with crystal count and price, and pauses the plot.
            RemoveBuff();
			isInjured = true;
            speed = 0;
            curHp = 0;
            MessageExchanger.SendToUI("raycaster=deactive");
            MessageExchanger.SendToUI("redraw_head=0_curshield:0;curhealth:0");
            MessageExchanger.SendToUI("redraw_dangerview=hidewithoutgrayscale");
            MessageExchanger.SendToUI("redraw_resurrectpanel=curcrystal:" + PELVITIXContainer.instance.crystal + ";resurrectprice:" + PELVITIXContainer.instance.curResurrectPrice);
            MessageExchanger.SendToSystem("plot=state:pause");
			thisAnimator.Play("Dead", 2);

            // Death camera sequence: camera follow stops, the body takes the camera's rotation and
            // moves in 0.2 s to 2 units in front of the camera.
            Vector3 curCameraPos = CameraController.instance.mainCameraTransform.position;
            Vector3 curCameraForward = CameraController.instance.mainCameraTransform.forward;
            CameraController.instance.smoothFollowTarget = null;
            cachedTransform.rotation = CameraController.instance.mainCameraTransform.rotation;
            Vector3 tarPos = curCameraPos + curCameraForward * 2f;
            Tweener moveTween = cachedTransform.DOMove(tarPos, 0.2f);
            // tarPos is lowered 10 units along camera-up before the callback runs, so the closure
            // sees the lowered target: after the shake and a 1 s delay the body drops there over 2
            // s with an exponential ease-in.
            tarPos -= CameraController.instance.mainCameraTransform.up * 10f;
            moveTween.OnComplete(delegate
            {
                CameraController.instance.Shake(ref CameraController.PlayerInjured);
                cachedTransform.DOMove(tarPos, 2f).SetDelay(1f).SetEase(Ease.InExpo);
            });
		}

        /// <summary>
        /// A changed maximum health refreshes both health values in the head UI.
        /// </summary>
        public override void ChangeHpRange(int _hpChanged)
        {
            base.ChangeHpRange(_hpChanged);
            MessageExchanger.SendToUI("redraw_head=0_" + "health:" + hp.ToString() + ";curhealth:" + curHp.ToString());
        }

        public override void CastSpell(int _id, GameCharacter _target, int _param = 0, object _enhance = null)
        {
            base.CastSpell(_id, _target, _param, _enhance);
            // The cast event fires only for the object that is the registered Player.instance.
            if (this == Player.instance)
                TriggerEvent_OnPlayerCastSpell(_id);
        }

        public override void CastSpell(int _id, int _param = 0, object _enhance = null)
        {
            base.CastSpell(_id, _param, _enhance);
            if (this == Player.instance)
                TriggerEvent_OnPlayerCastSpell(_id);
        }

        public override void Victory()
        {
			base.Victory ();
            MasterAudio.FireCustomEvent("OnVictory", Vector3.zero);
            // Friendly AIs share the victory; curAIs may be null or empty.
            if (FriendlyAI.curAIs != null && FriendlyAI.curAIs.Count > 0)
            {
                foreach (var pair in FriendlyAI.curAIs)
                {
                    pair.Value.Victory();
                }
            }
            MessageExchanger.SendToUI("redraw_dangerview=hide");
        }
		
		protected virtual void OnPlayerInput(TouchInputType _type)
		{
			// Escape is not handled here, and no input acts once health is zero or below.
			if(_type == TouchInputType.Escape) return;
			
			if(curHp <= 0) return;
			// With an input delay, one delayed DetectAction is scheduled under the key delayInput;
			// inputs that arrive while InvokeController reports that key as calling are dropped,
			// not queued.
			if(inputDelay > 0f)
			{
				if(!InvokeController.IsCalling("delayInput"))
				{
					InvokeController.Call("delayInput", inputDelay, () => DetectAction(_type));
				}
			}
			else
			{
				DetectAction(_type);
			}
		}
		
		protected virtual void DetectAction(TouchInputType _type)
		{
			// Grounded and airborne input map to the same actions except Touch, which in the air
			// attacks only while air-action charges remain and speed is not negative.
			if(curState_Grounding == PlayerState_Grounding.Ground)
			{
				switch(_type)
				{
					case TouchInputType.Touch:
					{
						Attacking();
					}break;
					case TouchInputType.Left:
					{
						JumpToLeft();
					}break;
					case TouchInputType.Right:
					{
						JumpToRight();
					}break;
					case TouchInputType.Up:
					{
						Jumping();
					}break;
					case TouchInputType.Down:
					{
						Rolling();
					}break;
				}
			}
			else
			{
				switch(_type)
				{
					case TouchInputType.Touch:
					{
						if(curActionTimeInAir > 0 && speed >= 0f)
						{
							Attacking();
						}
					}break;
					case TouchInputType.Left:
					{
						JumpToLeft();
					}break;
					case TouchInputType.Right:
					{
						JumpToRight();
					}break;
					case TouchInputType.Up:
					{
						Jumping();
					}break;
					case TouchInputType.Down:
					{
						Rolling();
					}break;
				}
			}
		}
		
		/// <summary>
		/// Side jumps run the base handler, then set their action state and fire the side animator
		/// trigger.
		/// </summary>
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
		
		protected virtual void Attacking()
		{
			// A tap during an ongoing attack sets the continue flag so the animator can chain
			// combo states.
			bool shouldContinueAttack = (curState_Action == PlayerState_Action.Attacking) ? true : false;
			thisAnimator.SetBool(animatorHash_ShouldContinueAttack, shouldContinueAttack);
			curState_Action = PlayerState_Action.Attacking;
            int spellID = shouldAttackBack ? spellIDAttackBack : spellIDAttack;
            // The roll is uniform in [1, 2], so critical acts as 1 plus the chance: 1.25 crits
            // about a quarter of the time and 2 or more on every roll. A critical casts triple
            // phyDamage after ContainsCriticleByte.
            float randomForCritical = Random.Range(1f, 2f);
            if(randomForCritical <= critical)
            {
                int dmg = phyDamage * 3;
                GameCharacter.ContainsCriticleByte(ref dmg);
                CastSpell(spellID, dmg);
            }
            else
            {
                CastSpell(spellID, phyDamage);
            }
			thisAnimator.SetTrigger(animatorHash_OnClick);
			
			// Touch is cached for the 0.5 s attack window, and the return to running waits
			// max(0.5, 0.5 + 0.2) = 0.7 s.
			attackDeltaTimer = 0.5f;
			InputController.instance.CacheInput(TouchInputType.Touch, attackDeltaTimer);
            backToRunningTimer = Mathf.Max(0.5f, attackDeltaTimer + 0.2f);
			// An air attack uses one air-action charge and pauses the jump arc for the same 0.7 s.
			if(curState_Grounding == PlayerState_Grounding.Air)
			{
				curActionTimeInAir--;
				PauseJump(backToRunningTimer);
			}
		}
		
		protected virtual void Rolling()
		{
			if(curState_Grounding == PlayerState_Grounding.Air)
			{
                // Down in the air starts a fast fall: all five inputs are cached indefinitely, the
                // jump resumes, vertical speed becomes -45 and the state counts as attacking until
                // OnLand or PushToJump ends it.
                if (canFastFall)
                {
                    thisAnimator.SetTrigger(animatorHash_OnDown);
                    isFastFalling = true;
                    InputController.instance.CacheInput(
                        TouchInputType.Right | TouchInputType.Touch | TouchInputType.Left | TouchInputType.Up | TouchInputType.Down,
                        float.PositiveInfinity);
                    ResumeJump(false);
                    verticalSpeed = -45;
                    curState_Action = PlayerState_Action.Attacking;
                    fastFallParticle.SetActive(true);
                }
			}
			else
			{
				// Down on the ground rolls for 1.5 s, with Down cached for 1 s.
				thisAnimator.SetTrigger(animatorHash_OnDown);
				curState_Action = PlayerState_Action.Rolling;
				thisAnimator.SetBool(animatorHash_isRolling, true);
				backToRunningTimer = 1.5f;
				InputController.instance.CacheInput (TouchInputType.Down, 1f);
			}
		}

        public override void PushToJump(float _startSpeed)
        {
            // An in-air push cancels a fast fall and clears its cached inputs; otherwise the cache
            // is cleared only while hasJumpAtHeapTriggered is unset. A paused jump is then
            // resumed.
            if(curState_Grounding == PlayerState_Grounding.Air)
            {
                if (isFastFalling)
                {
                    isFastFalling = false;
                    fastFallParticle.SetActive(false);
                    InputController.instance.ClearCache();
                }
                else if (!hasJumpAtHeapTriggered)
                {
                    InputController.instance.ClearCache();
                }
                if (isJumpingPaused) ResumeJump(false);
            }
            // Unlike Jumping, the push passes only a start speed, with no target height, and it
            // also works from the air.
            SetVerticalJump(_startSpeed);
            curState_Grounding = PlayerState_Grounding.Air;
            curState_Action = PlayerState_Action.Jumping;
            // Up and Touch stay cached indefinitely while airborne, until landing clears the
            // cache.
            InputController.instance.CacheInput(TouchInputType.Up | TouchInputType.Touch, float.PositiveInfinity);
            // Air-action charges refill to attackInAirTime, which ReadInfoFile sets to 2.
            curActionTimeInAir = attackInAirTime;
            thisAnimator.SetBool(animatorHash_IsGrounding, false);
            thisAnimator.SetTrigger(animatorHash_OnUp);
            backToRunningTimer = 0.1f;
        }
		
		protected virtual void Jumping()
		{
			// Only a grounded player starts a normal jump; its apex is jumpTopHeight above the
			// current y.
			if(curState_Grounding == PlayerState_Grounding.Air) return;
			
			SetVerticalJump(startJumpSpeed, cachedTransform.position.y + jumpTopHeight);
			curState_Grounding = PlayerState_Grounding.Air;
			curState_Action = PlayerState_Action.Jumping;
			InputController.instance.CacheInput (TouchInputType.Up | TouchInputType.Touch, float.PositiveInfinity);
			curActionTimeInAir = attackInAirTime;
            thisAnimator.SetBool(animatorHash_IsGrounding, false);
			thisAnimator.SetTrigger(animatorHash_OnUp);
			backToRunningTimer = 0.1f;
		}

        protected override void OnPlayerOutofGround()
        {
            // Walking off a ledge: the fall starts from zero vertical speed,
            // hasJumpAtHeapTriggered is set and Up is cached indefinitely, with no jump trigger
            // played.
            SetVerticalJump(0);
            hasJumpAtHeapTriggered = true;
            curState_Grounding = PlayerState_Grounding.Air;
            curState_Action = PlayerState_Action.Jumping;
            curActionTimeInAir = attackInAirTime;
            thisAnimator.SetBool(animatorHash_IsGrounding, false);
            backToRunningTimer = 0.1f;
            InputController.instance.CacheInput(TouchInputType.Up, float.PositiveInfinity);
        }

        protected override void OnLand()
        {
            base.OnLand();
            // Only an air-to-ground change is handled here; an OnLand while already grounded runs
            // just the base handler.
            if (curState_Grounding == PlayerState_Grounding.Air)
            {
                if(isFastFalling)
                {
                    isFastFalling = false;
                    curState_Action = PlayerState_Action.Running;
                    curState_Grounding = PlayerState_Grounding.Ground;
                    thisAnimator.SetBool(animatorHash_IsGrounding, true);
                    fastFallParticle.SetActive(false);
                    // Fast-fall landing fires the landing event with the current vertical speed,
                    // casts the crash spell with the same critical roll as Attacking, shakes the
                    // camera and scales the dust by |verticalSpeed| / 55, e.g. 1.0 at -55.
                    TriggerEvent_OnFastFallLanding(verticalSpeed);
                    float randomForCritical = Random.Range(1f, 2f);
                    if (randomForCritical <= critical)
                    {
                        int dmg = phyDamage * 3;
                        GameCharacter.ContainsCriticleByte(ref dmg);
                        CastSpell(spellIDFastFallCrash, dmg);
                    }
                    else
                    {
                        CastSpell(spellIDFastFallCrash, phyDamage);
                    }
                    CameraController.instance.Shake(ref CameraController.PlayerHitEnemy);
                    cachedFootSteps.ShowFastFallLanding(Mathf.Abs(verticalSpeed / 55f));
                    // A false result from ClearCache(true, 0.2f) chains straight into a ground
                    // roll.
                    if (!InputController.instance.ClearCache(true, 0.2f)) 
                        Rolling();
                }
                else
                {
                    curState_Action = PlayerState_Action.Running;
                    curState_Grounding = PlayerState_Grounding.Ground;
                    // When ClearCache(Up, 0.4f) returns false the landing trigger fires and the
                    // grounding flag is set; otherwise both are skipped.
                    if(!InputController.instance.ClearCache(TouchInputType.Up, 0.4f))
                    {
                        thisAnimator.SetTrigger(animatorHash_OnLand);
                        thisAnimator.SetBool(animatorHash_IsGrounding, true);
                    }
                    cachedFootSteps.ShowLandParticle();
                }
            }
        }

        protected override void OnJumpAtHeap()
        {
            // Whether Up was cached and its cache time are saved first; if ClearCache(Touch, 0.2f)
            // returns false, Up is cached indefinitely again and, when it was pending, restored
            // with its earlier time through SystemPutCache.
            var upCommand = InputController.instance.HasCache(TouchInputType.Up);
            var upLastTime = InputController.instance.CacheTime;
            if (!InputController.instance.ClearCache(TouchInputType.Touch, 0.2f))
            {
                InputController.instance.CacheInput(TouchInputType.Up, float.PositiveInfinity);
                if(upCommand) InputController.instance.SystemPutCache(TouchInputType.Up, upLastTime);
            }
        }

        public override int CollectAstral(int _astralValue)
        {
            // Stop then Play restarts the pickup particles even while they are still playing.
            astralCollected.Stop(true);
            astralCollected.Play(true);
            // With a goldAdd bonus the amount shown and returned is value plus goldAdd, e.g. 3
            // with goldAdd 2 gives 5; without it the value is returned unchanged and a label
            // appears only for values above 1.
            if(goldAdd > 0)
            {
                MessageExchanger.SendToUI("show_text=value:+ " + (_astralValue + goldAdd) + " astral;color:blue", GetCurrentCenterPosition());
                return _astralValue + goldAdd;
            }
            else if(_astralValue > 1)
                MessageExchanger.SendToUI("show_text=value:+ " + (_astralValue + goldAdd) + " astral;color:blue", GetCurrentCenterPosition());
            return _astralValue;
        }

        protected override void ReadInfoFile(bool _forLevelUp = false)
		{
            PELVITIXNode_Hero playerInfo = PELVITIXContainer.instance.heroList.GetValueWithKey(selectedPlayerID);
            PELVITIXNode_Chapter levelData = PELVITIXContainer.instance.chapterList.GetValueWithKey(PELVITIXContainer.instance.curStarID);
            characterName = playerInfo.name;
            level = playerInfo.level;
            // Level-based stats come from the hero table curves evaluated at the hero's level;
            // percentage-style fields below are scaled by 0.01.
            phyDamage = playerInfo.phyDamage.GetValue(level);
            hp = playerInfo.health.GetValue(level);
            hpRestore = playerInfo.hpRestore.GetValue(level);

            startJumpSpeed = 30f;
            goldMult = playerInfo.goldMult.GetValue(level) * 0.01f;
            critical = playerInfo.critical.GetValue((float)level) * 0.01f;
            // expMut multiplies the hero's multiplier by expFormula at Enemy.levelPlus, e.g. 150
            // and 2.0 give 150 × 0.01 × 2.0 = 3.0.
            expMut = playerInfo.expMult.GetValue((float)level) * 0.01f *PELVITIXContainer.instance.expFormula.GetValue((float)Enemy.levelPlus);
            maxExpTolevel = playerInfo.exp.GetValue(level);
            curExp = playerInfo.curExp;
            attackInAirTime = 2;
            
            speed = levelData.normalRunningSpeed;
            Player.originalSpeed = levelData.normalRunningSpeed;
            // goldAdd and phyDefence reset to 0 on each read; the armor and spell setup below runs
            // only for a full read, not for a level-up refresh.
            goldAdd = 0;
            phyDefence = 0;
            if (!_forLevelUp)
            {
                var armorData = PELVITIXContainer.instance.armorList.GetValueWithKey(playerInfo.armorID);
                // A missing armor entry leaves the armor fields as they were.
                if (armorData != null)
                {
                    armorLevel = armorData.trueLevel;
                    armorSpellID = armorData.spellID;
                    armorSpellLevel = armorData.curSpellLevel;
                    armorBuffIDs = armorData.effectBuffs;
                }
				
				//regist skills
                PELVITIXContainer.instance.spellList[4].Regist(2);
                // Spell 4 is registered for every hero; other IDs come from key=id entries, e.g.
                // S_Attack=12 sets spellIDAttack to 12 and registers spell 12 with 10. Unknown
                // keys are ignored, and int.Parse throws on a non-numeric id.
                foreach(var statement in playerInfo.otherProperties)
                {
                    var eachStatement = statement.Split('=');
                    switch (eachStatement[0])
                    {
                        case "S_Attack":
                            spellIDAttack = int.Parse(eachStatement[1]);
                            PELVITIXContainer.instance.spellList[spellIDAttack].Regist(10);
                            break;
                        case "S_AirAttack":
                            spellIDAirAttack = int.Parse(eachStatement[1]);
                            PELVITIXContainer.instance.spellList[spellIDAirAttack].Regist(5);
                            break;
                        case "S_FastFallProtection":
                            spellIDFastFallProtection = int.Parse(eachStatement[1]);
                            PELVITIXContainer.instance.spellList[spellIDFastFallProtection].Regist(1);
                            break;
                        case "S_FastFallCrash":
                            spellIDFastFallCrash = int.Parse(eachStatement[1]);
                            PELVITIXContainer.instance.spellList[spellIDFastFallCrash].Regist(1);
                            break;
                        case "S_InjuredFightBack":
                            spellIDInjuredFightBack = int.Parse(eachStatement[1]);
                            PELVITIXContainer.instance.spellList[spellIDInjuredFightBack].Regist(10);
                            break;
                        case "S_AttackBack":
                            spellIDAttackBack = int.Parse(eachStatement[1]);
                            PELVITIXContainer.instance.spellList[spellIDAttackBack].Regist(10);
                            break;
                    }
                }
                // Without an S_AttackBack entry the back attack uses the normal attack spell.
                if (spellIDAttackBack == 0) spellIDAttackBack = spellIDAttack;
            }
		}
        /// <summary>
        /// Speak ignores its message and sends an empty string to the UI.
        /// </summary>
        public override void Speak(string _message)
        {
            MessageExchanger.SendToUI(string.Empty);
        }
    }
}

using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Advertisements;

namespace PelreVio
{
	//this class is where all the variables about player are
	public abstract class Player : GameCharacter, BuffableGameCharacter
	{
		public const float restoreHpTime = 1;

		//animation hash value for performance opt
		[System.NonSerialized]
		public int animatorHash_OnClick;
		[System.NonSerialized]
		public int animatorHash_OnUp;
		[System.NonSerialized]
		public int animatorHash_OnDown;
		[System.NonSerialized]
		public int animatorHash_OnLeft;
		[System.NonSerialized]
		public int animatorHash_OnRight;
		[System.NonSerialized]
		public int animatorHash_IsGrounding; // bool
		[System.NonSerialized]
		public int animatorHash_ShouldContinueAttack; // trigger
		[System.NonSerialized]
		public int animatorHash_OnLand;
		[System.NonSerialized]
		public int animatorHash_ShouldAttackBack; // bool
		[System.NonSerialized]
		public int animatorHash_isRolling;

		//player informations
		[System.NonSerialized]
		public DeathReason deathReason;
		public bool isResurrecting;
		public static Player instance; // this script needs to be identified by instance cuz of prehab usage
		protected string characterName = "ERROR";

		//event raised when health gets low
		public UnityEngine.Events.UnityEvent lowHP;

		//player will be knocked back a while after being injured
		[System.NonSerialized]
		public bool isInjured;

		//player will absorb all damage once absorbing gracefulness effect is applied
		[System.NonSerialized]
		public bool isAbsorbing;

		//upward crit ratio of this player
		[System.NonSerialized]
		public float critical = 1f;

		//multiply ratio of EXP
		[System.NonSerialized]
		public float expMut = 1f;

		//multiply ratio of gettig scores
		[System.NonSerialized]
		public float scoreMut = 1f;
		
		//event when palyer hit the ground
		public event System.Action<float> onLand;

		//current index of the path that player should be running on; use this index to control this value may cause issue on preRoadIndex value
		[System.NonSerialized]
		public int curRoadIndex;

		//a path that is different from curRoadIndex means player is in journey of jumping
		protected int preRoadIndex;

		//player will go back to running after jumping delayed
		protected float backToRunningTimer;

		//store and restore hp base on hpRestore
		protected float hpRestoreTimer;
		
		[System.NonSerialized]
		public PlayerState_Action curState_Action;
		[System.NonSerialized]
		public PlayerState_Grounding curState_Grounding;

		//how many time is this in air
		protected int curActionTimeInAir;

		//attack index for uniquely attack animation
		protected int curAttackAnimationIndex;

		//is player attacking backward
		protected bool isAttackingBack;
		
		//cache component to avoid perfomance consuming function
		public CharacterController cachedCharacterController;
		public SkinnedMeshRenderer thisRenderer;
		public Animator thisAnimator;
		[SerializeField]
		protected FootSteps cachedFootSteps;

		//id of the footsteps collection currently in use
		protected int curFootStepsId;

		//the sum of moving backward and forward of a frame
		protected float attackDeltaTimer;
		
		//sum distance ran
		protected float distanceHasRan;

		//check if level is up
		protected bool isLevelUp;
		
		//player set to this value and this value uses to control VDJY movement on road
		protected float leftRightJumpValue;

		//how fast player going to go back to where is right is front of player at that moment new obstacle was placed
		[SerializeField]
		protected float leftRightJumpSpeed = 5;

		//if distance of collided position is greater than this var, player will go to left or right
		[SerializeField]
		protected float leftRightJumpBlockLimit = 0.5f;

		//if distance of collided position is greater than this var, player will get damage
		[SerializeField]
		protected float forwardBlockLimit = 0.5f;

		//does this character can fast fall at air
		[System.NonSerialized]
		public bool canFastFall = true;

		//this is result of current frame used for CharacterController Move function
		protected Vector3 characterMotion = new Vector3(0, 0, 1f);

		//head of the player, scale of top will change with it
		protected float topHeight = int.MaxValue;

		//does this character use curve movement provided by BC
		public bool snapCurveMovement;
		
		[System.NonSerialized]
		public bool isInvincibleFromWall;

		//how long bro this character can be in air before call fast fall
		[System.NonSerialized]
		public int attackInAirTime = 2;

		//startup speed of vertical jump
		public float startJumpSpeed = 30;
		//maximum height of vertical jump
		public float jumpTopHeight = 10;

		//whether player is allowed to move forward
		public static bool canMove = true;
		//id of the hero that is selected
		public static int selectedPlayerID = 1;
		//gravity applied to vertical speed
		public static float gravity = -9.8f;

		//the reference speed of this character
		public static float originalSpeed { get; protected set; }

		//the buff does this
		[System.NonSerialized]
		public int[] armorBuffIDs;
		[System.NonSerialized]
		public int armorLevel;
		[System.NonSerialized]
		public int armorSpellID;
		[System.NonSerialized]
		public int armorSpellLevel;
		[System.NonSerialized]
		public int curExp;
		[System.NonSerialized]
		public int maxExpTolevel;
		[System.NonSerialized]
		public int goldAdd;
		[System.NonSerialized]
		public float goldMult;
		//a float that denotes how long will this character wait before the input is actually used
		[System.NonSerialized]
		public float inputDelay;
		//sometime a character will use a override spell to replace the big red star
		[System.NonSerialized]
		public int overrideItemSpellID;
		//actually providing value of the spell has the id of overrideItemSpellID
		[System.NonSerialized]
		public int overrideItemSpellParam;

		//a buff ID of the status that has already been effeced, it is uesed to avoid same buff being effect more than once
		protected HashSet<int> effectingBuff;
		//stores all buff that is on this character
		protected SortedList<uint, Buff> buffList;
		//index of last uninstalled buff
		protected uint PreBuffIndex;

		//check if player is in air using jump
		protected bool isJumping;
		//check if player is able to operate at jump at this moment
		protected bool isJumpingPaused;
		//use to check if player is at heap, currently heap simply means vertical speed is 0
		protected bool hasJumpAtHeapTriggered;
		//vertical speed value, it will update and timed with Delta Time every frame automatically once jump started
		protected float verticalSpeed;

		public event System.Action<bool> event_OnPlayerReachHeap;

		public int[] extraSpellList = new int[2];

		//trigger player's spellCasted event
		protected static void TriggerEvent_OnPlayerCastSpell(int _id)
		{
			if (onPlayerCastSpell != null)
				onPlayerCastSpell(_id);
		}
		public static event System.Action<int> onPlayerCastSpell;

		public float DistanceHasRan
		{
			get
			{
				return distanceHasRan;
			}
		}

		public override float AtDistance
		{
			get
			{
				return distanceHasRan;
			}
		}

		public bool shouldAttackBack
		{
			get
			{
				return isAttackingBack;
			}
			set
			{
				thisAnimator.SetBool(animatorHash_ShouldAttackBack, value);
				isAttackingBack = value;
			}
		}

		public void AddBuff(int _buffSpellID, int _buffValue)//accustialcy buffLevel
		{
			PELVITIXNode_Buff buffFormat = PELVITIXContainer.instance.buffList[_buffSpellID];

			int targetIndex = -1;
			for (int i = 0; i < buffList.Count; i++)
			{
				if (buffList.Values[i].buffID == _buffSpellID)
				{
					targetIndex = i;
					break;
				}
			}

			if (targetIndex != -1)
			{
				Buff origin = buffList.Values[targetIndex];
				// Re-adding a buff already present refreshes its duration from the table for the
				// given value, even when the stack is full. A NaN duration from the table means
				// the buff never expires.
				origin.duration = buffFormat.duration.GetValue(_buffValue);
				if (float.IsNaN(origin.duration))
					origin.duration = float.PositiveInfinity;

				// A stack only grows up to maxCount. Past that the buff keeps its count and only
				// its time is refreshed.
				if (origin.curCount < origin.maxCount)
				{
					origin.curCount++;

					// The stack count changed, so the effect is undone and applied again with the
					// new count. Later buffs of the same type are then applied again, because
					// their effect may build on this one.
					origin.UnEffect();
					origin.Effect();

					// The loop starts at targetIndex + 1 so the buff that was just re-applied is
					// not applied a second time.
					RecalucateBuff(targetIndex + 1, origin.buffType);
				}
				if (instance == this && !string.IsNullOrEmpty(buffFormat.icon))
				{
					MessageExchanger.SendToUI((buffFormat.icon[0] == 'D' ? "redraw_debuff=id:" : "redraw_buff=id:") + _buffSpellID + ";time:" + origin.duration);
				}
			}
			else
			{
				Buff buff = buffFormat.GetBuff(this, _buffValue);
				AddBuff(buff);
				// Only the player held in the static instance sends buff updates to the interface;
				// other holders of this class stay silent. An icon starting with 'D' is drawn as a
				// debuff, any other icon as a buff.
				if (instance == this && !string.IsNullOrEmpty(buffFormat.icon))
				{
					MessageExchanger.SendToUI((buffFormat.icon[0] == 'D' ? "add_debuff=id:" : "add_buff=id:") + _buffSpellID + ";time:" + buff.duration + ";icon:" + buffFormat.icon);
				}
			}
		}

		public void AddBuff(Buff _buff)
		{
			if (_buff == null)
			{
				Debug.Log("No such buff");
				return;
			}

			// Keys only ever grow until RemoveBuff() resets them, so the sorted list keeps buffs
			// in the order they were added. Stacking the effects in that order depends on this.
			PreBuffIndex++;

			if (float.IsNaN(_buff.duration))
				_buff.duration = float.PositiveInfinity;

			_buff.index = PreBuffIndex;
			// Effect runs before the buff goes into the list and before its effect object is
			// placed.
			_buff.Effect();

			buffList.Add(PreBuffIndex, _buff);
			if(_buff.fxObj != null)
			{
				Transform tempTrans = _buff.fxObj.transform;
				tempTrans.position = GetCurrentCenterPosition();
				// The effect object is first moved to the character's centre, then parented, so it
				// follows the character from that point.
				tempTrans.parent = cachedTransform;
				tempTrans.localRotation = Quaternion.identity;
				_buff.fxObj.SetActive(true);
			}
		}

		public void RemoveBuff(int _spellID)
		{
			int targetIndex = -1;
			for (int i = 0; i < buffList.Count; i++)
			{
				if (buffList.Values[i].buffID == _spellID)
				{
					targetIndex = i;
					break;
				}
			}

			if (targetIndex != -1)
			{
				RemoveBuffWithIndex(targetIndex);
			}
		}

		/// <summary>
		/// The buff is taken out of the list before UnEffect. Later buffs of the same type then
		/// start again from the index it held, which now holds the next buff.
		/// </summary>
		protected void RemoveBuffWithIndex(int _index)
		{
			Buff target = buffList.Values[_index];
			buffList.RemoveAt(_index);
			target.UnEffect();
			RecalucateBuff(_index, target.buffType);
			if (target.fxObj != null)
			{
				target.fxObj.transform.parent = null;
				target.fxObj.SetActive(false);
			}
			// Buffs made in code, such as the one Victory adds with id -1, have no table entry.
			// The id > 0 check skips the table lookup and the interface message for them.
			if (target.buffID > 0)
			{
				PELVITIXNode_Buff targetNode = PELVITIXContainer.instance.buffList[target.buffID];

				if (instance == this && !string.IsNullOrEmpty(targetNode.icon))
				{
					if (targetNode.icon[0] == 'D')
						MessageExchanger.SendToUI("remove_debuff=id:" + target.buffID);
					else
						MessageExchanger.SendToUI("remove_buff=id:" + target.buffID);
				}
			}
		}

		protected void UpdateBuff(float _deltaTime)
		{
			Buff tempBuff;
			var values = buffList.Values;
			// Count is read again on each pass because expired buffs are removed inside the loop.
			// After a removal, i-- makes the loop check the buff that moved into the freed slot.
			for (int i = 0; i < values.Count; i++)
			{
				tempBuff = values[i];
				// The buff updates first and then loses this frame's time, so even a buff with
				// only a few milliseconds left gets one last Update.
				tempBuff.Update();
				tempBuff.duration -= _deltaTime;
				if (tempBuff.duration <= 0)
				{
					RemoveBuffWithIndex(i);
					i--;
				}
			}
		}

		protected void RecalucateBuff(int _fromIndex, BuffType _typeThatEffected)
		{
			var values = buffList.Values;
			for (int i = _fromIndex; i < values.Count; i++)
			{
				if (values[i].buffType == _typeThatEffected)
				{
					values[i].Effect();
				}
			}
		}

		protected void RecalucateBuff()
		{
			var values = buffList.Values;
			for (int i = 0; i < values.Count; i++)
			{
				values[i].Effect();
			}
		}

		/// <summary>
		/// This clears every buff at once. Only the first buff of each type is un-applied, which
		/// assumes UnEffect on the first buff of a type undoes the whole stacked result of that
		/// type. Buff types not named in the switch are not un-applied at all, but their effect
		/// objects are still detached and hidden.
		/// </summary>
		public void RemoveBuff()
		{
			bool removedHealth = false;
			bool removedJump = false;
			bool removedSpeed = false;
			bool removedPhysicalDmg = false;
			bool removedLockInput = false;
			for (int i = 0; i < buffList.Count; i++)
			{
				Buff target = buffList.Values[i];
				switch (target.buffType)
				{
					case BuffType.Health:
						if (!removedHealth)
						{
							target.UnEffect();
							removedHealth = true;
						}
						break;
					case BuffType.Jump:
						if (!removedJump)
						{
							target.UnEffect();
							removedJump = true;
						}
						break;
					case BuffType.Speed:
						if (!removedSpeed)
						{
							target.UnEffect();
							removedSpeed = true;
						}
						break;
					case BuffType.PhysicalDamage:
						if (!removedPhysicalDmg)
						{
							target.UnEffect();
							removedPhysicalDmg = true;
						}
						break;
					case BuffType.LockInput:
						if (!removedLockInput)
						{
							target.UnEffect();
							removedLockInput = true;
						}
						break;
				}
				if (target.fxObj != null)
				{
					target.fxObj.transform.parent = null;
					target.fxObj.SetActive(false);
				}
			}
			buffList.Clear();
			// Resetting the key counter is allowed here only because the list is already empty, so
			// new keys cannot clash with old ones.
			PreBuffIndex = 0;
		}

		protected override void Awake()
		{
			// The static instance is set before any other setup, because buffs added in
			// ResetAttribute check instance == this before they send anything to the interface.
			instance = this;
			//read sth from info file
			ReadInfoFile();

			//get hassedValue for perforamance
			GetAnimatorHashCode();

			//reset all movement here cuz these may be sthg from past running
			distanceHasRan = 0;
			backToRunningTimer = 0;
			hpRestoreTimer = restoreHpTime;
			isInjured = false;
			isAbsorbing = false;
			curRoadIndex = 0;
			preRoadIndex = 0;
			curState_Grounding = PlayerState_Grounding.Ground;
			curState_Action = PlayerState_Action.Running;
			deathReason = DeathReason.Collision;
			// The buff list must exist before ResetAttribute, since that method adds the armour
			// buffs.
			buffList = new SortedList<uint, Buff>(10);
			PreBuffIndex = 0;

			ResetAttribute();
		}

		protected virtual void OnDisable()
		{
			//do this cuz of class level
			onLand = null;//should be overrided

			// Event handlers are dropped here so that subscribers from an earlier run don't carry
			// over to the next one.
			event_OnFastFallLanding = null;
			event_OnPlayerReachHeap = null;
		}

		protected virtual void Update()
		{
			// Buffs update before movement, so speed and jump changes apply in the same frame.
			UpdateBuff(Time.deltaTime);

			//runnning and auto-living phase
			UpdatingMotion();

			//back to running sys
			if (backToRunningTimer > 0)
			{
				backToRunningTimer -= Time.deltaTime;

				//player back to running
				if (backToRunningTimer <= 0)
				{
					BackToRunning();
					backToRunningTimer = 0;
				}
			}

			//hp restore timer controll
			if (hpRestoreTimer > 0 && curHp > 0)
			{
				hpRestoreTimer -= Time.deltaTime;

				//when timer ueas up, restore hp
				if (hpRestoreTimer <= 0)
				{
					//restore or dmg? :)
					hpRestoreTimer = restoreHpTime;
					if (hpRestore > 0)
					{
						Heal(hpRestore);
					}
					else if (hpRestore < 0)
					{
						GetInjured(-hpRestore, this, false);
					}
				}
			}
		}

		//reade base file to assign real attributes and accept boosting from unlock and avatar
		protected virtual void ReadInfoFile(bool _forLevelUp = false)
		{
		}
		protected override void ResetAttribute()
		{
			base.ResetAttribute();
			if(armorBuffIDs != null && armorBuffIDs.Length > 0)
			{
				for(int i = 0; i < armorBuffIDs.Length; i++)
				{
					AddBuff(armorBuffIDs[i], armorLevel);
				}
			}
		}

		//get a forced injured anyway
		public virtual void GetInjuredAnyway()
		{
		}

		//head for kill() from GameCharacter
		public override void Kill()
        {
			GetInjuredAnyway();
		}

		public void GainExp(int _count, Vector3 pos)
		{
			// Level 50 is the cap. No experience is gained at or above it.
			if (level < 50)
			{
				// The multiplied amount is cut to an int. For example, 3 exp with expMut 1.5 gives
				// 4, not 4.5.
				_count = (int)(_count * expMut);
				curExp += _count;
				MessageExchanger.SendToUI("show_text=value:+" + _count + " exp;color:yellow", pos);
				// The check is strictly greater than, so reaching exactly maxExpTolevel does not
				// level up yet. Only one level is gained per call, even if the gain covers several
				// levels.
				if (curExp > maxExpTolevel)
				{
					LevelUp();
				}
				else
				{
					MessageExchanger.SendToUI("redraw_head=0_exp:" + (float)curExp / (float)maxExpTolevel);
				}
			}
		}
		public void LevelUp()
		{
			if (level < 50)
			{
				CastSpell(4, 1, null);
				var heroTemplate = PELVITIXContainer.instance.heroList.GetValueWithKey(selectedPlayerID);
				heroTemplate.LevelUp();
				// The leftover is worked out before ReadInfoFile(true), which may change
				// maxExpTolevel and curExp for the new level. The leftover is then added back
				// afterwards. For example, 130 exp against a max of 100 carries 30 into the new
				// level.
				int exp = curExp - maxExpTolevel;
				ReadInfoFile(true);
				curExp += exp;
				if (level == 50)
				{
					curExp = 0;
				}
				// New base stats came from ReadInfoFile, so every buff is applied again on top of
				// them.
				RecalucateBuff();

				MessageExchanger.SendToUI("redraw_head=0_level:" + level + ";exp:" + (float)curExp / (float)maxExpTolevel + ";health:" + hp + ";curhealth:" + curHp);
				MessageExchanger.SendToUI("show_text=value:Level Up!;color:yellow", GetCurrentCenterPosition());
			}
		}

		public virtual void Resurrect(PELVITIXContainer.ResurrectMethod _method)
		{
			ResetAttribute();
			isInjured = false;
			if (_method == PELVITIXContainer.ResurrectMethod.PlayAd)
			{
				cachedCollider.enabled = true;
			}
			// After resurrection the player is placed 5 units above the track at the same
			// distance, not at the default height of 10.
			ChangeAtDistance(distanceHasRan, 5f);
		}

		//need to get information for enemy mager to decide enemy's behaviour
		public virtual int GetRoadIndex(bool _isDoingGood, int _myIndex)
		{
			int result = 0;
			if (_isDoingGood)
			{
				if (_myIndex == curRoadIndex)
				{
					result = curRoadIndex;
				}
				else if (_myIndex == preRoadIndex)
				{
					result = preRoadIndex;
				}
				else
				{
					result = curRoadIndex;
				}
			}
			else
			{
				if (_myIndex == curRoadIndex)
				{
					result = preRoadIndex;
				}
				else
				{
					result = curRoadIndex;
				}
			}
			// The result is kept to the three lanes -1, 0 and 1.
			result = Mathf.Clamp(result, -1, 1);
			return result;
		}

		public void CastArmorSpell()
		{
			if (armorSpellID != 0)
			{
				// The armour spell works as a toggle. Casting it while it is already active
				// cancels it.
				if (IsCastingSpell(armorSpellID))
				{
					CancelSpell(armorSpellID, true);
				}
				else
				{
					CastSpell(armorSpellID, armorSpellLevel, null);
					var armorSpellTemp = PELVITIXContainer.instance.spellList[armorSpellID];
					if (armorSpellTemp.valueType == SpellNode.ValueType.State)
					{
						MessageExchanger.SendToUI("redraw_spellbutton=0_active:true");
					}
					else if(armorSpellTemp.cdTime != null)
					{
						MessageExchanger.SendToUI("redraw_spellbutton=0_cd:" + armorSpellTemp.cdTime.GetValue(armorSpellLevel));
					}
				}
			}
		}

		//victory, play sth, call some function, etc
		public virtual void Victory()
		{
			RemoveBuff();
			hpRestore = 0;
			// This buff has id -1, so removing it never looks anything up in the buff table. Its
			// infinite duration means it lasts until RemoveBuff() is called.
			Buff tempBuff = new Buff_overrideSpeed();
			tempBuff.buffID = -1;
			tempBuff.duration = Mathf.Infinity;
			tempBuff.buffValue = 0f;
			tempBuff.holder = this;
			tempBuff.maxCount = 1;
			tempBuff.curCount = 1;
			AddBuff(tempBuff);
			thisAnimator.Play("Celebrate", 0);
		}

		//bramemex system used to allow character to summon a enemy that will help him in battle
		public virtual void OnPlayerSummon(Enemy _monster)
		{
			if (_monster is Enemies.IEnemySummoned)
			{
				//activate 
				int roadIndex = curRoadIndex;
				// One lane step is 6 units wide, matching the 6f lane offset in HandleMovement.
				// For example, lane -1 puts the summon 6 units to the left and 3 units up.
				_monster.offset = new Vector3(roadIndex * 6f, 3, 0);
				_monster.cachedTransform.position = cachedTransform.TransformPoint(_monster.offset);
				_monster.cachedTransform.rotation = cachedTransform.rotation;
				_monster.standingDistance = this.AtDistance + 2f;
				_monster.Active();
				_monster.ShowAlert();
			}
		}

		//push this character to jump if this is possible
		public virtual void PushToJump(float _startSpeed)
		{
		}

		//how many astral can player earn with this character
		public virtual int CollectAstral(int _astralValue)
		{
			return _astralValue + goldAdd;
		}

		//player collect a star
		public void CollectStar()
		{
			if (StatisticsController.instance.starCount < 3)
			{
				StatisticsController.instance.starCount++;
			}
		}

		//auto running vertical and horizontal rules
		protected void UpdatingMotion()
		{
			//don't based on Controller class becuase we cant adjust Charactor Controller round on fly and collide mechanic may be used later

			//check if character is dead can avoid AccessViolationException when running with a incorrect components
			if(curHp > 0)
			{
				HandleLeftRightJump();
				//handle jumping
				if (isJumping)
				{
					HandleJumping();
				}
				else
				{
					HandleGravity();
				}

				//once done computing of curvePos coordinate and some animation logic, we need to know:
				Vector3 curvePos;
				//1, where player is based on current active curve
				CollisionFlags cf;
				HandleMovement(out curvePos, out cf);

				//handle curve gameobject is active cfg by cfg
				if (HandleFallCliff(ref curvePos))
					return;

				//2, which footsteps prehab is going to use
				HandleFootStepsFX(ref curvePos);
				//3, handle collider
				HandleCollision(cf, ref curvePos);
			}
		}

		//go back
		protected virtual void BackToRunning()
		{
			curState_Action = PlayerState_Action.Running;
		}
		
		//jump function
		protected virtual void JumpToLeft()
		{
			//cache last road before jump into left or right rode
			if (curRoadIndex == 0)
			{
				preRoadIndex = curRoadIndex;
				curRoadIndex --;
			}
			else if (curRoadIndex == 1)
			{
				preRoadIndex = curRoadIndex;
				curRoadIndex --;
			}
			cachedFootSteps.ShowLeftJumpParticle();

			backToRunningTimer = 0.2f;
		}

		protected virtual void JumpToRight()
		{
			//cache last road before jump into left or right rode
			if (curRoadIndex == 0)
			{
				preRoadIndex = curRoadIndex;
				curRoadIndex ++;
			}
			else if (curRoadIndex == -1)
			{
				preRoadIndex = curRoadIndex;
				curRoadIndex ++;
			}
			cachedFootSteps.ShowRightJumpParticle();

			backToRunningTimer = 0.2f;
		}

		//when hit the ground
		protected virtual void OnLand()
		{
			if(isJumpingPaused)
			{
				isJumpingPaused = false;
				InvokeController.RemoveCall("jumppause" + GetHashCode(), false);
			}
			isJumping = false;
			// A small downward motion is kept after landing so the CharacterController keeps
			// touching the ground and isGrounded stays true.
			characterMotion.y = -1f;//don't delete, this delta jump-offset promise player can walking as normal

			cachedFootSteps.ShowRunParticle();
            if (onLand != null)
                onLand(verticalSpeed);
		}
		
		protected void HandleLeftRightJump()
		{
			// The lane position slides toward the target at leftRightJumpSpeed lanes per second.
			// For example, at 5 it takes 0.2 s to move one lane, which matches the 0.2 s
			// back-to-running timer. preRoadIndex only catches up once the slide has finished,
			// which HandleCollision uses to find the direction of travel.
			leftRightJumpValue = Mathf.MoveTowards(leftRightJumpValue, curRoadIndex, leftRightJumpSpeed * Time.deltaTime);
			if(leftRightJumpValue == curRoadIndex)
			{
				preRoadIndex = curRoadIndex;
			}
		}

		//unique effect if player set isJumpingPaused and end this frame with isJUmping
		protected virtual void OnJumpAtHeap()
		{

		}

		//control of jump by sending value to this method
		protected void SetVerticalJump(float _startVerticalSpeed, float _topHeight = int.MaxValue)
		{
			verticalSpeed = _startVerticalSpeed;
			topHeight = _topHeight;
			isJumping = true;
			hasJumpAtHeapTriggered = false;

			cachedFootSteps.HideRunParticle();
			if (verticalSpeed > 0)
			{
				cachedFootSteps.ShowJumpParticle();
			}
		}

		//computing of current jump frame
		protected void HandleJumping()
		{
			if (isJumpingPaused)
				return;

			verticalSpeed += gravity * Time.deltaTime;
			characterMotion.y = verticalSpeed * Time.deltaTime;
			if (!hasJumpAtHeapTriggered && !cachedCharacterController.isGrounded)
			{
				//if player perform not only from up to down but down to up, in this case 
				if (verticalSpeed <= 0)
				{
					//activate once at jump top
					if (verticalSpeed > -40f)
					{
						//do things when player stop at the top of jump
						OnJumpAtHeap();
						verticalSpeed = 0;
					}
					hasJumpAtHeapTriggered = true;

					TriggerEvent_OnPlayerReachHeap(false);
				}
				else if (cachedTransform.position.y > topHeight)
				{
					characterMotion.y = 0;
					verticalSpeed = 0;
					Vector3 tempVector = cachedTransform.position;
					tempVector.y = topHeight;
					cachedTransform.position = tempVector;

					OnJumpAtHeap();
					TriggerEvent_OnPlayerReachHeap(true);

					//if hit maximum height, player can fast fall
					InputController.instance.CacheInput(TouchInputType.Up, float.PositiveInfinity);
				}
			}
		}
		
		protected void HandleGravity()
		{
			if (!cachedCharacterController.isGrounded)
			{
				// OnPlayerOutofGround runs once, on the first airborne frame, because it switches
				// the state to Air.
				if (curState_Grounding == PlayerState_Grounding.Ground)
					OnPlayerOutofGround();
				verticalSpeed += gravity * Time.deltaTime;
				characterMotion.y = verticalSpeed * Time.deltaTime;
			}
		}

		protected virtual void HandleMovement(out Vector3 curvePos, out CollisionFlags cf)
		{
			//increase final falut distance
			if(canMove)
				distanceHasRan += speed * Time.deltaTime;

			//use active curve to compute and cache current worldposi
			Vector3 navigationPos;
			GroundController.instance.GetCurvePosition(distanceHasRan, out curvePos, out navigationPos);
			//send current curve pos to camera to jitter it
			CameraController.instance.curveHeightOfThisFrame = curvePos.y;

			//use navigationPos to change from Vector3.forward to 
			navigationPos.y = 0;
			cachedTransform.rotation = Quaternion.LookRotation(navigationPos);

			//leftRight offset value
			curvePos += cachedTransform.right * (6f * leftRightJumpValue);

			if (!snapCurveMovement)
			{
				//avoid cc conflict with a new move
				Vector3 movePos = curvePos - cachedTransform.position;
				// The horizontal move reaches the curve point exactly, while the vertical move
				// comes from jump and gravity rather than from the curve height.
				movePos.y = characterMotion.y;
				cf = cachedCharacterController.Move(movePos);
			}
			else
			{
				cachedTransform.position = curvePos;
				cf = CollisionFlags.None;
			}
		}
		
		protected virtual void HandleFootStepsFX(ref Vector3 curvePos)
		{
			float jumpingHeight = cachedTransform.position.y - curvePos.y;
			int index = GroundController.instance.GetFootStepsId(curRoadIndex, jumpingHeight);
			if (index != curFootStepsId)
			{
				curFootStepsId = index;
				cachedFootSteps.curUsingCollectionID = curFootStepsId;
			}
		}

		//unique collision effect of this character
		protected virtual void HandleCollision(CollisionFlags cf, ref Vector3 curvePos)
		{
			//when player are not colliding with anything
			if (cf == CollisionFlags.None)
			{
				return;
			}
			else
			{
				//jump heirizonally
				if ((cf & CollisionFlags.Sides) == CollisionFlags.Sides)
				{
					Vector3 curOffset = curvePos - cachedTransform.position;
					curOffset.y = 0;
					Vector3 curOffsetOnRight = Vector3.Project(curOffset, cachedTransform.right);
					Vector3 curOffsetOnForward = Vector3.Project(curOffset, cachedTransform.forward);

					float xDist = curOffsetOnRight.magnitude;
					if (!isInvincibleFromWall && xDist >= leftRightJumpBlockLimit)
					{
						// If the side push is large enough, the player is bounced back away from
						// the direction they were moving in, with a camera shake.
						if (curRoadIndex > preRoadIndex)
						{
							CameraController.instance.Shake(ref CameraController.PlayerHitEnemy);
							JumpToLeft();
						}
						else
						{
							CameraController.instance.Shake(ref CameraController.PlayerHitEnemy);
							JumpToRight();
						}
					}
					else
					{
						// A small side hit only pulls the lane position back by the overlap
						// instead of changing lanes.
						if (curRoadIndex > preRoadIndex)
						{
							leftRightJumpValue -= xDist / 6f;
						}
						else
						{
							leftRightJumpValue += xDist / 6f;
						}
					}

					float zDist = curOffsetOnForward.magnitude;
					if (!isInvincibleFromWall && zDist >= forwardBlockLimit)
					{
						// A front hit deeper than forwardBlockLimit always injures. A smaller one
						// only pushes the run distance back by the overlap.
						GetInjuredAnyway();
					}
					else
					{
						distanceHasRan -= zDist;
					}
				}

				// A landing counts only while jumping and no longer rising, so touching a floor on
				// the way up does not end the jump.
				if ((cf & CollisionFlags.Below) == CollisionFlags.Below && isJumping && verticalSpeed <= 0)
				{
					OnLand();
				}
				if ((cf & CollisionFlags.Above) == CollisionFlags.Above)
				{
					verticalSpeed = 0;
				}
			}
		}

		//unique effect of droping player to death when y is not correct
		//player fall down to death
		protected virtual bool HandleFallCliff(ref Vector3 curvePos)
		{
			// The player dies from a fall once they are more than 10 units below the track
			// surface. The method then returns true so the rest of UpdatingMotion is skipped.
			if (curvePos.y > cachedTransform.position.y + 10)
			{
				deathReason = DeathReason.Fall;
				curHp = 0;
				MessageExchanger.SendToUI("redraw_head=0_curhp:0");
				MessageExchanger.SendToUI("redraw_resurrectpanel=curcrystal:" + PELVITIXContainer.instance.crystal + ";resurrectprice:" + PELVITIXContainer.instance.curResurrectPrice);
				CameraController.instance.smoothFollowTarget = null;
				cachedCollider.enabled = false;
				cachedTransform.DOMoveY(curvePos.y - 100, 2f);
				return true;
			}
			return false;
		}

		//pause Jump for a second
		public void PauseJump(float _duration)
		{
			isJumpingPaused = true;
			// The speed from before the pause is captured so it can be restored when the timed
			// pause ends. Movement is frozen while the pause lasts.
			float currentVerticalSpeed = verticalSpeed;
			verticalSpeed = 0;
			characterMotion.y = 0;

			// The call key includes this object's hash code, so each character's pause can be
			// cancelled on its own.
			InvokeController.Call("jumppause" + GetHashCode(), _duration, delegate
			{
				isJumpingPaused = false;
				verticalSpeed = currentVerticalSpeed;
			}, false);
		}

		//pause jump forever
		public void PauseJump()
		{
			isJumpingPaused = true;
			verticalSpeed = 0;
			characterMotion.y = 0;
		}

		//stop pause jump
		protected virtual void ResumeJump(bool _contiune)
		{
			isJumpingPaused = false;
			if (_contiune)
			{
				InvokeController.RemoveCall("jumppause" + GetHashCode(), true);
			}
			else
			{
				InvokeController.RemoveCall("jumppause" + GetHashCode(), false);
			}
		}

		protected virtual void OnPlayerOutofGround()
		{
			curState_Grounding = PlayerState_Grounding.Air;
			curState_Action = PlayerState_Action.Jumping;
			backToRunningTimer = 0.1f;
		}

		//change player's position in a group, could be useful for position control
		public void ChangeAtDistance(float _newDistance, float _newHeight = 10)
		{
			distanceHasRan = _newDistance;

			Vector3 curvePos, navigationPos;
			// Only the registered player uses the active-curve lookup. Any other instance asks the
			// ground cube at that distance instead.
			if (instance == this)
			{
				GroundController.instance.GetCurvePosition(distanceHasRan, out curvePos, out navigationPos);
			}
			else
			{
				var targetGroundCube = GroundController.instance.GetCurrentGroundCube(distanceHasRan);
				targetGroundCube.GetPositionForNonePlayer(distanceHasRan, out curvePos, out navigationPos);
			}
			//use navigationPos to change from Vector3.forward to 
			navigationPos.y = 0;
			cachedTransform.rotation = Quaternion.LookRotation(navigationPos);

			//leftRight offset value
			curvePos += cachedTransform.right * (6f * leftRightJumpValue);

			curvePos.y += _newHeight;
			// The position is set directly rather than through a CharacterController move, so
			// nothing blocks it and no collision flags are raised.
			cachedTransform.position = curvePos;//avoid cc conflict with a new move
		}

		protected virtual void GetAnimatorHashCode()
		{
			animatorHash_OnClick = Animator.StringToHash("OnClick");
			animatorHash_OnUp = Animator.StringToHash("OnUp");
			animatorHash_OnDown = Animator.StringToHash("OnDown");
			animatorHash_OnLeft = Animator.StringToHash("OnLeft");
			animatorHash_OnRight = Animator.StringToHash("OnRight");
			animatorHash_IsGrounding = Animator.StringToHash("IsOnGround");
			animatorHash_OnLand = Animator.StringToHash("OnLand");
			animatorHash_ShouldContinueAttack = Animator.StringToHash("ContinueAttack");
			animatorHash_ShouldAttackBack = Animator.StringToHash("AttackBack");
			animatorHash_isRolling = Animator.StringToHash("IsRolling");
		}

		protected virtual void AttackReachTop()
		{
		}

		//unique index here cuz animator for chactacter are different
		protected virtual void OnAnimationRunFoot(int _index)
		{
			//only show particle when running on the ground
			if (speed > 0 && curState_Action == PlayerState_Action.Running)
			{
				if (_index == 0)
				{
					cachedFootSteps.ShowRunningLeftFootParticle();
				}
				else
				{
					cachedFootSteps.ShowRunningRightFootParticle();
				}
			}
		}

		public event System.Action<float> event_OnFastFallLanding;
		public void TriggerEvent_OnFastFallLanding(float _value)
		{
			if (event_OnFastFallLanding != null)
				event_OnFastFallLanding(_value);
		}

		public void TriggerEvent_OnPlayerReachHeap(bool _hitWall)
		{
			if (event_OnPlayerReachHeap != null)
				event_OnPlayerReachHeap(_hitWall);
		}

		//how player died
		public enum DeathReason {Collision, Fall, FlappedAway, Injured}
	}
}

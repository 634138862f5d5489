/*
 * A boss that stays hidden below ground until Enemy.isBossReadyToFight is set, then chases at the
 * player's speed plus escapingSpeed. Its behaviour is a graph of BasicAINode states that InitAI
 * builds. Hiding leads to ChasingPlayer. From ChasingPlayer it goes to ChasedUp when close enough,
 * which summons the crash spell and then laughs. It goes to LaughAtPlayer when the player dies,
 * and returns to the chase when combat resumes. It goes to GiveUp when curHp reaches zero.
 * Entering the fight flips left/right input and sets wall invincibility, and Dead clears the boss
 * flags and grants exp.
 */
using UnityEngine;
using System;
using Incoming.AIExtension;
using Incoming.Script;
using DarkTonic.MasterAudio;

namespace PelreVio.Enemies
{
	/// <summary>
	/// Enemy_ 砂のドラゴン(Easy) .
	/// </summary>
	public sealed class Enemy_SandMonsterKingEasy : Boss
	{
		// Serialized properties
		[SerializeField] private ParticleSystem strikeParticle;

		// Hidden Serilized properties
		[SerializeField, HideInInspector] private int crashPlayerSpellID;
		/// <summary>
		/// Added to the player's speed in Go and ContinueChasing2. For example, player speed 10 and
		/// escapingSpeed 2 give a chase speed of 12.
		/// </summary>
		[SerializeField, HideInInspector] private float escapingSpeed;

		// Root AI
		private BasicAINode Hiding = new BasicAINode();
		private BasicAINode ChasingPlayer = new BasicAINode();
		private BasicAINode LaughAtPlayer = new BasicAINode();
		private BasicAINode ChasedUp = new BasicAINode();
		private BasicAINode GiveUp = new BasicAINode();

		private void OnAnimationEvent_HitGround()
		{
			strikeParticle.Play();
		}

		protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
		{
			base.SetAttributes(_level, _info);
			// otherProerties[0] is the summoned spell ID and [1] a PELVITIXFormula evaluated at the
			// level; a non-integer [0] makes int.Parse throw.
			crashPlayerSpellID = int.Parse(_info.otherProerties[0]);
			Debug.Log(_info.otherProerties[1]);
			// The formula is evaluated once, at the level cast to float. For example, level 3
			// gives GetValue(3f).
			escapingSpeed = new PELVITIXFormula(_info.otherProerties[1]).GetValue((float)_level);
			Debug.Log(escapingSpeed);
		}

		public override void Regist()
		{
			PELVITIXContainer.instance.spellList[crashPlayerSpellID].Regist(1);
		}

		public override void UnRegist()
		{
			PELVITIXContainer.instance.spellList[crashPlayerSpellID].UnRegist();
		}

		public override void Active()
		{
			base.Active();
			cacheAnimator.SetBool("IsAlive", true);
			// Sinks the boss 20 units below its spawn point so it stays hidden; Go raises it by
			// the same 20.
			this.cachedTransform.position -= new Vector3(0f, 20f, 0f);
		}

		protected override void ResetAttribute()
		{
			base.ResetAttribute();
		}

		public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical)
		{
			// Damage has no floor, so curHp can go negative; CheckDistance2 tests curHp <= 0 for
			// that reason.
			curHp -= _damage;
			return false;
		}

		#region AI

		protected override void InitAI()
		{
			// The nodes are wired only on the first call. Later calls just point curAINode back at
			// Hiding and reuse the same graph.
			if(curAINode == null)
			{
				Hiding.targets = new BasicAINode[1];
				Hiding.conditions = new Predicate[1][];
				Hiding.conditions[0] = new Predicate[1];
				Hiding.actions = new Action[1];
				Hiding.targets[0] = ChasingPlayer;
				Hiding.conditions[0][0] = new Predicate(CheckGoFight);
				Hiding.actions[0] = new Action(Go);
				// Three exits: ChasedUp with CrashPlayer, LaughAtPlayer with Laught when the
				// player dies, and GiveUp with Dead when curHp <= 0.
				ChasingPlayer.targets = new BasicAINode[3];
				ChasingPlayer.conditions = new Predicate[3][];
				ChasingPlayer.conditions[0] = new Predicate[1];
				ChasingPlayer.conditions[1] = new Predicate[1];
				ChasingPlayer.conditions[2] = new Predicate[1];
				ChasingPlayer.actions = new Action[3];
				ChasingPlayer.targets[0] = ChasedUp;
				ChasingPlayer.targets[1] = LaughAtPlayer;
				ChasingPlayer.targets[2] = GiveUp;
				ChasingPlayer.conditions[0][0] = new Predicate(CheckDistance1);
				ChasingPlayer.conditions[1][0] = new Predicate(CheckState1);
				ChasingPlayer.conditions[2][0] = new Predicate(CheckDistance2);
				ChasingPlayer.actions[0] = new Action(CrashPlayer);
				ChasingPlayer.actions[1] = new Action(Laught);
				ChasingPlayer.actions[2] = new Action(Dead);
				LaughAtPlayer.targets = new BasicAINode[1];
				LaughAtPlayer.conditions = new Predicate[1][];
				LaughAtPlayer.conditions[0] = new Predicate[1];
				LaughAtPlayer.actions = new Action[1];
				LaughAtPlayer.targets[0] = ChasingPlayer;
				LaughAtPlayer.conditions[0][0] = new Predicate(CheckState2);
				LaughAtPlayer.actions[0] = new Action(ContinueChasing2);
				ChasedUp.targets = new BasicAINode[1];
				ChasedUp.conditions = new Predicate[1][];
				ChasedUp.conditions[0] = new Predicate[1];
				ChasedUp.actions = new Action[1];
				ChasedUp.targets[0] = LaughAtPlayer;
				// Always passes, so ChasedUp only schedules the delayed laugh on its way to
				// LaughAtPlayer.
				ChasedUp.conditions[0][0] = new Predicate(Always);
				ChasedUp.actions[0] = new Action(LaughAtPlayerDelayed);
				// No exits, so the boss stays in GiveUp until InitAI resets it to Hiding.
				GiveUp.targets = new BasicAINode[0];
				GiveUp.conditions = new Predicate[0][];
				GiveUp.actions = new Action[0];
			}
			curAINode = Hiding;
		}
		
		private bool CheckGoFight()
		{
			return Enemy.isBossReadyToFight ? true : false;
		}
		
		private void Go()
		{
			this.speed = Player.instance.speed + escapingSpeed;
			this.cachedTransform.position += new Vector3(0f, 20f, 0f);
			this.GoFight();

			MasterAudio.FireCustomEvent("OnBossIn", Vector3.zero);
			// Dead clears isInvincibleFromWall again.
			InputController.instance.shouldInverseLeftAndRight = true;
			Player.instance.isInvincibleFromWall = true;
			// Five seconds after the fight starts, the boss plays its summon animation and casts
			// crashPlayerSpellID once.
			InvokeController.Call("Crash Robot", 5f, delegate() {
				cacheAnimator.SetTrigger("OnSummon");
				this.CastSpell(crashPlayerSpellID, this.Level);
			});
		}
		
		private bool CheckDistance1()
		{
			// This predicate also moves the boss each time it is evaluated. It advances
			// standingDistance by speed times frame time and clamps it between 60 and 5 units
			// behind the player. For example, with the player at 100, a value of 30 becomes 40. It
			// then places the boss on the ground there and passes at distanceToPlayer >= -10.
			standingDistance += speed * Time.deltaTime;
			standingDistance = Mathf.Clamp(standingDistance, Player.instance.DistanceHasRan - 60f, Player.instance.DistanceHasRan - 5f);
			Vector3 position;
			GroundController.instance.GetCurrentGroundCube(standingDistance).GetPositionForNonePlayer(standingDistance, out position);
			this.cachedTransform.position = position;
			return distanceToPlayer >= -10 ? true : false;
		}
		
		private bool CheckState1()
		{
			return GameStateController.instance.currentGameState == GameState.PlayerDead ? true : false;
		}
		
		private bool CheckDistance2()
		{
			return curHp <= 0 ? true : false;
		}
		
		private void CrashPlayer()
		{
			cacheAnimator.SetTrigger("OnSummon");
			// With speed at 0, only the lower clamp in CheckDistance1 can move the boss forward.
			this.speed = 0;
			this.CastSpell(crashPlayerSpellID, this.Level);
		}
		
		private void Laught()
		{
			this.speed = 0;
			cacheAnimator.SetBool("IsPlayerAlive", false);
		}
		
		private void Dead()
		{
			this.speed = 0;
			// isBossDead stays true for two seconds, until the delayed exit clears it. Clearing
			// isBossReadyToFight stops CheckGoFight from passing again.
			Enemy.isBossDead = true;
			Enemy.isBossReadyToFight = false;
			Player.instance.isInvincibleFromWall = false;
			cacheAnimator.SetBool("IsAlive", false);

			MasterAudio.FireCustomEvent("OnBossOut", Vector3.zero);
			// The exp comes from the enemyList entry at this boss's id.
			Player.instance.GainExp(PELVITIXContainer.instance.enemyList[this.id].exp, this.GetCurrentCenterPosition());
			InvokeController.Call("ExitBoss", 2f, delegate() {
				Enemy.isBossDead = false;
				this.Deactive();
				TriggerKillEvent(this);
			});
		}
		
		private bool CheckState2()
		{
			return GameStateController.instance.currentGameState == GameState.BossCombating ? true : false;
		}
		
		private void ContinueChasing2()
		{
			// Restores the same chase speed as Go once the game state is BossCombating again.
			this.speed = Player.instance.speed + escapingSpeed;
			cacheAnimator.SetBool("IsPlayerAlive", true);
		}
		
		private bool Always()
		{
			return true;
		}
		
		private void LaughAtPlayerDelayed()
		{
			// Adding GetHashCode makes the key for the one-second call unique to this instance.
			InvokeController.Call("Laugh" + this.GetHashCode(), 1f, delegate() {
				cacheAnimator.SetBool("IsPlayerAlive", false);
			});
		}

		#endregion
		
		public override void CameoutSetting()
		{
			base.CameoutSetting();
			CameraController.instance.CurrentStatesIndex = CameraController.CameraStatesIndex.LookBackFaraway;
		}
	}
}

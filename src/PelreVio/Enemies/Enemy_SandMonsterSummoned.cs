/*
 * A summoned enemy that runs along world Z in the lane set through SetByMaster. From Chasing it
 * has three outcomes. Once 10 or more ahead it is deactivated without reward. If the player kills
 * it, it is kicked toward the current boss and casts its spell there with the last damage
 * received, granting exp. If it reaches the player's distance in the same lane, it explodes,
 * casting the spell and showing text. Active clears the per-run state before InitAI starts it in
 * Summoned.
 */
using UnityEngine;
using Incoming.Script;
using Incoming.AIExtension;

namespace PelreVio.Enemies
{
	public sealed class Enemy_SandMonsterSummoned : Enemy, IEnemySummoned
	{
		// Hidden Serilized properties
		[SerializeField, HideInInspector] private int hitSpellID;

		/// <summary>
		/// Set in Action2 and cleared in Active; CheckDistance3 dereferences it.
		/// </summary>
		private Boss tempbossAI;
		private int roadIndex;
		/// <summary>
		/// Holds the last damage received, which Action5 passes to the spell.
		/// </summary>
		private int enhancedValue;

		// Root AI
		private BasicAINode Summoned = new BasicAINode();
		private BasicAINode Chasing = new BasicAINode();
		private BasicAINode Pass = new BasicAINode();
		private BasicAINode Kicked = new BasicAINode();
		private BasicAINode Hit = new BasicAINode();
		
		public override void Kill()
		{
			// Deals damage equal to hp with the player as attacker, so enhancedValue becomes hp.
			GetInjured(hp, Player.instance);
		}
		
		public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
		{
			curHp -= _damage;
			// Overwritten, not summed, so only the latest hit's damage reaches Action5. Returns
			// true for any damage.
			this.enhancedValue = _damage;
			return true;
		}
		
		protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
		{
			base.SetAttributes(_level, _info);
			this.hitSpellID = int.Parse(_info.otherProerties[0]);
			// InvariantCulture makes "1.5" parse the same under any system locale. Malformed text
			// throws.
			this.speed = float.Parse(_info.otherProerties[1], System.Globalization.CultureInfo.InvariantCulture);
		}

		public override void Regist()
		{
			PELVITIXContainer.instance.spellList[hitSpellID].Regist(10);
		}

		public override void UnRegist()
		{
			PELVITIXContainer.instance.spellList[this.hitSpellID].UnRegist();
		}

		public override void Active()
		{
			base.Active();
			// Clears the previous run's damage and boss reference each time the object is
			// activated.
			this.enhancedValue = 0;
			this.tempbossAI = null;
			base.GetComponent<Animation>().Play("Run");
		}
		
		public void SetByMaster(params object[] _values)
		{
			// _values[0] must be a boxed int. Another type throws InvalidCastException, and an
			// empty array throws IndexOutOfRangeException.
			this.roadIndex = (int)_values[0];
		}
		
		#region AI
		
		protected override void InitAI()
		{
			if(curAINode == null)
			{
				this.Summoned.targets = new Incoming.AIExtension.BasicAINode[1];
				this.Summoned.conditions = new Incoming.AIExtension.Predicate[1][];
				this.Summoned.conditions[0] = new Incoming.AIExtension.Predicate[1];
				this.Summoned.actions = new System.Action[1];
				this.Summoned.targets[0] = this.Chasing;
				this.Summoned.conditions[0][0] = new Incoming.AIExtension.Predicate(this.Always);
				this.Summoned.actions[0] = new System.Action(this.Action1);
				this.Chasing.targets = new Incoming.AIExtension.BasicAINode[3];
				this.Chasing.conditions = new Incoming.AIExtension.Predicate[3][];
				this.Chasing.conditions[0] = new Incoming.AIExtension.Predicate[1];
				this.Chasing.conditions[1] = new Incoming.AIExtension.Predicate[1];
				// The edge to Hit carries two predicates, CheckDistance and CheckRoadIndex.
				this.Chasing.conditions[2] = new Incoming.AIExtension.Predicate[2];
				this.Chasing.actions = new System.Action[3];
				this.Chasing.targets[0] = this.Pass;
				this.Chasing.targets[1] = this.Kicked;
				this.Chasing.targets[2] = this.Hit;
				this.Chasing.conditions[0][0] = new Incoming.AIExtension.Predicate(this.CheckDistance2);
				this.Chasing.conditions[1][0] = new Incoming.AIExtension.Predicate(this.CheckHp);
				this.Chasing.conditions[2][0] = new Incoming.AIExtension.Predicate(this.CheckDistance);
				this.Chasing.conditions[2][1] = new Incoming.AIExtension.Predicate(this.CheckRoadIndex);
				this.Chasing.actions[0] = new System.Action(this.Action3);
				this.Chasing.actions[1] = new System.Action(this.Action2);
				this.Chasing.actions[2] = new System.Action(this.Action4);
				this.Pass.targets = new Incoming.AIExtension.BasicAINode[0];
				this.Pass.conditions = new Incoming.AIExtension.Predicate[0][];
				this.Pass.actions = new System.Action[0];
				this.Kicked.targets = new Incoming.AIExtension.BasicAINode[1];
				this.Kicked.conditions = new Incoming.AIExtension.Predicate[1][];
				this.Kicked.conditions[0] = new Incoming.AIExtension.Predicate[1];
				this.Kicked.actions = new System.Action[1];
				this.Kicked.targets[0] = this.Hit;
				this.Kicked.conditions[0][0] = new Incoming.AIExtension.Predicate(this.CheckDistance3);
				this.Kicked.actions[0] = new System.Action(this.Action5);
				this.Hit.targets = new Incoming.AIExtension.BasicAINode[0];
				this.Hit.conditions = new Incoming.AIExtension.Predicate[0][];
				this.Hit.actions = new System.Action[0];
			}
			curAINode = Summoned;
		}
		
		private bool Always()
		{
			return true;
		}
		
		private void Action1()
		{
		}
		
		private bool CheckDistance2()
		{
			// Each evaluation moves the transform and standingDistance by the same step. For
			// example, speed 8 over 0.02 s moves 0.16. The predicate passes at distanceToPlayer >=
			// 10.
			float offest = speed * Time.deltaTime;
			cachedTransform.Translate(new Vector3(0, 0, speed * Time.deltaTime), Space.World);
			standingDistance += offest;
			return distanceToPlayer >= 10 ? true : false;
		}
		
		private bool CheckHp()
		{
			return curHp <= 0 ? true : false;
		}
		
		private bool CheckDistance()
		{
			return distanceToPlayer >= 0 ? true : false;
		}
		
		private bool CheckRoadIndex()
		{
			return roadIndex == Player.instance.curRoadIndex ? true : false;
		}
		
		private void Action3()
		{
			Deactive();
		}
		
		private void Action2()
		{
			// Doubles the speed read from otherProerties[1], for example 6 to 12, which
			// CheckDistance3 then uses to fly at the boss.
			speed *= 2f;
			// The as cast yields null when curBoss is not a Boss.
			this.tempbossAI = EnemyContainer.instance.curBoss as Boss;
			base.GetComponent<Animation>().Play("Injured");
		}
		
		private void Action4()
		{
			this.CastSpell(hitSpellID, Level);
			MessageExchanger.SendToUI("show_text=value:Explosion;color:white", GetCurrentCenterPosition());
			Deactive();
			TriggerKillEvent(this);
		}
		
		private void Action5()
		{
			// The extra argument is the damage of the killing hit.
			this.CastSpell(hitSpellID, Level, enhancedValue);
			Player.instance.GainExp(PELVITIXContainer.instance.enemyList[this.id].exp, this.GetCurrentCenterPosition());
			Deactive();
			TriggerKillEvent(this);
		}
		
		private bool CheckDistance3()
		{
			// An inactive boss counts as reached at once, so Kicked still finishes.
			if(tempbossAI.cachedObject.activeSelf)
			{
				this.cachedTransform.position = Vector3.MoveTowards(cachedTransform.position, tempbossAI.GetCurrentCenterPosition(), speed * Time.deltaTime);
				// MoveTowards lands exactly on the target once it is within one step, so Unity's
				// approximate Vector3 == turns true on arrival.
				return (this.cachedTransform.position == tempbossAI.GetCurrentCenterPosition()) ? true : false;
			}
			else
			{
				return true;
			}
		}

		#endregion
	}
}

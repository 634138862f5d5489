/*
 * An enemy that can't be hurt and casts its configured spell when something enters its trigger,
 * unless the player is invincible. It deactivates itself once distanceToPlayer drops below -5.
 */
using UnityEngine;
using Incoming.AIExtension;

namespace PelreVio.Enemies
{
	public sealed class Enemy_DirtyWater : Enemy
	{
		// Hidden Serilized properties
		[SerializeField, HideInInspector] private int spellID;
	
		protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
		{
			base.SetAttributes(_level, _info);
			// otherProerties[0] must parse as an integer, or int.Parse throws. It picks the
			// spellList entry that Regist, UnRegist and OnTriggerEnter all use.
			this.spellID = int.Parse(_info.otherProerties[0]);
		}

		public override void Regist()
		{
			PELVITIXContainer.instance.spellList[spellID].Regist(10);
		}

		public override void UnRegist()
		{
			PELVITIXContainer.instance.spellList[spellID].UnRegist();
		}

		protected override void InitAI()
		{
		}
		
		private void OnTriggerEnter(Collider _collider)
		{
			if(!Player.instance.isInvincible)
			{
				CastSpell(spellID, Level);
			}
		}
		
		/// <summary>
		/// Empty on purpose: the base Update is never called.
		/// </summary>
		protected override void Update()
		{
			
		}
		
		private void FixedUpdate()
		{
			if(distanceToPlayer < -5)
			{
				Deactive();
			}
		}
		
		#region Hit Functions

		/// <summary>
		/// Both overloads return false and leave curHp unchanged.
		/// </summary>
		public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical)
		{
			return false;
		}
		
		public override bool GetInjured(int _damage, int _safeHealth, GameCharacter _attacker)
		{
			return false;
		}

		#endregion
	}
}

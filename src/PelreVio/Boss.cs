/*
 * Drives a boss enemy: GoFight resets its attributes and sends the name, icon and health to the UI
 * head display, and GetInjured subtracts damage and refreshes that display. A combat table loaded
 * by LoadSkillTable is played by a coroutine that waits each node's delay, then casts that node's
 * spell. LoadSkillTable must run first, because DoAsSkillTableSaid does nothing while no table is
 * loaded. Only one playback runs at a time.
 */
using UnityEngine;
using System.Collections;
using Incoming.AIExtension;
using System.Text;
using Incoming.SDK;
using Incoming.UIExtension;

namespace PelreVio
{
	public class Boss:Enemy,BuffableGameCharacter
	{
		[SerializeField]
		protected Animator cacheAnimator;
		[SerializeField]
		[HideInInspector]
		protected string pathOfTable;

		protected BossCombatTable loadedSkillTable;
		protected Coroutine doingSkillTable;
		protected Vector2 safeRange = new Vector2(-100, 100);

		[SerializeField]
		protected bool autoMirrorSkilltable = true;
		/// <summary>
		/// Multiplies each node's road index during playback: 1 keeps the table's roads as written,
		/// and -1 mirrors them, so road 2 becomes -2.
		/// </summary>
		protected int mirroValue = 1;

		protected override void OnDisable()
		{
			base.OnDisable();
			// This also halts any skill table playback started by DoAsSkillTableSaid.
			StopAllCoroutines();
		}

		public virtual void AddBuff(Buff _buff)
		{

		}
		public virtual void AddBuff(int _buffID, int _buffValue)
		{

		}
		public virtual void RemoveBuff(int _buffID)
		{

		}
		public virtual void GoFight()//进场
		{
			PELVITIXNode_Enemy info = PELVITIXContainer.instance.enemyList[id];
			ResetAttribute();

			StringBuilder sb = new StringBuilder();
			sb.Append("redraw_head=1_");
			sb.Append("name:"); sb.Append(info.name);
			sb.Append(";face:"); sb.Append(info.icon);
			sb.Append(";health:"); sb.Append(hp.ToString());
			sb.Append(";curhealth:"); sb.Append(curHp.ToString());
			// The message is redraw_head=1_ followed by key:value pairs separated by semicolons,
			// for example name:X;face:Y;health:100;curhealth:100.
			MessageExchanger.SendToUI(sb.ToString());
			
		}
		public virtual void OnPlayerResurrect()
		{
		}
		public override void Regist()
		{

		}
		public override void UnRegist()
		{
			
		}
		protected override void InitAI()
		{

		}
		public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
		{
			curHp -= _damage;
			MessageExchanger.SendToUI("redraw_head=1_curhealth:"+curHp.ToString());
			// At zero or below, the boss is flagged dead and no longer ready, stops moving, and
			// true tells the caller it died.
			if (curHp <= 0)
			{
				isBossDead = true;
				isBossReadyToFight = false;
				speed = 0;
				return true;
			}
			return false;
		}
		protected void LoadSkillTable(string _path)
		{
			// Any running playback is stopped first, since it iterates the table being replaced.
			StopDoingSkillTable();

			TextAsset txt = Resources.Load<TextAsset>(_path);
			loadedSkillTable = BossCombatTable.InitFromTextAssets(txt);
			Resources.UnloadAsset(txt);
		}
		protected void DoAsSkillTableSaid(int _subTableIndex)
		{
			if (loadedSkillTable != null)
			{
				// Restarting replaces the current playback rather than queuing after it.
				StopDoingSkillTable();
				doingSkillTable = StartCoroutine(_DoAsSkillTableSaid(_subTableIndex));
			}
		}
		protected void StopDoingSkillTable()
		{
			if (doingSkillTable != null)
			{
				StopCoroutine(doingSkillTable);
				doingSkillTable = null;
			}
		}
		protected IEnumerator _DoAsSkillTableSaid(int _subTableIndex)
		{
			// _subTableIndex must be a valid sub-table of the loaded table, or the indexer throws.
			foreach (var node in loadedSkillTable[_subTableIndex])
			{
				yield return new WaitForSeconds(node.delay);
				DoThisSpell(node.spellID, node.roadIndex * mirroValue);
			}
			OnSpellTableDone(_subTableIndex);
			// Cleared so a later StopDoingSkillTable does not try to stop a finished coroutine.
			doingSkillTable = null;
		}
		protected virtual void DoThisSpell(int _spellID, int _roadIndex)
		{

		}
		protected virtual void OnSpellTableDone(int _doneSubTableIndex)
		{
			if (autoMirrorSkilltable)
			{
				// With int bounds the maximum is excluded, so the result is 0 or 1 with equal
				// chance.
				if (Random.Range(0, 2) == 1)
				{
					mirroValue = 1;
				}
				else
				{
					mirroValue = -1;
				}
			}
		}

		public virtual void CameoutSetting()
		{

		}
		public virtual void OnCameoutOriDieAnimationEvent(int _param)
		{

		}

		public virtual PELVITIXContainer.ResurrectMethod resurrectMethod {get{return PELVITIXContainer.ResurrectMethod.Original;}}
	}

}

/*
 * An enemy that casts one spell on a Player-tagged collider entering its trigger, taking the spell
 * id from the first extra property of its data row and registering or unregistering that spell
 * with the enemy. Its AI is a single node with no targets, conditions or actions. Active sets the
 * animator's Left flag from isLeft.
 */
using UnityEngine;
using Incoming.AIExtension;

namespace PelreVio.Enemies
{
	public sealed class Enemy_CastleCleaner:Enemy
	{
		[SerializeField]
		bool isLeft;

		[SerializeField]
		[HideInInspector]
		private int spellID;

		BasicAINode Rotating = new BasicAINode();

		protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
		{
			base.SetAttributes(_level, _info);
			// int.Parse throws a FormatException if that property is not an integer.
			spellID = int.Parse(_info.otherProerties[0]);
		}

		public override void Regist()
		{
			PELVITIXContainer.instance.spellList[spellID].Regist(10);
		}
		public override void UnRegist()
		{
			PELVITIXContainer.instance.spellList[spellID].UnRegist(false);
		}
		public override void Active()
		{
			base.Active();
			GetComponent<Animator>().SetBool("Left", isLeft);
		}

		void OnTriggerEnter(Collider _c)
		{
			if (_c.CompareTag("Player"))
			{
				CastSpell(spellID, _c.GetComponent<GameCharacter>(), level, null);
			}
		}

		protected override void InitAI()
		{
			if (curAINode == null)
			{
				Rotating.targets = new BasicAINode[0];
				Rotating.conditions = new Predicate[0][];
				Rotating.actions = new System.Action[0];
			}
			curAINode = Rotating;
		}
	}
}

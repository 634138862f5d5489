/*
 * Summoned bomb that moves 50 units along the track over one second and explodes at the end, or
 * earlier when anything enters its trigger. Exploding casts its spell without a target and
 * deactivates the bomb. It has no AI node, and SetByMaster sets its starting standingDistance from
 * a boxed float.
 */
using PelreVio;
using DG.Tweening;
using UnityEngine;

namespace PelreVio.Enemies {
public class Enemy_TukeBumbPlayer : Enemy, IEnemySummoned{
		[HideInInspector, SerializeField]
		protected int spellID;

		protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info) {
			base.SetAttributes(_level, _info);
			spellID = int.Parse(_info.otherProerties[0]);
		}
		public override void Regist() {
			PELVITIXContainer.instance.spellList[spellID].Regist(10);
		}
		public override void UnRegist() {
			PELVITIXContainer.instance.spellList[spellID].UnRegist(false);
		}

		public override void Active() {
			base.Active();

			StepBack(50, 1.0f, Boom);
		}

        public void SetByMaster(params object[] _values) {
            standingDistance = (float)_values[0];
        }

		public void OnTriggerEnter(Collider _c) {
			Boom();
		}
		protected void Boom() {
			CastSpell(spellID, Level);
			Deactive();
		}
		protected override void InitAI() { curAINode = null; }
	}
}

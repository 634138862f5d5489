/*
 * Trap that casts its spell, with the ID from otherProerties[0], at its level on any GameCharacter
 * entering its trigger. Update is emptied so no AI runs, and FixedUpdate deactivates it once the
 * player is more than 5 units past it.
 */
using UnityEngine;

namespace PelreVio.Enemies {
    public class EnemyTriggerTrap : Enemy {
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

		protected override void InitAI() {
		}

        protected virtual void OnTriggerEnter(Collider _collider) {
            var gc = _collider.GetComponent<GameCharacter>();
            if(gc != null) {
                CastSpell(spellID, gc, level);
            } 
        }

		protected override void Update() {}

		protected void FixedUpdate() {
			if (distanceToPlayer < -5.0f) {
				Deactive();
			}
		}
	}
}

/*
 * Runs a summoned mud hazard with no behaviour of its own. Its AI and Update are empty, both
 * GetInjured overloads return false without changing anything, and SetByMaster ignores its values.
 * Any trigger entry casts its single spell, read from otherProerties[0], and FixedUpdate
 * deactivates it once distanceToPlayer falls below -5.
 */
using UnityEngine;

namespace PelreVio.Enemies
{
    public sealed class Enemy_DirtyWaterSummoned : Enemy, IEnemySummoned
    {
        [HideInInspector, SerializeField]
        private int spellID;

        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);
            spellID = int.Parse(_info.otherProerties[0]);
        }

        public override void Regist()
        {
            PELVITIXContainer.instance.spellList[spellID].Regist(20);
        }

        public override void UnRegist()
        {
            PELVITIXContainer.instance.spellList[spellID].UnRegist();
        }

        private void OnTriggerEnter(Collider _collider)
        {
            // The entering collider is not checked; only the player's invincibility flag gates the
            // cast.
            if (!Player.instance.isInvincible)
            {
                CastSpell(spellID, Level);
            }
        }

        protected override void InitAI()
        {
        }

        protected override void Update()
        {
        }

        public void SetByMaster(params object[] _values)
        {
            
        }

        private void FixedUpdate()
        {
            if (distanceToPlayer < -5)
            {
                Deactive();
            }
        }

        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            return false;
        }

        public override bool GetInjured(int _damage, int _safeHealth, GameCharacter _attacker)
        {
            return false;
        }
    }
}

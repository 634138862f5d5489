/*
 * A spell object that takes hits without damage. When canClick is set, a hit calls FightBack and
 * Enhance on an attached SpellExtraCodeBase if one exists, and GetInjured returns false on every
 * path.
 */
namespace PelreVio
{
    using UnityEngine;
    public class SpellCickable : GameCharacter
    {
        #region 序列化字段
        public bool canClick = true;
        #endregion

        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            if (!canClick) { return false; }
            else
            {
                SpellNodeDetail.SpellExtraCodeBase _extraCode = GetComponent<SpellNodeDetail.SpellExtraCodeBase>();
                if (_extraCode != null)
                {
                    _extraCode.FightBack();
                    int _finalDamage = _damage;
                    _extraCode.Enhance(_finalDamage);
                }
                return false;
            }
        }
    }
}

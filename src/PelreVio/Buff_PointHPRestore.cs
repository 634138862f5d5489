/*
 * Raises or lowers a character's HP regeneration per second by a fixed amount per stack while the
 * buff is active, and restores the cached rate on removal. Unlike the Player-only buffs, this one
 * accepts any GameCharacter as holder.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 增加HP恢复速度
    /// </summary>
    public sealed class Buff_PointHPRestore : Buff
    {
        GameCharacter _holder;
        int _value, _oriValue;
        public Buff_PointHPRestore() : base() { }
        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = value; }
        }
        public override BuffType buffType
        {
            get { return BuffType.RestoreHP; }
        }
        public override object buffValue
        {
            set { _value = (int)value; }
        }
        public override void Effect()
        {
            _oriValue = _holder.hpRestore;
            // Adds the per-stack amount times the count, recomputed from the base value each time,
            // so 2 per stack at three stacks adds 6.
            _holder.hpRestore += curCount * _value;
        }
        public override void UnEffect()
        {
            _holder.hpRestore = _oriValue;
        }
        public override void Update() { }
        public override string GetDescribe()
        {
            // Shows the per-stack amount, not the stacked total.
            return GetDescribe(_value);
        }
        public static string GetDescribe(int _value)
        {
            StringBuilder _strb = new StringBuilder();
            if (_value >= 0)
            {
                _strb.Append("HP recovery rate + ");
                _strb.Append(hexColorStringFront_Green);
                _strb.Append(_value);
                _strb.Append(" / s");
                _strb.Append(hexColorStringRear);
            }
            else
            {
                _strb.Append("HP recovery rate - ");
                _strb.Append(hexColorStringFront_Red);
                // A negative amount prints as "- " followed by its magnitude in red.
                _strb.Append(Mathf.Abs(_value));
                _strb.Append(" / s");
                _strb.Append(hexColorStringRear);
            }
            return _strb.ToString();
        }
    }
}

/*
 * Scales the player's magical defence by (1 + value) while the buff is active, and restores the
 * cached value on removal. The value is rescaled by stack count the same way as in the other
 * stacking buffs. The description shows the resulting multiplier as a percentage.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 增加魔防
    /// </summary>
    public sealed class Buff_PercentMagicalDefence : Buff
    {
        Player _holder;
        float _value, _oriValue;

        public Buff_PercentMagicalDefence() : base() { }

        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = (Player)value; }
        }

        public override BuffType buffType
        {
            get { return BuffType.MagDefence; }
        }

        public override object buffValue
        {
            set { _value = (float)value; }
        }

        public override void Effect()
        {
            _oriValue = _holder.magDefence;//Cache default defence value
            // Grows a total sized for curCount - 1 stacks to one sized for curCount: 0.1 becomes
            // 0.2 at two stacks and 0.3 at three.
            if (curCount > 1) _value = _value / (curCount - 1) * curCount;
            // A value of 0.2 turns a defence of 0.5 into 0.6; a value of -1 would set it to zero.
            _holder.magDefence *= 1 + _value;//Increase
        }

        public override void UnEffect()
        {
            _holder.magDefence = _oriValue;//Restore to original value
        }

        public override void Update() { }

        public override string GetDescribe()
        {
            return GetDescribe(_value);
        }

        public static string GetDescribe(float _value)
        {
            // Shifts to the multiplier that is actually applied, e.g. 0.2 becomes 1.2 and shows as
            // 120.00 % in green. Any multiplier below 1 is shown in red.
            _value++;
            StringBuilder _strB = new StringBuilder();
            _strB.Append("Magical defence ");
            if (_value >= 1)
            {
                _strB.Append(" x ");
                _strB.Append(hexColorStringFront_Green);
            }
            else
            {
                _strB.Append(" x ");
                _strB.Append(hexColorStringFront_Red);
            }
            _strB.Append(Mathf.Abs(_value).ToString("p2"));
            _strB.Append(hexColorStringRear);
            return _strB.ToString();
        }
    }
}

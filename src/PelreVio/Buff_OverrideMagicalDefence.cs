/*
 * Replaces the player's magical defence with a fixed value from buffValue while the buff is
 * active, and restores the cached value on removal. Stacks do not change the value. The
 * description shows the value as a percentage with two decimals, green when non-negative and red
 * when negative. The sign itself is not printed.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 覆盖魔防
    /// </summary>
    public sealed class Buff_OverrideMagicalDefence : Buff
    {
        Player _holder;
        float _value, _oriValue;

        public Buff_OverrideMagicalDefence() : base() { }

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
            _holder.magDefence = _value;//Override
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
            StringBuilder _strB = new StringBuilder();
            _strB.Append("Magical defence ");
            if (_value >= 0)
            {
                _strB.Append(" = ");
                _strB.Append(hexColorStringFront_Green);
            }
            else
            {
                _strB.Append(" = ");
                _strB.Append(hexColorStringFront_Red);
            }
            // The "p2" format multiplies by 100, so 0.25 shows as 25.00 % and -0.1 as 10.00 % in
            // red. The exact spacing and symbol follow the current culture.
            _strB.Append(Mathf.Abs(_value).ToString("p2"));
            _strB.Append(hexColorStringRear);
            return _strB.ToString();
        }
    }
}

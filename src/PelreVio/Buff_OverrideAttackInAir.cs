/*
 * Forces the player's hover attack count to a fixed value while the buff is active. The previous
 * count is cached and restored on removal. Unlike the additive variant, stacks do not change the
 * value. The value is clamped at zero both when it is applied and in the description.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 覆盖连斩可使用时间
    /// </summary>
    public sealed class Buff_OverrideAttackInAir : Buff
    {
        Player _holder;
        int _oriValue, _value;

        public Buff_OverrideAttackInAir() : base() { }

        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = (Player)value; }
        }

        public override BuffType buffType
        {
            get { return BuffType.AttackInAir; }
        }

        public override object buffValue
        {
            set { _value = (int)value; }
        }

        public override void Effect()
        {
            _oriValue = _holder.attackInAirTime;//Cache original value
            _holder.attackInAirTime = _value;//Override
            // Clamps the value written on the line above, e.g. -2 becomes 0.
            _holder.attackInAirTime = Mathf.Max(0, _value);
        }

        public override void UnEffect()
        {
            _holder.attackInAirTime = _oriValue;//Restore to original value
        }

        public override void Update() { }

        public override string GetDescribe()
        {
            return GetDescribe(_value);
        }

        /// <summary>
        /// Takes the raw value, so this static form can describe an override before it is applied.
        /// </summary>
        public static string GetDescribe(int _value)
        {
            StringBuilder _strB = new StringBuilder();
            _strB.Append("Hover attack times is overrided to ");
            _strB.Append(hexColorStringFront_Green);
            _strB.Append(Mathf.Max(0, _value));
            _strB.Append(hexColorStringRear);
            return _strB.ToString();
        }
    }
}

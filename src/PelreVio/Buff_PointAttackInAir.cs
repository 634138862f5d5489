/*
 * Adds to the player's hover attack count while the buff is active, with the bonus scaled by
 * stacks. The result is clamped at zero, and the cached count is restored on removal. The
 * description shows the bonus with an explicit plus or minus sign.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 增加连斩可使用时间
    /// </summary>
    public sealed class Buff_PointAttackInAir : Buff
    {
        Player _holder;
        int _oriValue, _value;

        public Buff_PointAttackInAir() : base() { }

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
            // Integer division runs before the multiplication. A bonus of 3 becomes 3 / 1 × 2 = 6
            // at two stacks and 6 / 2 × 3 = 9 at three. A value not divisible by curCount - 1
            // loses its remainder, e.g. 7 / 2 × 3 = 9.
            if (curCount > 1) _value = _value / (curCount - 1) * curCount;
            _holder.attackInAirTime += _value;//Increase
            // A negative bonus larger than the current count leaves 0, e.g. 2 + (-5) gives 0.
            _holder.attackInAirTime = Mathf.Max(0, _holder.attackInAirTime);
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

        public static string GetDescribe(int _value)
        {
            StringBuilder _strB = new StringBuilder();
            _strB.Append("Hover attack times");
            if (_value >= 0)
            {
                _strB.Append(" + ");
                _strB.Append(hexColorStringFront_Green);
            }
            else
            {
                _strB.Append(" - ");
                _strB.Append(hexColorStringFront_Red);
            }
            // The sign comes from the + or - appended above, so only the magnitude is printed.
            _strB.Append(Mathf.Abs(_value));
            _strB.Append(hexColorStringRear);
            return _strB.ToString();
        }
    }
}

/*
 * Turns the player's dive (fast fall) ability on or off while the buff is active. Effect caches
 * canFastFall and writes the boolean from buffValue. UnEffect writes the cached value back, so the
 * player returns to the state they had before, not to a fixed default. The description is green
 * when the dive is enabled and red when it is disabled.
 */
using System.Text;

namespace PelreVio
{
    /// <summary>
    /// 是否可以俯冲击打
    /// </summary>
    public sealed class Buff_FastFallToggle : Buff
    {
        Player _holder;
        /// <summary>
        /// _oriValue holds canFastFall as it was when Effect ran; _value is the state to force.
        /// </summary>
        bool _oriValue, _value;

        public Buff_FastFallToggle() : base() { }

        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = (Player)value; }
        }

        public override BuffType buffType
        {
            get { return BuffType.FastFallToggle; }
        }

        public override object buffValue
        {
            // Requires a boxed bool.
            set { _value = (bool)value; }
        }

        public override void Effect()
        {
            _oriValue = _holder.canFastFall;
            _holder.canFastFall = _value;
        }

        public override void UnEffect()
        {
            _holder.canFastFall = _oriValue;
        }

        public override void Update() { }

        public override string GetDescribe()
        {
            return GetDescribe(_value);
        }

        public static string GetDescribe(bool _value)
        {
            StringBuilder _strB = new StringBuilder(32);
            if (_value)
            {
                _strB.Append(hexColorStringFront_Green);
                _strB.Append("Character is able to use the dive ability.");
            }
            else
            {
                _strB.Append(hexColorStringFront_Red);
                _strB.Append("Character is unable to use the dive ability.");
            }
            _strB.Append(hexColorStringRear);
            return _strB.ToString();
        }
    }
}

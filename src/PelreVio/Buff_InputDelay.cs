/*
 * Replaces the player's input delay with the value from buffValue, scaled by the stack count,
 * while the buff is active. The cached original is written back on removal. The description shows
 * the delay in seconds in red, clamped at zero.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 操作延后
    /// </summary>
    public sealed class Buff_InputDelay : Buff
    {
        Player _holder;
        float _value, _oriValue;

        public Buff_InputDelay() : base() { }

        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = (Player)value; }
        }

        public override BuffType buffType
        {
            get { return BuffType.InputDelay; }
        }

        public override object buffValue
        {
            set { _value = (float)value; }
        }

        public override void Effect()
        {
            _oriValue = _holder.inputDelay;//Cache original value
            // Rescales a total sized for curCount - 1 stacks to curCount stacks. A base of 0.5 s
            // becomes 0.5 / 1 × 2 = 1.0 at two stacks and 1.0 / 2 × 3 = 1.5 at three. At one stack
            // the value is used as given, which also avoids dividing by zero.
            if (curCount > 1) _value = _value / (curCount - 1) * curCount;
            _holder.inputDelay = _value;//Override
        }

        public override void UnEffect()
        {
            _holder.inputDelay = _oriValue;//Restore to original value
        }

        public override void Update() { }

        public override string GetDescribe()
        {
            // Shows the stacked _value once Effect has run.
            return GetDescribe(_value);
        }

        public static string GetDescribe(float _value)
        {
            StringBuilder _strB = new StringBuilder();
            _strB.Append("character's actions are delayed by ");
            _strB.Append(hexColorStringFront_Red);
            _strB.Append(Mathf.Max(0, _value));
            _strB.Append("s");
            _strB.Append(hexColorStringRear);
            return _strB.ToString();
        }
    }
}

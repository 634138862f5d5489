/*
 * Blocks one kind of touch input through the global InputController while the buff is active. The
 * input type comes from buffValue; Effect locks it and UnEffect unlocks the same type. The holder
 * is stored but never used, so the lock applies to input as a whole, not to one character.
 * GetDescribe builds a red label naming the blocked action.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// Locks one kind of player input.
    /// </summary>
    public sealed class Buff_LockInput : Buff
    {
        /// <summary>
        /// Kept as GameCharacter with no cast, so any character can hold this buff.
        /// </summary>
        GameCharacter _holder;
        TouchInputType _value;

        public Buff_LockInput() : base() { }

        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = value; }
        }

        public override BuffType buffType
        {
            get { return BuffType.LockInput; }
        }

        public override object buffValue
        {
            // The boxed value must be an int or an int-based enum. A boxed long or float throws
            // InvalidCastException on unboxing, before the enum conversion runs.
            set { _value = (TouchInputType)(int)value; }
        }

        public override void Effect()
        {
            InputController.instance.LockInput(_value);
        }

        public override void UnEffect()
        {
            InputController.instance.UnLockInput(_value);
        }

        public override void Update() { }

        public override string GetDescribe()
        {
            return GetDescribe(_value);
        }

        public static string GetDescribe(TouchInputType _value)
        {
            // 4 is only the initial capacity; the builder grows as needed.
            StringBuilder _strB = new StringBuilder(4);
            _strB.Append("无法施展 ");
            _strB.Append(hexColorStringFront_Red);
            // There is no default case, so an unlisted value yields only the prefix and the colour
            // tags, with no action name.
            switch (_value)
            {
                case TouchInputType.Down:
                    _strB.Append("翻滚和空中俯冲");
                    break;
                case TouchInputType.Left:
                    _strB.Append("左移");
                    break;
                case TouchInputType.Right:
                    _strB.Append("右移");
                    break;
                case TouchInputType.Up:
                    _strB.Append("弹跳");
                    break;
                case TouchInputType.Touch:
                    _strB.Append("攻击和滞空连斩");
                    break;
                case TouchInputType.Escape:
                    _strB.Append("ESCAPE");
                    break;
            }
            _strB.Append(hexColorStringRear);
            return _strB.ToString();
        }
    }
}

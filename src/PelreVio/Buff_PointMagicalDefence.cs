/*
 * Adds a flat amount to the player's magical defence while the buff is active, with the amount
 * scaled by stacks. The cached defence is restored on removal. The description shows the amount as
 * a signed percentage.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 增加魔防
    /// </summary>
    public sealed class Buff_PointMagicalDefence : Buff
    {
        Player _holder;
        float _value, _oriValue;

        public Buff_PointMagicalDefence() : base() { }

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
            // Uses the same stack rescale as the other stacking buffs: 0.05 becomes 0.1 at two
            // stacks and 0.15 at three.
            if (curCount > 1) _value = _value / (curCount - 1) * curCount;
            // For example, a defence of 0.3 plus 0.1 gives 0.4.
            _holder.magDefence += _value;//Increase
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
                _strB.Append(" + ");
                _strB.Append(hexColorStringFront_Green);
            }
            else
            {
                _strB.Append(" - ");
                _strB.Append(hexColorStringFront_Red);
            }
            // The "p2" format renders 0.05 as 5.00 %; the sign comes from the + or - appended
            // above.
            _strB.Append(Mathf.Abs(_value).ToString("p2"));
            _strB.Append(hexColorStringRear);
            return _strB.ToString();
        }
    }
}

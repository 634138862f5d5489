/*
 * Points the player's item spell override at a chosen spell, which the description ties to
 * stepping on an astral. buffValue supplies the spell ID and a parameter. Effect registers the
 * spell on the first stack, swaps in the new item spell ID and sets the parameter to the base plus
 * the stack count. UnEffect puts the old ID back. Regist and UnRegist are the RequireRegistBuff
 * hooks that forward to the spell's entry in PELVITIXContainer, and the description embeds that
 * spell's own description.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 覆盖effect能力
    /// </summary>
    public sealed class Buff_OverrideItemSpell : Buff , RequireRegistBuff
    {
        Player _holder;
        int _oriID, _overrideID, _param;

        public Buff_OverrideItemSpell() : base() { }

        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = (Player)value; }
        }

        public override BuffType buffType
        {
            get { return BuffType.OverrideItemBuff; }
        }

        public override object buffValue
        {
            set
            {
                // Requires an int[] with at least two entries: spell ID first, then the parameter.
                // A shorter array throws IndexOutOfRangeException.
                int[] _temp = (int[])value;
                _overrideID = _temp[0];
                _param = _temp[1];
            }
        }

        public override void Effect()
        {
            // Registers only when the first stack arrives, so later stacks do not register the
            // spell again.
            if (curCount == 1) Regist(10);
            _oriID = _holder.overrideItemSpellID;//记录原本的值
            _holder.overrideItemSpellID = _overrideID;
            // For example, a parameter of 5 at two stacks becomes 7.
            _holder.overrideItemSpellParam = _param + curCount;//叠加效果
        }

        public override void UnEffect()
        {
            // Only the ID is restored; overrideItemSpellParam keeps the last value Effect wrote.
            _holder.overrideItemSpellID = _oriID;//恢复
        }

        public override void Update() { }

        public override string GetDescribe()
        {
            return GetDescribe(_overrideID, _param);
        }

        public static string GetDescribe(int _overrideSpellID, int _param)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Upon stepping on an astral, the character ");
            builder.Append(hexColorStringFront_Red);
            builder.Append("expends it");
            builder.Append(hexColorStringRear);
            builder.Append(" to ");
            builder.Append("[");
            // Passes the unstacked parameter, so the text describes a single stack.
            builder.Append(PELVITIXContainer.instance.spellList[_overrideSpellID].GetDescribe(_param));
            builder.Append("]");
            return builder.ToString();
        }

        public void Regist(int _count)
        {
            PELVITIXContainer.instance.spellList[_overrideID].Regist(_count);
        }

        public void UnRegist(int _count)
        {
            // Count is ignored, and false is always passed to the spell's UnRegist.
            PELVITIXContainer.instance.spellList[_overrideID].UnRegist(false);
        }
    }
}

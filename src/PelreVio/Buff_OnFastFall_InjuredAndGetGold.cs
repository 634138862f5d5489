/*
 * Hurts the player and grants astrals on each fast-fall landing while the buff is active.
 * buffValue carries a per-stack damage amount and a per-stack astral amount. Effect multiplies
 * both by the stack count and subscribes to the landing event; UnEffect unsubscribes. The handler
 * applies each part only when it is positive, so a zero or negative amount turns that half off.
 * The description shows the per-stack amounts, not the multiplied ones.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    public sealed class Buff_OnFastFall_InjuredAndGetGold : Buff
    {
        Player _holder;
        /// <summary>
        /// The _value fields hold per-stack amounts; the real fields hold those amounts times
        /// curCount.
        /// </summary>
        int _valueDamage, _valueGoldAdd, realDmg, realGoldAdd;

        public Buff_OnFastFall_InjuredAndGetGold() : base() { }
        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = (Player)value; }
        }
        public override BuffType buffType
        {
            get { return BuffType.ExtraCode; }
        }
        public override object buffValue
        {
            // Expects an object[] whose first two elements are boxed ints: damage first, then
            // astrals.
            set { object[] _temp = (object[])value; _valueDamage = (int)_temp[0]; _valueGoldAdd = (int)_temp[1]; }
        }

        public override void Effect()
        {
            // For example, 5 damage and 3 astrals at two stacks give 10 and 6.
            realDmg = _valueDamage * curCount;
            realGoldAdd = _valueGoldAdd * curCount;
            // Effect and UnEffect must come in pairs. Each Effect without an UnEffect adds another
            // subscription, and the handler then runs once per subscription on each landing.
            _holder.event_OnFastFallLanding += OnPlayerFastFallLanding;
        }

        void OnPlayerFastFallLanding(float _fastFallSpeed)
        {
            // The landing speed argument is ignored; the amounts are fixed when Effect runs.
            if (realDmg > 0) _holder.GetInjured(realDmg, null, false);
            if (realGoldAdd > 0) CollectiveItem.AddAstral(realGoldAdd);
        }

        public override void UnEffect()
        {
            _holder.event_OnFastFallLanding -= OnPlayerFastFallLanding;
        }

        public override void Update()
        {
        }

        public override string GetDescribe()
        {
            return GetDescribe(_valueDamage, _valueGoldAdd);
        }

        public static string GetDescribe(int _valueDamage, int _valueGoldAdd)
        {
            StringBuilder _strb = new StringBuilder(32);
            _strb.Append("The character sustains ");
            _strb.Append(hexColorStringFront_Red);
            _strb.Append(_valueDamage);
            _strb.Append(hexColorStringRear);
            _strb.Append(" damage points upon diving, but receives ");
            _strb.Append(hexColorStringFront_Green);
            _strb.Append(_valueGoldAdd);
            _strb.Append(hexColorStringRear);
            _strb.Append(" astrals");
            return _strb.ToString();
        }
    }
}

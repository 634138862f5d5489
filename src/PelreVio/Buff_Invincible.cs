/*
 * Sets the player's invulnerability flag from a boolean buffValue. Effect writes the value
 * directly. UnEffect writes its negation rather than a cached original, so a true buff leaves the
 * player vulnerable when it ends and a false buff leaves them invulnerable. The description either
 * announces invulnerability in green or, for false, its removal.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 无敌
    /// </summary>
    public sealed class Buff_Invincible : Buff
    {
        Player _holder;
        bool _value;

        public Buff_Invincible() : base() { }

        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = (Player)value; }
        }

        public override BuffType buffType
        {
            get { return BuffType.Invincible; }
        }

        public override object buffValue
        {
            set { _value = (bool)value; }
        }

        public override void Effect()
        {
            _holder.isInvincible = _value;
        }

        public override void UnEffect()
        {
            // No prior state is cached, so the result depends only on _value.
            _holder.isInvincible = !_value;
        }

        public override void Update() { }

        public override string GetDescribe()
        {
            return GetDescribe(_value);
        }

        public static string GetDescribe(bool _value)
        {
            StringBuilder _strb = new StringBuilder();
            if (_value)
            {
                _strb.Append("Character is");
                _strb.Append(hexColorStringFront_Green);
                _strb.Append(" invulnerable");
                _strb.Append(hexColorStringRear);
            }
            else
            {
                // The false branch describes the buff as removing invulnerability, which matches
                // what Effect does with false.
                _strb.Append(hexColorStringFront_Red);
                _strb.Append("Remove ");
                _strb.Append(hexColorStringRear);
                _strb.Append("the invunlerable effect from character");
            }
            return _strb.ToString();
        }
    }
}

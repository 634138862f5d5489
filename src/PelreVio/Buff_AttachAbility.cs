/*
 * Gives the player an extra castable spell while the buff is active. The spell ID comes in through
 * buffValue. Effect registers that spell, puts its ID in slot 1 of the player's extra spell list
 * and tells the UI to enable button 1 with the spell's icon. UnEffect clears the slot and disables
 * the button. Regist and UnRegist are the RequireRegistBuff hooks, and both forward to the spell's
 * entry in PELVITIXContainer.
 */
namespace PelreVio
{
    /// <summary>
    /// 附加施法能力
    /// </summary>
    public sealed class Buff_AttachAbility : Buff, RequireRegistBuff
    {
        /// <summary>
        /// Stored as Player, so the holder setter throws InvalidCastException if it is given any
        /// other GameCharacter.
        /// </summary>
        Player _holder;
        /// <summary>
        /// Index into PELVITIXContainer.instance.spellList. It is set from buffValue and used by
        /// every spell lookup in this class.
        /// </summary>
        int spellID;

        public Buff_AttachAbility() : base() { }

        public override BuffType buffType
        {
            get { return BuffType.AttachAbility; }
        }

        public override object buffValue
        {
            // The boxed value must be an int; any other type throws on unboxing.
            set { spellID = (int)value; }
        }

        public override GameCharacter holder
        {
            get { return _holder; }
            set
            {
                _holder = (Player)value;
            }
        }

        public override void Effect()
        {
            Regist(10);
            PELVITIXNode_Spell _spell = PELVITIXContainer.instance.spellList[spellID];
            // Writes to the Player.instance singleton, not to _holder. Slot 1 matches the button
            // index in the UI message below.
            Player.instance.extraSpellList[1] = spellID;
            MessageExchanger.SendToUI("redraw_spellbutton=1_enable:true;sprite:" + _spell.icon);
        }

        public override string GetDescribe()
        {
            return "使角色可以主动施放 " + PELVITIXContainer.instance.spellList[spellID].name;
        }

        public override void UnEffect()
        {
            Player.instance.extraSpellList[1] = 0;
            MessageExchanger.SendToUI("redraw_spellbutton=1_enable:false");
        }

        public override void Update()
        {

        }

        /// <summary>
        /// Regist spell.
        /// </summary>
        /// <param name="_count"></param>
        public void Regist(int _count)
        {
            PELVITIXNode_Spell _spell = PELVITIXContainer.instance.spellList[spellID];
            _spell.Regist(_count);
        }

        /// <summary>
        /// Unregist it. Count is useless in this spell.
        /// </summary>
        /// <param name="_count"></param>
        public void UnRegist(int _count)
        {
            // Ignores _count and always passes false to the spell's UnRegist.
            PELVITIXContainer.instance.spellList[spellID].UnRegist(false);
        }
    }
}

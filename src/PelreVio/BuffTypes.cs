namespace PelreVio
{
    /// <summary>
    /// Buff kinds, in the order of the kind names that PELVITIXNode_Buff reads.
    /// </summary>
    public enum BuffType
    {
        Health,
        Jump,
        Speed,
        PhysicalDamage,
        LockInput,
        Invincible,
        FastFallToggle,
        RestoreHP,
        Fly,
        InputDelay,
        SeeThrough,
        Gold,
        Exp,
        Critical,
        PhyDefence,
        MagDefence,
        ExtraCode,
        OverrideItemBuff,
        AttackInAir,
        Blink,
        AttachAbility,
        Benefit
    }

    public enum BuffEffectType
    {
        Add,
        Percentage,
        Override
    }

    public enum BuffExtraCodeType
    {
        FastFallGoldAndBlood
    }
}

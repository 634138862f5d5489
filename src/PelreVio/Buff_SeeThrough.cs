/*
 * Sets the shared rareObjectAppearPercentage in PELVITIXContainer to 100 while the buff is active,
 * and restores the cached value on removal. It acts on global state, not on the holder.
 */
namespace PelreVio
{
    public sealed class Buff_SeeThrough : Buff
    {
        Player _holder;
        int _oriValue;

        public Buff_SeeThrough() : base() { }

        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = (Player)value; }
        }

        public override BuffType buffType
        {
            get { return BuffType.SeeThrough; }
        }

        public override object buffValue
        {
            // No value is needed; anything passed in is ignored.
            set { }
        }

        public override void Effect()
        {
            _oriValue = PELVITIXContainer.instance.rareObjectAppearPercentage;
            PELVITIXContainer.instance.rareObjectAppearPercentage = 100;
        }

        public override void UnEffect()
        {
            PELVITIXContainer.instance.rareObjectAppearPercentage = _oriValue;
        }

        public override void Update() { }

        public override string GetDescribe()
        {
            // Always uses the enabled text; the false text is reachable only through the static
            // overload.
            return GetDescribe(true);
        }

        public static string GetDescribe(bool _value)
        {
            if (_value)
                return "使角色能够看到稀有敌人";
            else
                return "取消角色身上能够看到稀有敌人的特效";
        }
    }
}

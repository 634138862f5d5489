/// <summary>
/// The animator states that TrailToggle.action is indexed by.
/// </summary>
public enum TrailToggleEnum
{
    Attack1,
    Attack2,
    Attack3,
    AttackBack,
    Jump2
}

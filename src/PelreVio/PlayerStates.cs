/*
 * Two separate player state sets, grounding and current action, each numbered from 0 in
 * declaration order.
 */
namespace PelreVio
{
    public enum PlayerState_Grounding
    {
        Ground,
        Air
    }

    public enum PlayerState_Action
    {
        Running,
        Jumping,
        LeftJumping,
        RightJumping,
        Rolling,
        Attacking
    }
}

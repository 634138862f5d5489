/*
 * Three enemy grades, Normal, Epic and Boss, numbered 0 to 2 in declaration order.
 */
namespace PelreVio
{
    public enum EnemyType
    {
        Normal,
        Epic,
        Boss
    }
}

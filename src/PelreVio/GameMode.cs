/*
 * Four game modes, numbered 0 to 3 in declaration order.
 */
namespace PelreVio
{
    public enum GameMode
    {
        Story,
        Epic,
        Endless,
        MakerTest
    }
}

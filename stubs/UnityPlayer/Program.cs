// Stands in for the Unity player: the host program that starts the game.
public static class Program
{
    public static int Main(string[] _args)
    {
        return 0;
    }
}

// Stands in for the Unity player: the host program that starts the game and feeds it typed lines.
// Usage: dotnet run --project stubs/UnityPlayer [-- --data DIR]   (persistentDataPath; PlayerData/ by default)
// Lines: send <command> | click <object path> | type <object path> <text or value> | drag <object path> <dx> <dy> | wait <seconds> | screen | key <KeyCode> | alert <index> | swipe left|right|up|down | tap | doubletap | quit
public static class Program
{
    public static int Main(string[] _args)
    {
        string data = "PlayerData";
        for (int i = 0; i + 1 < _args.Length; i++)
        {
            if (_args[i] == "--data")
                data = _args[i + 1];
        }
        UnityPlayer.Player player = UnityPlayer.Player.Boot(data);
        string line;
        while (!player.HasQuit && (line = System.Console.ReadLine()) != null)
            player.Run(line);
        if (!player.HasQuit)
            player.Run("quit");
        return 0;
    }
}

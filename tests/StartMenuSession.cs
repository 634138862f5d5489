using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Incoming.Script;
using Incoming.Tools;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;

// Boots the host's player on its own folder and goes FileCheck -> Login (offline quick login) -> StartMenu, then sends
// commands and reads back the save file and the texts on screen.
public sealed class StartMenuSession
{
    public readonly Player player;
    public readonly string data;

    private StartMenuSession(string _data)
    {
        data = _data;
        player = Player.Boot(data);
        player.output = TextWriter.Null;
        bool loggedIn = false;
        for (int i = 0; i < 300 && Application.loadedLevelName != "StartMenu"; i++)
        {
            if (!loggedIn && Application.loadedLevelName == "Login")
                loggedIn = player.Run("send quicklogin=@");
            else
                player.Frames(1);
        }
        player.Frames(3);
    }

    // A first start: no save yet.
    public static StartMenuSession FirstStart()
    {
        return new StartMenuSession(NewFolder());
    }

    // A start on a save written before boot: the default save with these lines after it (later lines win).
    public static StartMenuSession WithSave(params string[] _lines)
    {
        string folder = NewFolder();
        string[] save = new string[] { "COMMAND:VALUES", "Gold:0", "Supergold:0", "Chapter:1_1_1_0_0_0_0_0_0", "Hero:1_1_0_0", "SelectedHero:1",
            PlayTime(DateTime.Now, 100, 0f) };
        byte[] bytes = Encoding.UTF8.GetBytes(string.Join("\r\n", save.Concat(_lines)) + "\r\n");
        Cryption.EncodingDES(ref bytes, 2);
        Directory.CreateDirectory(Path.Combine(folder, "PELVITIX"));
        File.WriteAllBytes(Path.Combine(folder, "PELVITIX", "SaveFile.pelvitix"), bytes);
        return new StartMenuSession(folder);
    }

    // Boots again on the same folder, as a second launch of the game.
    public StartMenuSession Restart()
    {
        return new StartMenuSession(data);
    }

    public static string PlayTime(DateTime _saved, int _energy, float _fraction)
    {
        return "PlayTime:" + _saved.ToFileTimeUtc() + "_" + _energy + "_" + _fraction.ToString(System.Globalization.CultureInfo.CurrentCulture);
    }

    public StartMenuSession Send(params string[] _commands)
    {
        foreach (string c in _commands)
            player.Run("send " + c);
        return this;
    }

    // The save file lines, written out first as the game does when the phone leaves it (focus lost).
    public List<string> Save()
    {
        if (!player.HasQuit)
            EngineHost.SendToAll("OnApplicationFocus", false);
        using (StreamReader reader = PELVITIXReader.GetPELVITIXFile(Path.Combine(data, "PELVITIX", "SaveFile.pelvitix")))
        {
            return reader.ReadToEnd().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }

    // The save line with that tag, e.g. SaveLine("Gold:") = "Gold:300".
    public string SaveLine(string _tag)
    {
        return Save().FirstOrDefault(l => l.StartsWith(_tag));
    }

    // The text shown at that object path, without rich-text tags; null when it is not on screen.
    public string Text(string _path)
    {
        GameObject go = GameObject.Find(_path);
        return go == null || !go.activeInHierarchy ? null : Regex.Replace(go.GetComponent<Text>().text, "<[^>]*>", string.Empty);
    }

    private static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "startmenu-" + Path.GetRandomFileName());
    }
}

using System.IO;
using UnityEngine;

namespace Incoming.SDK
{
    /// <summary>
    /// Sharing set-up: files that the game shares (the record screenshot) are named relative to
    /// the save folder, which Init takes once the player has set it.
    /// </summary>
    public static class Share
    {
        private static string folder;

        public static void Init()
        {
            folder = Application.persistentDataPath;
        }

        public static string GetFilePath(string _file)
        {
            return Path.Combine(folder, _file);
        }
    }
}

// Stands in for the Unity scene "FileCheck" (build index 0): the panel whose fade-in starts the game.
using PelreVio;
using UnityEngine;

namespace UnityPlayer
{
    internal static class FileCheckScene
    {
        [Scene("FileCheck")]
        private static void Setup()
        {
            GameObject panel = Build.Node("Panel", Build.Add<Canvas>("Canvas", null).transform);
            CanvasGroup group = panel.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            panel.AddComponent<PELVITIXFileChecker>().group = group;
        }
    }
}

// Stands in for the FileCheck scene (build index 0): the file checker that starts the game.
using PelreVio;
using UnityEngine;

namespace UnityPlayer
{
    public static class FileCheckScene
    {
        [Scene("FileCheck")]
        private static void Build()
        {
            new GameObject("Canvas", typeof(Canvas)).AddComponent<PELVITIXFileChecker>();
        }
    }
}

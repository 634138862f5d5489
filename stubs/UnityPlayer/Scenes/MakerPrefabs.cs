// Stands in for the Unity prefabs the level maker loads: the enemies' quick preview models (Maker/<quickPrefab>); the ground
// pieces are the run's (MainGamePrefabs.cs).
using UnityEngine;

namespace UnityPlayer
{
    internal static class MakerPrefabs
    {
        [Prefab("Maker/QuickSandMonster")]
        [Prefab("Maker/QuickMudPuddle")]
        private static GameObject QuickPrefab()
        {
            return new GameObject("Quick");
        }
    }
}

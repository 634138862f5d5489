// Stands in for the Unity prefabs the level maker loads: the enemies' quick preview models (Maker/<quickPrefab>) and a ground piece.
using PelreVio;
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

        // A straight piece 60 long on the x-z plane, its floor on the "Ground" layer that the maker's taps hit.
        [Prefab("Grounds/SunStar/Level1/s_Start")]
        private static GameObject Start()
        {
            GroundCube cube = new GameObject("s_Start").AddComponent<GroundCube>();
            Curve line = new Curve(Curve.Type.Line);
            line.B = new Vector3(0f, 0f, 60f);
            line.Length = 60f;
            cube.curves = new Curve[] { line };
            cube.cubeTotalLength = 60f;
            cube.curveAreas = new GroundArea[] { new GroundArea(0, 0, new float[] { 100f }) };
            cube.requiredFootstepsIds = new int[0];
            BoxCollider floor = new GameObject("Floor").AddComponent<BoxCollider>();
            floor.gameObject.layer = LayerMask.NameToLayer("Ground");
            floor.transform.SetParent(cube.transform, false);
            floor.center = new Vector3(0f, -0.5f, 30f);
            floor.size = new Vector3(18f, 1f, 60f);
            return cube.gameObject;
        }
    }
}

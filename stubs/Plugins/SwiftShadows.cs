// Stands in for the Swift Shadows manager (the rest of Swift Shadows is in src/IxdaRen): no shadows are drawn.
using UnityEngine;

namespace IxdaRen.SwiftShadows
{
    public class SS_ShadowManager
    {
        public static readonly SS_ShadowManager Instance = new SS_ShadowManager();
        public static bool IsDestroyed;

        public void OnCameraPreCull(Camera _camera)
        {
        }
    }
}

/*
 * Passes each pre-cull callback of this object's camera to the shadow manager, and skips it once
 * the manager is destroyed.
 */
namespace IxdaRen.SwiftShadows
{
    using UnityEngine;

    public class SS_CameraEvents : MonoBehaviour
    {
        private Camera _camera;

        private void Start()
        {
            _camera = gameObject.GetComponent<Camera>();
        }

        private void OnPreCull()
        {
            if (!SS_ShadowManager.IsDestroyed)
                SS_ShadowManager.Instance.OnCameraPreCull(_camera);
        }
    }
}

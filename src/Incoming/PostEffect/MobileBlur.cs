/*
 * Camera post-effect that blits each rendered frame through a material built from the serialized
 * shader, passing the offsets and a scaled depth value. The material exists only while the
 * component is enabled, and ShowBlur and StopBlur switch the effect by toggling enabled.
 */
using UnityEngine;

/// <summary>
/// 运动模糊
/// </summary>

namespace Incoming.PostEffect
{
    public class MobileBlur : MonoBehaviour
    {
        [SerializeField]
        private Shader blurShader;
        Material blurMat;
        [SerializeField]
        private float baseOffsets;
        [SerializeField]
        private float depthSize;


        void OnEnable()
        {
            // A fresh material is made on each enable and destroyed again in OnDisable, so
            // toggling the component does not pile up materials.
            blurMat = new Material(blurShader);
        }

        void OnDisable()
        {
            Destroy(blurMat);
            blurMat = null;
        }

        public void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // depthSize is divided by 200, e.g. a depthSize of 100 gives 0.5 in the z component of
            // the offsets vector.
            float depth = depthSize / 200;
            blurMat.SetVector("offsets", new Vector3(baseOffsets, baseOffsets, depth));
            Graphics.Blit(source, destination, blurMat);
        }

        public void ShowBlur()
        {
            enabled = true;
        }

        public void StopBlur()
        {
            enabled = false;
        }
    }
}

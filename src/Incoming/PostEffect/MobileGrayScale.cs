/*
 * Grayscale post-effect kept as one static instance on the main camera. AttachToMainCamera adds
 * the component, looks the shader up by name and builds the material. The static ChangeGrayScale
 * and GetGrayScale then write or read that instance's percentage; with no instance they do nothing
 * or return 0. Dettach destroys the component, and OnDestroy then releases the material.
 */
using UnityEngine;

/// <summary>
/// 灰阶
/// </summary>

namespace Incoming.PostEffect
{
    public class MobileGrayScale : MonoBehaviour
    {
        /// <summary>
        /// Not serialized; it is assigned only in AttachToMainCamera.
        /// </summary>
        private Shader blurShader;
        Material blurMat;
        [SerializeField]
        private float percentage;

        private static MobileGrayScale instance;

        /// <summary>
        /// True while a static instance is registered, from AttachToMainCamera until Dettach clears
        /// it.
        /// </summary>
        public static bool supported
        {
            get
            {
                return instance != null;
            }
        }

        void OnDestroy()
        {
            Destroy(blurMat);
            blurMat = null;
        }

        public void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // At zero percentage the image is copied unchanged.
            if(percentage > 0)
            {
                blurMat.SetFloat("percent", percentage);
                Graphics.Blit(source, destination, blurMat);
            }
            else
            {
                Graphics.Blit(source, destination);
            }
        }

        public static void ChangeGrayScale(float _percentage)
        {
            if (instance != null)
                instance.percentage = _percentage;
        }

        public static float GetGrayScale()
        {
            if (instance != null)
                return instance.percentage;
            return 0f;
        }

        public static void AttachToMainCamera()
        {
            // Repeated calls reuse the existing instance rather than adding a second component.
            if (instance == null)
            {
                instance = Camera.main.gameObject.AddComponent<MobileGrayScale>();
                instance.blurShader = Shader.Find("Incoming/MobileGrayScale");
                instance.blurMat = new Material(instance.blurShader);
            }
        }

        public static void Dettach()
        {
            if(instance != null)
            {
                Destroy(instance);
                // Cleared at once, so supported turns false and the static setters stop reaching
                // the destroyed component.
                instance = null;
            }
        }
    }
}

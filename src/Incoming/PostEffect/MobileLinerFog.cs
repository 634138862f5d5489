/*
 * Linear fog post-effect attached as one static instance to the main camera. Each frame it copies
 * the fog colour and the start and end distances into its material and blits the source through
 * it. The shader is found by name when the effect is attached. The material is destroyed on
 * disable and rebuilt on the next enable from the stored shader.
 */
using UnityEngine;

/// <summary>
/// 线性雾
/// </summary>

namespace Incoming.PostEffect
{
    public class MobileLinerFog : MonoBehaviour
    {
        public float startDis;
        public Color fogColor = Color.black;

        /// <summary>
        /// Far fog distance defaults to 200, and startDis defaults to 0.
        /// </summary>
        public float endDis = 200;

        Shader blurShader;
        Material blurMat;

        static MobileLinerFog instance;

        public static bool supported
        {
            get
            {
                return instance != null;
            }
        }

        void OnEnable()
        {
            // Skips when the material still exists or no shader is set yet, e.g. on the first
            // enable, which AddComponent triggers before AttachToMainCamera assigns the shader and
            // builds the material itself.
            if (blurMat == null && blurShader != null)
            {
                blurMat = new Material(blurShader);
            }
        }

        void OnDisable()
        {
            Destroy(blurMat);
            blurMat = null;
        }

        public void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            blurMat.SetColor("_FogColor", fogColor);
            blurMat.SetFloat("_startDis", startDis);
            blurMat.SetFloat("_endDis", endDis);

            Graphics.Blit(source, destination, blurMat);
        }

        // Update is called once per frame
        public void Update()
        {

        }

        public static void AttachToMainCamera()
        {
            if (instance == null)
            {
                instance = Camera.main.gameObject.AddComponent<MobileLinerFog>();
                instance.blurShader = Shader.Find("Incoming/MobileLinerFog");
                instance.blurMat = new Material(instance.blurShader);
            }
        }

        public static void Dettach()
        {
            if (instance != null)
            {
                Destroy(instance);
                instance = null;
            }
        }
    }
}

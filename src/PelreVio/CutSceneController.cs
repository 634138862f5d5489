/*
 * Loads cut-scene scenes additively, finds their root by the "CutScene" tag, and swaps rendering
 * to a cut-scene camera while one plays. Each stage is announced through a static event. The
 * expected order is Prepare, Play with a CutSceneInfo, Stop, then Unload, because Stop and Unload
 * act on the root found during preparation. The instance property creates a controller on a new
 * GameObject when none exists, while instanceSafe returns null in that case.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PelreVio
{
    public sealed class CutSceneController : MonoBehaviour
    {
        private static CutSceneController _instance = null;
        public static CutSceneController instance
        {
            get
            {
                // Unity's null check also treats a destroyed controller as missing, so a fresh one
                // is created.
                if (_instance == null)
                {
                    GameObject insObj = new GameObject("CutSceneController");
                    _instance = insObj.AddComponent<CutSceneController>();
                }
                return _instance;
            }
        }

        public static CutSceneController instanceSafe { get { return _instance; } }

        public static event Action onCutScenePrepared;
        public static event Action onCutScenePlay;
        public static event Action onCutSceneStop;
        public static event Action onCutSceneUnloaded;

        /// <summary>
        /// The cut-scene root, null until found by tag in PrepareAfterLoad or Play().
        /// </summary>
        private GameObject cutSceneObj;

        /// <summary>
        /// The synchronous path finds the cut-scene root on the frame after an additive load and
        /// raises onCutScenePrepared then. The async path raises it only after loading
        /// finishes.
        /// </summary>
        public void Prepare(string _key, bool _asnyc)
        {
            if (!_asnyc)
            {
                Application.LoadLevelAdditive(_key);
                StartCoroutine(PrepareAfterLoad(null));
            }
            else
            {
                StartCoroutine(PrepareAfterLoad(Application.LoadLevelAdditiveAsync(_key)));
            }
        }

        /// <summary>
        /// Without an operation it waits one frame, the frame on which the additive load lands.
        /// </summary>
        IEnumerator PrepareAfterLoad(AsyncOperation _loading)
        {
            yield return _loading;

            // The lookup can return null if no tagged object exists; onCutScenePrepared is raised
            // either way.
            cutSceneObj = GameObject.FindGameObjectWithTag("CutScene");

            if (onCutScenePrepared != null)
            {
                onCutScenePrepared();
            }
        }

        public void Unload()
        {
            Destroy(cutSceneObj);
            cutSceneObj = null;

            if (onCutSceneUnloaded != null)
            {
                onCutSceneUnloaded();
            }

            // Runs after the root is destroyed and listeners are notified, so the destroyed
            // scene's assets are no longer referenced. The returned operation is not awaited.
            Resources.UnloadUnusedAssets();
        }

        public void Play()
        {
            if (cutSceneObj == null)
            {
                cutSceneObj = GameObject.FindGameObjectWithTag("CutScene");
            }

            if (cutSceneObj != null)
            {
            }
        }

        /// <summary>
        /// Each step is skipped when its field is null. The cut-scene camera becomes
        /// SkyController's main camera while the rig's camera is hidden, and the animator is sent
        /// State 1.
        /// </summary>
        public void Play(CutSceneInfo _info)
        {
            if (_info.cutSceneMainCamera != null)
            {
                SkyController.instance.ChangeMainCamera(_info.cutSceneMainCamera);
                CameraController.instance.mainCamera.gameObject.SetActive(false);
            }

            if (_info.totalObject != null)
            {
                _info.totalObject.SetActive(true);
            }

            if (_info.animator != null)
            {
                _info.animator.SetInteger("State", 1);
            }

            if (onCutScenePlay != null)
            {
                onCutScenePlay();
            }
        }

        /// <summary>
        /// Reverses the camera swap and hides totalObject, which requires a CutSceneInfo component
        /// on the root. onCutSceneStop is raised even when no root was found.
        /// </summary>
        public void Stop()
        {
            if (cutSceneObj != null)
            {
                SkyController.instance.ChangeMainCamera(CameraController.instance.mainCamera);
                CameraController.instance.mainCamera.gameObject.SetActive(true);

                CutSceneInfo info = cutSceneObj.GetComponent<CutSceneInfo>();

                info.totalObject.SetActive(false);
            }
            if (onCutSceneStop != null)
            {
                onCutSceneStop();
            }
        }
    }
}

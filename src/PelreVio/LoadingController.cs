/*
 * Loads scenes through an intermediate LoadingPage scene. The static Load methods store the target
 * in static fields and switch to LoadingPage; the LoadingController in that scene then frees
 * unused assets, loads the target asynchronously behind a progress bar, optionally waits for a
 * tap, fades out, and only then lets the new scene activate. isLoadingLevel stays true from the
 * request until activation is allowed.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;
using System;
using UnityEngine.UI;
using BelteRia.Effect;

namespace PelreVio
{
    public sealed class LoadingController : MonoBehaviour
    {
        public static string sceneName;
        public static int sceneIndex;
        public static string movieName;

        [SerializeField]
        private Slider progress;
        [SerializeField]
        private UIEffect_Alpha alpha;
        [SerializeField]
        private Text textTapToContinue;

        public static bool isLoadingLevel;

        public static void LoadScene(string _sceneName, string _movieName, bool _showtips = true)
        {
            sceneName = _sceneName;
            sceneIndex = -1;

            movieName = _movieName;
            // Time scale is forced to 1 because the progress bar advances by Time.deltaTime and
            // would stall at 0.
            Time.timeScale = 1;
            showtips = _showtips;
            isLoadingLevel = true;
            Application.LoadLevel("LoadingPage");
        }

        /// <summary>
        /// To load a scene with a specific name, use this
        /// </summary>
        /// <param name="_senceName"></param>
        /// <param name="_showtips"></param>
        public static void LoadSence(string _senceName, bool _showtips = true)
        {
            sceneName = _senceName;
            sceneIndex = -1;

            movieName = string.Empty;

            Time.timeScale = 1;
            showtips = _showtips;
            isLoadingLevel = true;
            Application.LoadLevel("LoadingPage");
        }

        /// <summary>
        /// To load a scene with a specific index , use this
        /// </summary>
        /// <param name="_index"></param>
        /// <param name="_showtips"></param>
        public static void LoadSence(int _index, bool _showtips = true)
        {
            Time.timeScale = 1;
            // The literal NULL marks an index load; LoadLevel checks for it, so a scene actually
            // named NULL cannot be loaded by name.
            sceneName = "NULL";
            sceneIndex = _index;

            movieName = string.Empty;

            showtips = _showtips;
            isLoadingLevel = true;
            Application.LoadLevel("LoadingPage");
        }
        IEnumerator Start()
        {
            progress.value = 0;
            yield return Resources.UnloadUnusedAssets();
            GC.Collect();
            yield return StartCoroutine(LoadLevel());
        }

        void OnDisable()
        {
        }

        public static bool showtips = true;
        IEnumerator LoadLevel()
        {
            if (!string.IsNullOrEmpty(movieName))
            {
                Handheld.PlayFullScreenMovie(movieName, Color.black, FullScreenMovieControlMode.CancelOnInput);
            }

            // Start an asynchronous operation to load the level
            AsyncOperation async;
            if(sceneName != "NULL")
                async = Application.LoadLevelAsync(sceneName);
            else
                async = Application.LoadLevelAsync(sceneIndex);

            DateTime stamp = DateTime.Now;

            float tempValue = 0;
            // Activation is held back so the scene does not appear until the fade finishes; while
            // held, the reported progress stops at 0.9, which is why the first loop ends there.
            async.allowSceneActivation = false;
            while (tempValue < 0.9f)
            {
                tempValue += 1f * Time.deltaTime;
                // The bar rises at most 1 per second and never passes the real progress; a value
                // of 0.45 shows as 4.5 on the slider.
                tempValue = Mathf.Clamp(tempValue, 0, async.progress);
                progress.value = tempValue * 10;
                yield return null;
            }
            // Loading is finished here, so the rest of the bar fills on time alone.
            while (tempValue < 1f)
            {
                tempValue += 1f  * Time.deltaTime;
                tempValue = Mathf.Clamp(tempValue, 0, 1);
                progress.value = tempValue * 10;
                yield return null;
            }
            progress.value = 9;

            #region TapForContinue

            if (showtips)
            {
                // The prompt alternates between the dashed and plain text every 0.2 seconds.
                float timer = 0.2f;
                textTapToContinue.text = "- TAP ANYWHERE -";

                // Ends on a mouse press, any touch, or once the Seconds value of the time elapsed
                // since the load began exceeds 3; time spent filling the bar counts toward it.
                while (!Input.GetMouseButton(0) && Input.touchCount <= 0 && (DateTime.Now - stamp).Seconds <= 3)
                {
                    timer -= Time.unscaledDeltaTime;
                    if (timer <= 0)
                    {

                        timer = 0.2f;
                        if (textTapToContinue.text[0] == '-')
                        {

                            textTapToContinue.text = "TAP ANYWHERE";
                        }
                        else
                        {
                            textTapToContinue.text = "- TAP ANYWHERE -";
                        }
                    }
                    yield return null;

                }
            }

            // Reset so the next load shows the prompt unless its caller passes false again.
            showtips = true;

            #endregion

            alpha.FadeOut();
            while (alpha.isTweening)
            {
                yield return null;
            }

            async.allowSceneActivation = true;
            async = null;
            isLoadingLevel = false;
        }
    }
}

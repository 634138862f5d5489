// Stands in for Unity Ads (UnityEngine.Advertisements): there is no ad unless a test makes one ready and ends it.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>
        /// Set only by a test: an ad is ready for the next Show.
        /// </summary>
        public static bool adReady;

        private static Action<ShowResult> showing;

        public static bool IsReady()
        {
            return adReady;
        }

        public static bool IsReady(string _zoneId)
        {
            return adReady;
        }

        /// <summary>
        /// Starts the ready ad, if any; its result comes when EndShow ends it.
        /// </summary>
        public static void Show(string _zoneId, ShowOptions _options)
        {
            if (adReady)
            {
                adReady = false;
                showing = _options.resultCallback;
            }
        }

        /// <summary>
        /// Called only by a test: the ad being shown ends with _result.
        /// </summary>
        public static void EndShow(ShowResult _result)
        {
            Action<ShowResult> callback = showing;
            showing = null;
            if (callback != null)
            {
                callback(_result);
            }
        }
    }
}

// Stands in for the LoadingPage scene: the loading controller that loads the scene asked for.
using PelreVio;
using UnityEngine;

namespace UnityPlayer
{
    public static class LoadingPageScene
    {
        [Scene("LoadingPage")]
        private static void Build()
        {
            new GameObject("Canvas", typeof(Canvas)).AddComponent<LoadingController>();
        }
    }
}

// Stands in for the Unity scene "LoadingPage": the progress bar, the tip and the fade that LoadingController runs.
using BelteRia.Effect;
using PelreVio;
using UnityEngine;
using UnityEngine.UI;

namespace UnityPlayer
{
    internal static class LoadingPageScene
    {
        [Scene("LoadingPage")]
        private static void Setup()
        {
            Canvas canvas = Build.Add<Canvas>("Canvas", null);
            GameObject panel = Build.Node("Panel", canvas.transform);
            UIEffect_Alpha alpha = canvas.gameObject.AddComponent<UIEffect_Alpha>();
            alpha.connectedObj = panel;
            alpha.group = panel.AddComponent<CanvasGroup>();
            Slider progress = Build.Add<Slider>("Progress", panel.transform);
            progress.maxValue = 10f;
            TipsPresenter tips = Build.Add<TipsPresenter>("Tips", panel.transform);
            tips.tipsText = tips.gameObject.AddComponent<Text>();
            tips.autoFetch = true;
            Build.Set(Build.Add<LoadingController>("LoadingController", null),
                "progress", progress, "alpha", alpha, "textTapToContinue", Build.Add<Text>("TapToContinue", panel.transform));
        }
    }
}

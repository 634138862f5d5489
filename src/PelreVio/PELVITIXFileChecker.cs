/*
 * Prepares the game at launch. The Start coroutine creates a PELVITIX folder under persistent data
 * if it is missing, initialises tweening and two registries, and builds one object that survives
 * scene loads and carries both Giftiz listeners. On iPhone it then waits four seconds. It fades
 * the canvas group in, and the end of that fade calls OnClickPlay, which sets up the container
 * before the Login scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Incoming.Script;
using DG.Tweening;
using System.Collections;

namespace PelreVio
{
    public class PELVITIXFileChecker : MonoBehaviour
    {
        public Text text;
        public Button button_play;
        public Button button_check;
        public CanvasGroup group;

        private IEnumerator Start()
        {
            string persistenPath = Application.persistentDataPath + "/PELVITIX";

            if (!Directory.Exists(persistenPath))
                Directory.CreateDirectory(persistenPath);

            DOTween.Init();
            InvokeController.Init();
            ResourcesRegister.Init();

            GameObject giftiz = new GameObject("GiftizListener");
            giftiz.AddComponent<GiftizListener>();
            // The mission listener is also stored in its static instance field.
            GiftizMissionListener.instance = giftiz.AddComponent<GiftizMissionListener>();
            DontDestroyOnLoad(giftiz);

            if (RuntimePlatform.IPhonePlayer == Application.platform)
                yield return new WaitForSeconds(4f);

            // Fades the group from its current alpha to 1 over half a second. The container is set
            // up and the login page loaded only once the fade completes.
            DOTween.To(() => group.alpha, x => group.alpha = x, 1, 0.5f)
                   .OnComplete(OnClickPlay);
        }

        public void OnClickPlay()
        {
            PELVITIXContainer.Init();
            LoadingController.LoadSence("Login", false);
        }
    }
}

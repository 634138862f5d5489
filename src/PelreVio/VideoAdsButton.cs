/*
 * Drives a button for a rewarded video ad through Unity Ads. Readiness of the "rewardedVideo"
 * placement is read in Awake and polled in each Update, and the button, icon, text and alert tag
 * are shown or hidden whenever it changes. A click checks the network and may ask for confirmation
 * before Watch shows the ad. The result callback undoes the muting and syncing view set up by
 * Watch and grants crystals.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace PelreVio
{
    public class VideoAdsButton : MonoBehaviour
    {
        private const int basicCount = 20;

        /// <summary>
        /// Last readiness seen by Update. The handlers run only when it differs from
        /// Advertisement.IsReady, so each change triggers exactly one show or hide.
        /// </summary>
        private bool isAdAvailable;

        [SerializeField] private GameObject alertTag;
        [SerializeField] private GameObject icon;
        [SerializeField] private Text text;
        [SerializeField] private Button thisButton;

        void Awake()
        {
            isAdAvailable = Advertisement.IsReady("rewardedVideo");
            if (isAdAvailable)
            {
                OnAdReady();
            }
            else
            {
                OnAdNoReady();
            }
        }

        void OnDestroy()
        {
        }

        void Update()
        {
            if (isAdAvailable != Advertisement.IsReady("rewardedVideo"))
            {
                if (isAdAvailable)
                {
                    OnAdNoReady();
                }
                else
                {
                    OnAdReady();
                }
                // The flag is flipped after the handler so that it matches the readiness just
                // observed.
                isAdAvailable = !isAdAvailable;
            }
        }


        private void OnAdReady()
        {
            thisButton.interactable = true;
            icon.SetActive(true);
            text.gameObject.SetActive(true);
            alertTag.SetActive(true);
            // With basicCount 20 the label reads 40 free crystals, the full reward for a finished
            // ad.
            text.text = basicCount * 2 + " FREE\n" + "CRYSTALS";
        }

        private void OnAdNoReady()
        {
            thisButton.interactable = false;
            icon.SetActive(false);
            text.gameObject.SetActive(false);
            alertTag.SetActive(false);
        }


        private void OnAdWatched(ShowResult _result)
        {
            MessageExchanger.SendToUI("redraw_syncingview=enable:false");
            DarkTonic.MasterAudio.MasterAudio.UnmuteAllPlaylists();
            // Marking the ad unavailable disables the button until a later Update sees the
            // placement ready again.
            isAdAvailable = false;
            OnAdNoReady();
            switch (_result)
            {
                case ShowResult.Failed:
                    // A failed ad still grants basicCount, which is 20 crystals. A finished ad
                    // grants 40 and a skipped one grants nothing.
                    PELVITIXContainer.instance.ChangeMoney(Currency.supergold, basicCount);
                    MessageExchanger.SendToUI("show_window=title:Error;message:An error occured while loading this ad. " +
                                              "However you can still get half of your bonus. Here are your " +
                                              "<color=#df3232ff>" + basicCount + "</color>" +
                                              " star crystals.;yes:OK");
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Finished:
                      PELVITIXContainer.instance.ChangeMoney(Currency.supergold, basicCount * 2);
                    MessageExchanger.SendToUI("show_window=title:Confirm;message:Thanks for your support! You've " +
                                              "received " +
                                              "<color=#df3232ff>" + basicCount*2 + "</color>" +
                                              " star crystals provided by the universal organization" +
                                              " of trade.;yes:OK");
                    break;
            }
        }

        public void OnButtonClick()
        {
            switch(Application.internetReachability)
            {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    MessageExchanger.SendToUI("show_window=title:Warning;message:You are under carrier data networks. " +
                                              "Are you sure to watch this video ad?;yes:Yes;no:No");
                    // On carrier data Watch is not called here but attached to the warning
                    // window's yes answer.
                    MessageExchanger.AttachWindowDelegateYes(Watch);
                    break;
                case NetworkReachability.NotReachable:
                    MessageExchanger.SendToUI("show_window=title:Error;message:Please check your " +
                                              "internet connection;yes:OK");
                    break;
                default:
                    Watch();
                    break;
            }

        }


        private void Watch()
        {
            // Readiness is checked again because it may have changed since the last poll or while
            // the confirmation window was open.
            if (!Advertisement.IsReady("rewardedVideo"))
            {
                isAdAvailable = false;
                OnAdNoReady();
                return;
            }
            ShowOptions opt = new ShowOptions
            {
                resultCallback = OnAdWatched
            };
            Advertisement.Show("rewardedVideo",opt);
            // Watch turns on the syncing view and mutes playlists after starting the ad, and
            // OnAdWatched turns both back.
            MessageExchanger.SendToUI("redraw_syncingview=enable:true");
            DarkTonic.MasterAudio.MasterAudio.MuteAllPlaylists();
        }
    }
}

/*
 * Connects the game to the Batch SDK. A static Init builds one persistent GameObject carrying this
 * controller and the plugin, subscribes to unlock callbacks, sets up push and starts the plugin
 * with the platform keys. Offers redeemed automatically or through URL codes are queued in
 * cachedOffers. When StartMenu is active and no level is loading, a coroutine waits for an idle
 * UI, drains the queue, unlocks matching bank items and sends all reward messages to the UI in one
 * call. Restore results reach OnRestoreComplete subscribers as an array of feature references, or
 * as null on failure. Init must run before any instance method, because plugin and cachedOffers
 * are only assigned there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelreVio;
using BelteRia;
using Batch;

public class BatchController : MonoBehaviour {

    // Key from Batch
    const string iosKey = "YOUR_BATCH_IOS_API_KEY";
    const string androidKey = "YOUR_BATCH_ANDROID_API_KEY";

    // Single instance of this controller, as encapsulation
    public static BatchController instance;

    // Support script for accessing Batch's system
    private BatchPlugin plugin;

	// Cache for reward offers recieved
	private Queue<Offer> cachedOffers;

	// Event triggered when a Batch restore IAP operation is complete
	public event System.Action<string[]> OnRestoreComplete;

    //===============================================================

    /// <summary>
    /// If this controller isn't initialized yet, boot it up.
    /// </summary>
    public static void Init() {
        // The null check makes repeat calls do nothing, so each callback handler is subscribed
        // only once.
        if (instance == null) {
            // Create new instance of controller object with script attached
            GameObject newController = new GameObject("_BatchSDK");
            // instance is assigned first so the following lines can reach the new component and
            // plugin through it.
            instance = newController.AddComponent<BatchController>();

            // Setup Batch and attach to controller
            instance.plugin = newController.AddComponent<BatchPlugin>();
            // Keeping the object across scene loads lets offers queued in one scene survive until
            // StartMenu handles them.
            GameObject.DontDestroyOnLoad(newController);

            // offer cache
            instance.cachedOffers = new Queue<Offer>();

            // Attach our code to multiple callbacks from this plugin
            instance.plugin.Unlock.RedeemAutomaticOffer += instance.BatchRedeemAutomaticOffer;
            instance.plugin.Unlock.RestoreSuccess += instance.OnRestoreSuccess;
            instance.plugin.Unlock.RestoreFailed += instance.OnRestoreFailed;
            instance.plugin.Unlock.RedeemURLCodeFound += instance.RedeemURLCodeFound;
            instance.plugin.Unlock.RedeemURLSuccess += instance.RedeemURLCodeSuccess;

            // The sender ID is set before Setup is called on the push service.
            instance.plugin.Push.GCMSenderID = "YOUR_GCM_SENDER_ID";
            instance.plugin.Push.Setup();

            // Config and start plugin
            Config batchConfig = new Config();
            batchConfig.IOSAPIKey = iosKey;
            batchConfig.AndroidAPIKey = androidKey;
            // Callbacks and push setup are already in place when StartPlugin is called.
            instance.plugin.StartPlugin(batchConfig);
        }
    }

    //===============================================================

    // Call after the opening screen's fade in animation is finished.
    public void AskForPermission() {
        // Only the Android notification types are set here.
        plugin.Push.AndroidNotificationTypes = AndroidNotificationType.Alert | AndroidNotificationType.Badge | AndroidNotificationType.Sound;
    }

    public void CancelAllNotifications() {
        plugin.Push.DismissNotifications();
        plugin.Push.ClearBadge();
    }

    /// <summary>
    /// A null offer is not queued, but it still triggers a check of offers left in the queue from
    /// earlier.
    /// </summary>
    void BatchRedeemAutomaticOffer(Offer offer) {
        if(offer != null)
        {
            cachedOffers.Enqueue(offer);
        }
        if (cachedOffers.Count > 0)
        {
            // The bonus notice is sent whenever the queue is non-empty, even when handling is
            // deferred below.
            MessageExchanger.SendToUI("show_ads=Bonus detected!!!" + ";2.5");
            // Outside StartMenu, or while a level loads, offers stay queued until HandleRedeems is
            // called later.
            if (!LoadingController.isLoadingLevel && Application.loadedLevelName == "StartMenu")
            {
                HandleRedeems();
            }
        }
    }

    //===============================================================

	// Call this method in the MonoBehaviour.Start method of the scene
	// where your UI element for redeemed offers is going to show.
	public void HandleRedeems() {
        // Stopping first keeps only one _HandleRedeems running, though StopAllCoroutines also
        // stops every other coroutine on this component.
        CancelRedeems();
        StartCoroutine(_HandleRedeems());
	}

    public void CancelRedeems() {
        StopAllCoroutines();
    }

    IEnumerator _HandleRedeems()
    {
        // After one second the loop polls every half second, with no time limit, until both
        // singletons exist and no window, sync view or education is active.
        yield return new WaitForSeconds(1f);
        while (UIController.instance == null || EducationInfo.instance == null || UIController.instance.isShowingAnyWindow() || UIController.instance.isInSyncingView() || EducationInfo.instance.isEducating)
        {
            yield return new WaitForSeconds(0.5f);
        }
        //别在这个时候跳转场景
        if (LoadingController.isLoadingLevel || Application.loadedLevelName != "StartMenu")
        {
            // Loading or scene state is checked again after the wait; on exit the queue is left
            // intact for a later call.
            Debug.Log("还没开始redeem，就被读条干扰掉了。下次再Redeem。");
            yield break;
        }
        if (cachedOffers.Count > 0) {
            List<string> messages = new List<string>();
            while(cachedOffers.Count > 0) {
                var offer = cachedOffers.Dequeue();
                #region 根据Batch的服务器定义判断需要显示怎样的奖励提示
                string messageFromOffer;
                // A reward_message parameter from the server replaces the default template;
                // %count, %color, %name and %icon are filled per item.
                if (offer.AdditionalParameters != null && offer.AdditionalParameters.ContainsKey("reward_message"))
                {
                    messageFromOffer = offer.AdditionalParameters["reward_message"];
                }
                else
                {
                    //默认的提示信息格式
                    messageFromOffer = "title:Congrats!;message:You've receieved %count %color%name(s)</color> !;icon:%icon";
                }
                #endregion
                if (offer.Features != null && offer.Features.Count > 0) {
                    for (int i = 0; i < offer.Features.Count; i++) {
                        // Feature references are looked up with a "*" prefix and resource
                        // references without one; unknown items are skipped with no message.
                        PELVITIXNode_Bank node = FindBankItem("*"+offer.Features[i].Reference);
                        if (node == null)
                        {
                            continue;
                        }
                        node.Unlock(1);
                        PELVITIXContainer.instance.HandleFeatures(node, i);
                        // Features always count as 1, and "(s)" is not removed for them.
                        string resultMessage = messageFromOffer.Replace("%count", "1");
                        resultMessage = resultMessage.Replace("%color", "<color=#df3232ff>");
                        resultMessage = resultMessage.Replace("%name", node.name);
                        resultMessage = resultMessage.Replace("%icon", node.icon);
                        messages.Add(resultMessage);
                    }
                }
                if (offer.Resources != null && offer.Resources.Count > 0) {
                    for (int i = 0; i < offer.Resources.Count; i++) {
                        PELVITIXNode_Bank node = FindBankItem(offer.Resources[i].Reference);
						if(node != null)
						{
                            node.Unlock(offer.Resources[i].Quantity);
	                        string resultMessage = messageFromOffer.Replace("%count", offer.Resources[i].Quantity.ToString());
	                        // A quantity below 2 drops "(s)": quantity 1 gives "1 name", while
	                        // quantity 3 keeps "3 name(s)".
	                        if(offer.Resources[i].Quantity<2){
	                            resultMessage = resultMessage.Replace("(s)", string.Empty);
	                        }
	                        resultMessage = resultMessage.Replace("%color", "<color=#df3232ff>");
	                        resultMessage = resultMessage.Replace("%name", node.name);
	                        resultMessage = resultMessage.Replace("%icon", node.icon);
	                        messages.Add(resultMessage);
						}
                    }
                }
            }
            // Flush is called once, after every queued offer is processed.
            PELVITIXContainer.instance.Flush();
            // The queue is emptied even when no item matched, in which case an empty message array
            // is sent.
            MessageExchanger.SendToUI("promotion=enable:true", messages.ToArray());
        }
    }

    /// <summary>
    /// return null则找不到，需要保护
    /// </summary>
    /// <param name="_productID"></param>
    /// <returns></returns>
    PELVITIXNode_Bank FindBankItem(string _productID) {
        // Scans bankList by index and returns the first item whose productID matches, or null; an
        // exception at one index is logged and the scan continues.
        var count = PELVITIXContainer.instance.bankList.Count;
        for (int index = 0; index < count; index++)
        {
            try
            {
                var item = PELVITIXContainer.instance.bankList.GetValueWithIndex(index);
                if (item.productID == _productID)
                {
                    return item;
                }
            }
            catch(System.Exception e)
            {
                Debug.Log(e);
            }
        }
        return null;
    }

    void HandleEventTasks(string _taskInfo, string _messages) {
    }

    void CacheEventTaskInfos() {
    }

    //-------------------------------------------------------------------

    public void Restore()
    {
        // Call this within a method attached to a button's OnClick event, to support Apple guidelines
        plugin.Unlock.Restore();
    }

    void OnRestoreSuccess(List<Feature> _restoredFeatures)
    {
        // Restore your features here

        if (_restoredFeatures == null || _restoredFeatures.Count == 0)
        {
            // A null or empty list is treated as a failure, so subscribers receive null.
            OnRestoreFailed(FailReason.UNEXPECTED_ERROR);
            return;
        }

        // Product IDs keep the order of the restored features.
        string[] productIDs = new string[_restoredFeatures.Count];
        for (int i = 0; i < _restoredFeatures.Count; i++)
        {
            productIDs[i] = _restoredFeatures[i].Reference;
        }
        if (OnRestoreComplete != null)
        {
            OnRestoreComplete(productIDs);
        }
    }

    void OnRestoreFailed(FailReason _reason)
    {
        // The reason may be that the user has nothing to restore, or for instance a bad connection
        if (OnRestoreComplete != null)
        {
            // A null array tells subscribers the restore failed.
            OnRestoreComplete(null);
        }
    }

    void RedeemURLCodeFound( string _code )
    {
    }
    
    void RedeemURLCodeSuccess( string _code, Offer _offer )
    {
        // Code is valid and reward delivered
        Debug.Log("Redeem Code : " + _code);
        // A URL-redeemed offer goes through the same queue and handling path as an automatic
        // offer.
        BatchRedeemAutomaticOffer(_offer);
    }
}

// Stands in for the Batch SDK (offers, restore, push): no offer arrives unless a test delivers one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Batch
{
    [Flags]
    public enum AndroidNotificationType
    {
        Alert = 1,
        Badge = 2,
        Sound = 4
    }

    public enum FailReason
    {
        UNEXPECTED_ERROR
    }

    public class Config
    {
        public string IOSAPIKey;
        public string AndroidAPIKey;
    }

    public class Feature
    {
        public string Reference { get; set; }
    }

    public class Resource
    {
        public string Reference { get; set; }
        public int Quantity { get; set; }
    }

    public class Offer
    {
        public List<Feature> Features { get; set; }
        public List<Resource> Resources { get; set; }
        public Dictionary<string, string> AdditionalParameters { get; set; }
    }

    public class UnlockModule
    {
        public event Action<Offer> RedeemAutomaticOffer;
        public event Action<List<Feature>> RestoreSuccess;
        public event Action<FailReason> RestoreFailed;
        public event Action<string> RedeemURLCodeFound;
        public event Action<string, Offer> RedeemURLSuccess;

        /// <summary>
        /// Nothing was ever bought, so nothing is restored.
        /// </summary>
        public void Restore()
        {
            if (RestoreSuccess != null)
            {
                RestoreSuccess(new List<Feature>());
            }
        }

        /// <summary>
        /// Called only by a test: an automatic offer arrives.
        /// </summary>
        public void DeliverOffer(Offer _offer)
        {
            if (RedeemAutomaticOffer != null)
            {
                RedeemAutomaticOffer(_offer);
            }
        }
    }

    public class PushModule
    {
        public string GCMSenderID { get; set; }
        public AndroidNotificationType AndroidNotificationTypes { get; set; }

        public void Setup()
        {
        }

        public void DismissNotifications()
        {
        }

        public void ClearBadge()
        {
        }
    }

    public class BatchPlugin : MonoBehaviour
    {
        public UnlockModule Unlock = new UnlockModule();
        public PushModule Push = new PushModule();

        /// <summary>
        /// Ignores the config and starts nothing, unlike the Batch plugin, which starts the SDK
        /// with the platform's API key.
        /// </summary>
        public void StartPlugin(Config _config)
        {
        }
    }
}

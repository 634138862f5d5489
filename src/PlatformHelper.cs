/*
 * During Awake, invokes exactly one inspector-assigned event matching the running player: iOS,
 * Android or Windows Phone 8. Any other platform, the editor included, invokes none.
 */
using UnityEngine;
using PelreVio;

public class PlatformHelper : MonoBehaviour {

    public UnityEngine.Events.UnityEvent ifIOS;
    public UnityEngine.Events.UnityEvent ifAndroid;
    public UnityEngine.Events.UnityEvent ifWP;

    public void Awake()
    {
            switch (Application.platform) 
            {
                case RuntimePlatform.IPhonePlayer:
                    ifIOS.Invoke();
                    break;

                case RuntimePlatform.Android:
                    ifAndroid.Invoke();
                    break;

                case RuntimePlatform.WP8Player:
                    ifWP.Invoke();
                    break;

                default:
                    break;
            }
    }
}

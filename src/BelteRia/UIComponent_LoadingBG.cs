/*
 * Fades the loading background in or out on command and sets the global audio volume each frame to
 * 1 minus the group's alpha, so alpha 0.25 gives volume 0.75.
 */
using UnityEngine;
using Incoming.UIExtension;
using BelteRia.Effect;
using UnityEngine.UI;

namespace BelteRia
{
    public class UIComponent_LoadingBG : UIComponent
    {
        [SerializeField]
        private UIEffect_Alpha refresh;

        public override void ReceiveThisCommand(string _command)
        {
            switch (_command)
            {
                case "fadein":
                    refresh.FadeIn();
                    break;
                case "fadeout":
                    refresh.FadeOut();
                    break;
            }
        }

        private void Update()
        {
            AudioListener.volume = 1- refresh.group.alpha;
        }
    }
}

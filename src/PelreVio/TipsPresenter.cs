/*
 * Fills a text label with a tip each time the object is enabled. With autoFetch set it shows a
 * prefixed public tip, or a loading label when no tip comes back or tips are switched off. Without
 * autoFetch it picks a tip from the player's state, and leaves the text unchanged when no Player
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelreVio
{
    public sealed class TipsPresenter : MonoBehaviour
    {
        [SerializeField] public Text tipsText;
        public bool autoFetch;

        void OnEnable()
        {
            if (autoFetch)
            {
                // With no PELVITIXContainer the text is left as it was.
                if (PELVITIXContainer.instance != null)
                {
                    var tips = PELVITIXContainer.instance.GetTips("Public");
                    // An "ERROR" result falls back to the loading label instead of being
                    // displayed.
                    if (tips != "ERROR" && LoadingController.showtips)
                    {
                        tipsText.text = "<color=#63def7ff>Tips:</color>\n" + tips;
                    }
                    else
                    {
                        tipsText.text = "<color=#63def7ff>LOADING...</color>";
                    }
                }

            }
            else
            {
                if (Player.instance != null)
                {
                    if (Player.instance.curHp > 0)
                    {

                        tipsText.text = PELVITIXContainer.instance.GetTips("Public");
                    }
                    else
                    {
                        // A dead player standing on a ground cube that has a GroundTips component
                        // gets that cube's connected tip, which takes priority over the death
                        // reason.
                        var groundTips =
                            GroundController.instance.GetCurrentGroundCube().GetComponent<GroundTips>();
                        if (groundTips != null)
                        {
                            tipsText.text = PELVITIXContainer.instance.GetTips(groundTips.connectedTipsName);
                        }
                        else
                        {
                            var destReason = Player.instance.deathReason;
                            var tipsName = "Public";
                            // Fall maps to "Fallen" and Injured maps to "Killed", so tip names
                            // differ from the enum names. Any death reason not listed keeps
                            // "Public".
                            switch (destReason)
                            {
                                case Player.DeathReason.Collision:
                                    tipsName = "Collision";
                                    break;
                                case Player.DeathReason.Fall:
                                    tipsName = "Fallen";
                                    break;
                                case Player.DeathReason.Injured:
                                    tipsName = "Killed";
                                    break;
                            }
                            tipsText.text = PELVITIXContainer.instance.GetTips(tipsName);
                        }
                    }
                }
            }
        }
    }
}

/*
 * Fades a CanvasGroup's alpha in or out with a DOTween tween lasting time seconds, switching a
 * connected GameObject on for the fade. Each fade first kills any running tween, so only one tween
 * drives the group at a time. The real-time overloads run the plain fade and then change the
 * update mode of the tween it just created.
 */
using UnityEngine;
using DG.Tweening;

namespace BelteRia.Effect
{
    public class UIEffect_Alpha : MonoBehaviour
    {
        public float time = 0.7f;

        public GameObject connectedObj;
        public CanvasGroup group;

        private Tweener tween;

        public bool isTweening
        {
            get
            {
                // True only while a tween is held and still playing; it turns false once the tween
                // finishes, is killed, or StopTween drops the reference.
                if (tween != null && tween.IsPlaying())
                    return true;
                else
                    return false;
            }
        }

        void OnDestroy()
        {
            StopTween();
        }

        void StopTween()
        {
            if (tween != null)
            {
                // Only a playing tween is killed, but the reference is cleared either way.
                if (tween.IsPlaying())
                    tween.Kill();
                tween = null;
            }
        }

        public void FadeForToggle(bool _value)
        {
            if (_value)
                FadeIn();
            else
                FadeOut();
        }

        public void FadeIn()
        {
            // The object is activated before the tween so the fade can be seen, and alpha is reset
            // to 0 so every fade-in starts from fully transparent.
            connectedObj.SetActive(true);

            StopTween();
            group.alpha = 0;

            tween = DOTween.To(() => { return group.alpha; }, x => { group.alpha = x; }, 1, time);
            tween.OnComplete(
            delegate ()
            {
                connectedObj.SetActive(true);
            });
        }
        public void FadeIn(bool _useRealTime)
        {
            FadeIn();
            // Works only because FadeIn always assigns tween just before this line.
            tween.SetUpdate(_useRealTime);
        } 

        public void FadeOut()
        {
            connectedObj.SetActive(true);

            StopTween();
            group.alpha = 1;
            // Input is blocked during the fade, and the previous interactable state is put back on
            // kill or on completion, so a fade cut short by a new fade still restores it.
            bool preInteractable = group.interactable;

            group.interactable = false;

            tween = DOTween.To(() => { return group.alpha; }, x => { group.alpha = x; }, 0, time);
            tween.OnKill(
            delegate ()
            {
                group.interactable = preInteractable;
            });
            tween.OnComplete(
            delegate ()
            {
                connectedObj.SetActive(false);
                // Alpha goes back to 1 after hiding, so the object is opaque the next time it is
                // shown.
                group.alpha = 1;
                group.interactable = preInteractable;

            });
        }
        public void FadeOut(bool _useRealTime)
        {
            FadeOut();
            tween.SetUpdate(_useRealTime);
        }
    }
}

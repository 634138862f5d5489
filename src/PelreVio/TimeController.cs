/*
 * Owns Unity's global time scale: it sets it directly, tweens it with DOTween, or holds it at zero
 * for a counted number of frames and then restores the earlier value. The single instance is
 * published in Awake, and OnDestroy resets the scale to 1 because Time.timeScale outlives this
 * object.
 */
using UnityEngine;
using DG.Tweening;

namespace PelreVio
{
    public class TimeController : MonoBehaviour
    {
        private const float defaultFixedDeltaTime = 0.02f;

        public static TimeController instance;

        private int freezeFrames;
        private float preTimeScaleBeforeFreeze;

        private Tweener curTimeChangingDescr;

        private void Awake()
        {
            instance = this;
            freezeFrames = 0;
        }

        private void OnDestroy()
        {
            ChangeTimeScale(1f);
            instance = null;
        }


        private void Update()
        {
            // Update still runs while the time scale is 0, so after FreezeFrame(3) the third
            // Update restores the saved scale.
            if (freezeFrames > 0)
            {
                freezeFrames--;
                if(freezeFrames == 0)
                {
                    ChangeTimeScale(preTimeScaleBeforeFreeze);
                }
            }
        }

        public void ChangeTimeScale(float _timeScale)
        {
            Time.timeScale = _timeScale;
        }

        public void ChangeTimeScaleSmoothly(float _timeScale,float _delta)
        {

            if (curTimeChangingDescr != null)
            {
                if (curTimeChangingDescr.IsPlaying())
                {
                    // Killing without completing means the replaced tween's OnComplete callback
                    // never runs.
                    curTimeChangingDescr.Kill(false);
                }
                curTimeChangingDescr = null;
            }

            if(_delta == 0)
            {
                ChangeTimeScale(_timeScale);
                return;
            }

            curTimeChangingDescr = DOTween.To(() => Time.timeScale, ChangeTimeScale, _timeScale, _delta)
                .SetUpdate(true);
        }

        public void ChangeTimeScaleSmoothly(float _timeScale,float _delta,Ease _easeType)
        {
            ChangeTimeScaleSmoothly(_timeScale,_delta);
            if (curTimeChangingDescr != null)
            {
                curTimeChangingDescr.SetEase(_easeType);
            }
        }

        public void ChangeTimeScaleSmoothly(float _timeScale, float _delta,TweenCallback _onCompelete)
        {
            ChangeTimeScaleSmoothly(_timeScale,_delta);
            if (curTimeChangingDescr == null)
            {
                if (_onCompelete != null)
                {
                    _onCompelete();
                }
            }
            else
            {
                curTimeChangingDescr.OnComplete(_onCompelete);
            }
        }

        public void FreezeFrame(int _freezeFrame)
        {
            // The scale is saved only when no freeze is running, since a second freeze would
            // otherwise record 0 and restore to it. The new count replaces any frames still
            // remaining.
            if (freezeFrames == 0)
            {
                preTimeScaleBeforeFreeze = Time.timeScale;
            }
            freezeFrames = _freezeFrame;
            ChangeTimeScale(0);
        }
    }
}

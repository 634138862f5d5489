/*
 * Plays a sweep effect by tweening a float shader property on an image's material and mirroring
 * the value into a second image's fillAmount. Refresh runs the value from -0.5 to 1.5 and
 * RefreshOut from 1.5 to -0.5, each over 0.7 seconds. Awake must run first to cache the property
 * ID and the material. Both calls deactivate this object when the tween completes, and RefreshOut
 * also deactivates the object it is given.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace BelteRia.Effect
{
    public class UIEffect_Refresh : MonoBehaviour
    {
        private int hash;

        [SerializeField]
        private Image img;
        [SerializeField]
        private Image clipImg;

        public bool useUGUIMask;

        public bool realTime;

        private Material mt;

        private Tweener tween;

        #region property
        /// <summary>
        /// The setter writes the shader value and gives the clip image the same fill when
        /// useUGUIMask is set, or its complement otherwise. For example, 0.3 gives a fill of 0.3 or
        /// 0.7, and values outside 0 to 1 clamp at the ends.
        /// </summary>
        private float value
        {
            get
            {
                return mt.GetFloat(hash);
            }
            set
            {
                mt.SetFloat(hash, value);
                if (useUGUIMask)
                {
                    clipImg.fillAmount = value;
                }
                else
                {
                    clipImg.fillAmount = 1 - value;
                }
            }
        }
        #endregion

        #region unity
        void Awake()
        {
            hash = Shader.PropertyToID("_Height");
            // Caches the material whose property the tween drives.
            mt = img.material;
        }

        void OnDestroy()
        {
            StopTween();
        }
        #endregion
        public void Refresh()
        {
            GameObject obj = gameObject;


            // The object is switched on to test whether its parents are active too. If it is still
            // not active in the hierarchy, its old state is restored and no tween starts.
            bool preState = obj.activeSelf;
            obj.SetActive(true);
            if (!obj.activeInHierarchy)
            {
                obj.SetActive(preState);
                return;
            }

            StopTween();
            value = -.5f;

            tween = DOTween.To(() => { return value; }, x => { value = x; }, 1.5f, .7f).OnComplete(
            delegate ()
            {
                gameObject.SetActive(false);
            });

            // Real-time updating is applied only when enabled, so otherwise DOTween's default
            // update mode stays in place.
            if (realTime)
                tween.SetUpdate(realTime);

        }

        public void RefreshOut(GameObject _toBeClose)
        {
            GameObject obj = gameObject;
            
            bool preState = obj.activeSelf;
            obj.SetActive(true);
            if (!obj.activeInHierarchy)
            {
                obj.SetActive(preState);
                return;
            }

            StopTween();
            value = 1.5f;

            tween = DOTween.To(() => { return value; }, x => { value = x; }, -.5f, .7f).OnComplete(
            delegate ()
            {
                gameObject.SetActive(false);
                _toBeClose.SetActive(false);
            });

            if (realTime)
                tween.SetUpdate(realTime);
        }

        public void RefreshByToggle(bool _value)
        {
            // A false toggle does nothing at all; it does not call RefreshOut.
            if (_value)
            {
                Refresh();
            }

        }

        void StopTween()
        {
            if (tween != null)

            {
                if (tween.IsPlaying())
                    tween.Kill();
                tween = null;
            }
        }


    }
}

/*
 * Base for panels that fade through a CanvasGroup. It remaps an incoming alpha so that the trims.x
 * and trims.y margins at the two ends stretch the middle range over full opacity.
 */
using UnityEngine;

namespace Incoming.UIExtension
{
    public class AdvancedFadingPanels : MonoBehaviour
    {
        /// <summary>
        /// 自身在滚动框中的下标
        /// </summary>
        protected int indexInScrollLayout;

        [SerializeField]
        protected CanvasGroup cachedCanvasGroup;

       [SerializeField]
        protected Vector2 trims;

        protected float reversTrimParams;
		protected void Awake ()
        {
            // For example, trims (0.1, 0.2) give a factor of 1/0.7, so an input of 0.1 sets alpha
            // 0 and 0.8 sets 1; trims that add up to 1 divide by zero.
            reversTrimParams = 1f/(1f - trims.x - trims.y);
		}

        public virtual void SetAlpha(float _alphaOrigin)
        {
            cachedCanvasGroup.alpha = (_alphaOrigin - trims.x)*reversTrimParams;
        }

        public virtual void UpdateInfo(int _index, string[] _params)
        {

        }
    }
}

/*
 * An Image whose fillAmount hides the base property: it stores the caller's 0..1 value and passes
 * the base a value remapped into ClampRange. Code holding an Image reference reaches the base
 * property and skips the remap.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Incoming.UIExtension
{
    public class UIImageClampedFilled : Image
    {
        public Vector2 ClampRange;
        public float reversClampRangeMuiltper;
        protected float clampedFillAmount;
        protected override void Awake()
        {
            base.Awake();
            this.reversClampRangeMuiltper = (this.ClampRange.y - this.ClampRange.x) / 1f;
        }
        public new float fillAmount
        {
            get
            {
                return clampedFillAmount;
            }
            set
            {
                clampedFillAmount = value;
                // With ClampRange (0.2, 0.8) the multiplier is 0.6, so 0 maps to 0.2, 0.5 to 0.5
                // and 1 to 0.8.
                value = value * reversClampRangeMuiltper + ClampRange.x;
                base.fillAmount = value;
            }
        }
        public float originalFillAmount
        {
            get
            {
                return base.fillAmount;
            }
        }
    }
}

/*
 * Makes one slider trail another: each value change on the target becomes a goal, and Update moves
 * the trailing slider toward it at speed units per unscaled second, disabling the component on
 * arrival.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Incoming.UIExtension
{
    /// <summary>
    /// 此脚本用于需要变化（数值等）跟随变化的一系列元素
    /// </summary>
    public class AdvancedSliderWithBlur : MonoBehaviour
    {
        public Slider targetSlider, blurSlider;
        float targetValue;

        public float speed = 1;

        public void OnTargetSliderValueChanged(float _newValue)
        {
            if (enabled)
            {
                // A trail still running snaps to its old goal before the new goal is taken.
                blurSlider.value = targetValue;
            }

            targetValue = _newValue;
            enabled = true;
        }

        void Update()
        {
            if (blurSlider.value == targetValue)
            {
                enabled = false;
            }
            else
            {
                blurSlider.value = Mathf.MoveTowards(blurSlider.value, targetValue, speed * Time.unscaledDeltaTime);
            }
        }

    }
}

/*
 * Drives a circular slider: while the mouse button is held, the pointer's angle around a fixed
 * center sets the fill of a UIImageClampedFilled and rotates a thumb to match. A drag starts only
 * when the pointer is within a radius of that center. Once started, it follows the pointer
 * anywhere until the button is released, and OnValueChangingEnd then reports the fill.
 * OnValueChanged fires on each frame where a drag updates the fill. SetValue and AddValue change
 * the fill from code without raising either event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Incoming.UIExtension
{
    public class AdvancedCircleSlider : MonoBehaviour
    {
        /// <summary>
        /// 扇形图片组件
        /// </summary>
        public UIImageClampedFilled imageCircle;
        /// <summary>
        /// 游标
        /// </summary>
        public RectTransform thumbTransform;
        /// <summary>
        /// 可否交互
        /// </summary>
        public bool interactive = true;

        /// <summary>
        /// 游标修正半径
        /// </summary>
        public float radium = 0.5f;

        /// <summary>
        /// 值改变了
        /// </summary>
        public FloatEvent OnValueChanged;
        /// <summary>
        /// 值改变了,触发于滑动结束时,相当于鼠标抬起
        /// </summary>
        public FloatEvent OnValueChangingEnd;
        /// <summary>
        /// 扇形中心
        /// </summary>
        protected Vector2 centerPos;
        /// <summary>
        /// 滑动限制
        /// </summary>
        protected float preDirectionX = 0;
        /// <summary>
        /// 是否滑动游标
        /// </summary>
        protected bool isTouching = false;

        private void Awake()
        {
            // radium starts as a fraction of screen width and is squared so it can be compared
            // with sqrMagnitude; for example, 0.5 on a 1000-pixel-wide screen becomes 500 pixels,
            // stored as 250000.
            radium *= Screen.width;
            radium *= radium;

            // The center is read once from the thumb's position through the camera of the canvas
            // tagged MainCanvas, giving screen pixels to match Input.mousePosition. The thumb must
            // be in its final place by Awake, and the tagged canvas must exist.
            centerPos = GameObject.FindWithTag("MainCanvas").GetComponent<Canvas>().worldCamera.WorldToScreenPoint(thumbTransform.position);
        }

        private void Update()
        {
            if (interactive&&Input.GetMouseButton(0))// mouse down
            {
                Vector2 temp = (Vector2)Input.mousePosition - centerPos;

                if (!isTouching)
                {
                    // While the held pointer is outside the radius nothing happens; the drag
                    // begins on the first frame the pointer is inside it.
                    if (temp.sqrMagnitude > radium)
                    {
                        return;
                    }
                    else
                    {
                        // 第一次点击到,变量为true
                        isTouching = true;
                    }
                }

                // Vector2.Angle gives 0 to 180 degrees from straight down, and mirroring the right
                // side gives a full turn; for example, a pointer to the left gives 90, above gives
                // 180 and to the right gives 270.
                float angle = Vector2.Angle(-Vector2.up, temp);
                if (temp.x > 0)
                {
                    angle = 360 - angle;
                }

                // When x changes sign below the center between frames, the fill is held at 1 or 0
                // instead of jumping to the other end. In that frame the thumb does not move and
                // no event fires.
                if (temp.y < 0)
                {
                    if (preDirectionX > 0 && temp.x < 0)
                    {
                        imageCircle.fillAmount = 1;
                        return;
                    }
                    else if (preDirectionX < 0 && temp.x > 0)
                    {
                        imageCircle.fillAmount = 0;
                        return;
                    }
                }

                // The angle is divided by 360 times the image's multiplier; with a multiplier of
                // 1, 90 degrees gives a fill of 0.25.
                float value = angle / (360f* imageCircle.reversClampRangeMuiltper);

                value = Mathf.Clamp01(value);
                // The stored x is what the bottom-crossing check compares against in the next
                // frame.
                preDirectionX = temp.x;

                imageCircle.fillAmount = value;
                // The thumb angle comes from originalFillAmount; a value of 0.25 gives a z
                // rotation of 90 degrees.
                thumbTransform.eulerAngles = new Vector3(0, 0,180- imageCircle.originalFillAmount * 360f);

                if (OnValueChanged!=null)
                {
                    OnValueChanged.Invoke(imageCircle.fillAmount);
                }
            }
            else
            {
                // GetMouseButtonUp is true only in the frame of release, so the end event fires
                // once per release, including releases where no drag had started.
                if (Input.GetMouseButtonUp(0)&& OnValueChangingEnd!=null)
                {
                    OnValueChangingEnd.Invoke(imageCircle.fillAmount);
                }

                // Resetting to 0 turns off the bottom-crossing check for the first frame of the
                // next drag.
                preDirectionX = 0;
                isTouching = false;
            }
        }
        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="_value"></param>
        public void SetValue(float _value)
        {
            // Values outside 0..1 are clamped to the nearest bound.
            _value = Mathf.Clamp01(_value);

            imageCircle.fillAmount = _value;
            thumbTransform.eulerAngles = new Vector3(0, 0, 180 - imageCircle.originalFillAmount * 360f);
        }

        /// <summary>
        /// 增减值
        /// </summary>
        /// <param name="_value"></param>
        public void AddValue(float _value)
        {
            // Adds to the current fill before clamping; for example, 0.9 plus 0.3 gives 1.
            _value = _value+imageCircle.fillAmount;
            _value = Mathf.Clamp01(_value);

            imageCircle.fillAmount = _value;
            thumbTransform.eulerAngles = new Vector3(0, 0, 180 - imageCircle.originalFillAmount * 360f);
        }
    }
}

/*
 * Mirrors the connected toggle into the animator's IsOn bool and sends a matching show or hide
 * redraw command to the UI. It resyncs on enable and sends hide on disable. Because it also runs
 * in edit mode, Update copies sliderValue into the slider every frame while fading is set.
 */
using UnityEngine;
namespace Incoming.UIExtension
{
    [ExecuteInEditMode]
    public class AdvancedToggleSlider : MonoBehaviour
    {
        [SerializeField]
        protected UnityEngine.UI.Toggle connectedToggle;
        [SerializeField]
        protected UnityEngine.UI.Slider connectedSlider;
        [SerializeField]
        protected Animator attachedAnimator;

        [SerializeField]
        protected float sliderValue;
        [SerializeField]
        protected bool fading;

        private void OnEnable()
        {
            // Reads connectedToggle.isOn through value, so the animator and the UI match the
            // toggle each time this is enabled.
            this.OnConnectedToggleValueChanged(value);
        }
        private void OnDisable()
        {
            MessageExchanger.SendToUI("redraw_dangerview=hide");
        }
        public void Update()
        {
            if (fading && connectedSlider != null)
            {
                connectedSlider.value = sliderValue;
            }
        }
        public bool value { get { return connectedToggle.isOn; } }
        private void OnDestroy()
        {
            connectedSlider = null;
        }

        public void OnConnectedToggleValueChanged(bool _value)
        {
            attachedAnimator.SetBool("IsOn", _value);
            MessageExchanger.SendToUI("redraw_dangerview=" + (_value ? "show" : "hide"));
        }
    }
}

// Stands in for the Unity engine: the UI controls (Button, Toggle, ToggleGroup, Slider, InputField, Dropdown, ScrollRect) with their values and events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// False when it or a CanvasGroup above it is not interactable, as in Unity.
        /// </summary>
        public bool IsInteractable()
        {
            if (!m_Interactable) return false;
            // Unlike Unity, a CanvasGroup set to ignore parent groups does not stop this walk, so
            // groups above it still count.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// A click on an active, interactable button invokes onClick.
        /// </summary>
        public void OnPointerClick(PointerEventData _eventData)
        {
            // The pointer button is ignored in this stub; Unity's Button reacts only to the left
            // button.
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private ToggleGroup m_Group;
        [SerializeField]
        private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        /// <summary>
        /// A change is checked against the group (one of a group that does not allow switching off stays on) and
        /// then sent to onValueChanged.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && IsActive())
                {
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void SetToggleGroup(ToggleGroup _newGroup, bool _setMemberValue)
        {
            ToggleGroup oldGroup = m_Group;
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (_setMemberValue) m_Group = _newGroup;
            if (_newGroup != null && IsActive()) _newGroup.RegisterToggle(this);
            if (_newGroup != null && _newGroup != oldGroup && isOn && IsActive()) _newGroup.NotifyToggleOn(this);
        }

        private void OnEnable()
        {
            SetToggleGroup(m_Group, false);
        }

        private void OnDisable()
        {
            SetToggleGroup(null, false);
        }

        public void OnPointerClick(PointerEventData _eventData)
        {
            // As with Button, any pointer button flips the toggle here, where Unity takes only the
            // left button.
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;
        [NonSerialized]
        private List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        public void NotifyToggleOn(Toggle _toggle)
        {
            // A toggle that is not in this group is not rejected in this stub, while Unity throws
            // ArgumentException for it.
            foreach (Toggle t in toggles.ToArray())
            {
                if (t != _toggle) t.isOn = false;
            }
        }

        public void RegisterToggle(Toggle _toggle)
        {
            if (!toggles.Contains(_toggle)) toggles.Add(_toggle);
        }

        public void UnregisterToggle(Toggle _toggle)
        {
            toggles.Remove(_toggle);
        }

        public bool AnyTogglesOn()
        {
            return toggles.Find(t => t.isOn) != null;
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles.FindAll(t => t.isOn);
        }

        public void SetAllTogglesOff()
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle t in toggles.ToArray()) t.isOn = false;
            m_AllowSwitchOff = oldAllowSwitchOff;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_MinValue;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private bool m_WholeNumbers;
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value); }
        }

        /// <summary>
        /// Kept between minValue and maxValue (rounded when wholeNumbers); a change is sent to onValueChanged.
        /// </summary>
        public float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        private void Set(float _input)
        {
            float newValue = Mathf.Clamp(_input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) newValue = Mathf.Round(newValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = string.Empty;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>
        /// A change is sent to onValueChanged.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v) return;
                m_Text = v;
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData(string _text)
            {
                text = _text;
            }
        }

        [SerializeField]
        private int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>
        /// As in Unity, a new value is kept within the options and sent to onValueChanged; with no options it is
        /// ignored.
        /// </summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<string> _options)
        {
            foreach (string o in _options) options.Add(new OptionData(o));
        }
    }

    /// <summary>
    /// A drag moves the content with the finger along the axes it scrolls on; there is no elasticity or inertia.
    /// </summary>
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        /// <summary>
        /// Unlike Unity, these are plain fields: setting them does not move the content, and a drag
        /// does not update them.
        /// </summary>
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;

        public void OnDrag(PointerEventData _eventData)
        {
            if (content != null && IsActive())
                content.anchoredPosition += new Vector2(horizontal ? _eventData.delta.x : 0f, vertical ? _eventData.delta.y : 0f);
        }
    }
}

/*
 * Binds one setting key to a Slider or, when no slider is assigned, a Dropdown, showing
 * GameSetting's description text and writing every change back through GameSetting.ChangeSettings.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class GameSettingSlider : MonoBehaviour
{
    public Slider slider;
    public Dropdown dropDown;
    public Text value;
    public string referencedKey;
    private int cachedValue = -1;


	// Use this for initialization
	void Start ()
    {
        // GameSetting.Awake must have filled the settings dictionary before this Start runs.
        cachedValue = GameSetting.GetValue(referencedKey);
        if(slider!=null)
        {
            // The value is set before the listener is added, so this initial assignment does not
            // trigger ChangeSettings.
            slider.value = (float)cachedValue;
            value.text = GameSetting.GetDescribe(referencedKey, cachedValue);
            slider.onValueChanged.AddListener(OnValueChanged);
        }
        else
        {
            dropDown.value = cachedValue;
            value.text = GameSetting.GetDescribe(referencedKey, cachedValue);
            dropDown.onValueChanged.AddListener(OnDropDownValueChanged);
        }
	}

    void OnDestroy()
    {
        slider = null;
        value = null;
    }

    public void OnValueChanged(float _value)
    {
        // Slider values are truncated, e.g. 2.7 becomes 2.
        cachedValue = (int)_value;
        value.text = GameSetting.GetDescribe(referencedKey, cachedValue);
        GameSetting.ChangeSettings(referencedKey,cachedValue);
    }
    public void OnDropDownValueChanged(int _value)
    {
        cachedValue = _value;
        value.text = GameSetting.GetDescribe(referencedKey, cachedValue);
        GameSetting.ChangeSettings(referencedKey, cachedValue);
    }
}

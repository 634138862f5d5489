/*
 * Loads integer settings from PlayerPrefs into a static dictionary at Awake, applies them, and
 * keeps the object across scenes. Keys and defaults come from two serialized arrays matched by
 * index. ChangeSettings stores each change in the dictionary and in PlayerPrefs, then applies
 * frame rate, resolution and music volume to the engine; other keys are only stored. GetDescribe
 * turns a stored value into display text for the settings UI.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public sealed class GameSetting : MonoBehaviour
{
    [SerializeField]
    private string[] settingKeys ;
    [SerializeField]
    private int[] defaultValues;

    public static Dictionary<string, int> settings;
    public const string setting_music = "Music";
    public const string setting_shadow = "Shadow";
    public const string setting_screeneffect = "Screen Effect";
    public const string setting_resolution = "Resolution";
    public const string setting_framerate = "Frame Rate";
    public const string setting_anglur = "Swipe Angle";

    public static int GetValue(string _key)
    {
        return settings[_key];
    }

    public static string GetDescribe(string _key,int _value)
    {
        switch (_key)
        {
            case setting_framerate:
                return _value.ToString() + "FPS";
            case setting_screeneffect:
                return _value == 1 ? "On" : "Off";
            case setting_shadow:
                return _value == 1 ? "On" : "Off";
            case setting_resolution:
                // The level maps to a quarter-step scale: 0 gives 25%, 1 gives 50%, 3 gives 100%,
                // and higher levels clamp to 100%. With a 1920x1080 start resolution, level 1
                // reads 960 x 540.
                float res_Value = 0.25f * (_value + 1);
                res_Value = Mathf.Clamp(res_Value, 0.25f, 1f);
                return (int)(defaultResolution.width * res_Value) + " x " + (int)(defaultResolution.height * res_Value);
            case setting_anglur:
                return _value.ToString() + " DEG";
            case setting_music:
                // Stored as 0 to 100; 75 becomes 0.75 and is formatted as a percentage with two
                // decimals.
                return (_value / 100f).ToString("p2");
            default:
                return "Wrong Key";
        }
    }


    private static Resolution defaultResolution;
    void Awake()
    {
        // Index 2 of defaultValues is overwritten with a resolution level: 0 on OpenGL ES 2
        // devices, otherwise 1.
        int resolutionLevel = SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2 ? 0 : 1;
        defaultValues[2] = resolutionLevel;
        // Captured before any SetResolution call, so every level scales from the resolution at
        // startup rather than from the last one set.
        defaultResolution = Screen.currentResolution;
        DontDestroyOnLoad(gameObject);
        settings = new Dictionary<string, int>(settingKeys.Length);
        for (int i = 0; i < settingKeys.Length; i++)
        {
            // A value already saved in PlayerPrefs wins over its default; a duplicate key in
            // settingKeys would make Add throw.
            settings.Add(settingKeys[i], PlayerPrefs.GetInt(settingKeys[i], defaultValues[i]));
            ChangeSettings(settingKeys[i], settings[settingKeys[i]]);
        }
    }

    public static void ChangeSettings(string _key,int _value)
    {
        settings[_key] = _value;
        PlayerPrefs.SetInt(_key, _value);
        switch (_key)
        {
            case setting_framerate:
                SetFrameRate(_value);
                break;
            case setting_resolution:
                SetResolution(_value);
                break;
            case setting_music:
                SetMusic(_value);
                break;
        }
    }

  private static  void SetMusic(int _value)
    {
        MasterAudio.PlaylistMasterVolume = _value / 100f;
    }

    private static void SetResolution(int _level)
    {
        float res_Value = 0.25f * (_level + 1);
        res_Value = Mathf.Clamp(res_Value, 0.25f, 1f);

        Screen.SetResolution((int)(defaultResolution.width *res_Value),(int)(defaultResolution.height *res_Value) , true);
        Canvas.ForceUpdateCanvases();
    }

    private static void SetFrameRate(int _value)
    {
        Application.targetFrameRate = _value;
    }
}

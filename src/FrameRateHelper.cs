/*
 * Runs a single frame-rate test on the first launch only, averaging frames over about three
 * seconds after the second frame. If the average is under 45 fps and the native layer exists, it
 * may pause the game, then shows a native alert. Its click handler lowers the resolution on dense
 * screens, or the shadows and lighting on other screens, when the first button is chosen.
 */
using UnityEngine;
using PelreVio;
using BelteRia;
using Incoming.SDK;
using System;

public class FrameRateHelper : MonoBehaviour {

    long counter;
    DateTime startup;
    float firstFrameCost;
	// Use this for initialization
	void Start ()
    {
        // A missing key reads as 0, so only the first launch measures; the flag is written and
        // saved at once, so every later launch disables this component here.
        bool shouldCheck = (PlayerPrefs.GetInt("FrameDebugger", 0) == 0) ? true : false;
        PlayerPrefs.SetInt("FrameDebugger", 1);
        PlayerPrefs.Save();
        if(!shouldCheck) enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
        counter++;
        // Timing starts from the second frame, and firstFrameCost holds the level time at that
        // point, so the three-second window below is measured from there.
        if(counter == 2)
        {
            startup = DateTime.Now;
            firstFrameCost = Time.timeSinceLevelLoad;
        }

        if(Time.timeSinceLevelLoad - firstFrameCost > 3f)
        {
            // For example, 180 frames counted over 3.0 seconds of wall-clock time gives 60 fps,
            // which needs no alert.
            float averageFPS = ((float)counter) / (float)(DateTime.Now - startup).TotalSeconds;
            if(averageFPS < 45 && Native.instance != null)
            {
                // The game is only paused when no tutorial is running and the UI raycaster is
                // absent or off.
                if(EducationInfo.instance == null || EducationInfo.instance.isEducating == false)
                {
                    if(UIController.instance == null || UIController.instance.rayCaster.enabled == false)
                    {
                        MessageExchanger.SendToSystem("pause");
                    }
                }
                Incoming.SDK.Native.instance.ShowAlert("Performance Tip", "Game does not run smooth on your device. \nYou can lower the graphics settings to get a better experiences and save lots of battery.\nYou can change settings whenerver you want in setting panels. \nDo you want to change now?", "Yes", "No", null);
                // The handler unsubscribes itself on its first call, so each alert gets one
                // response.
                Incoming.SDK.Native.OnAlertViewClicked += OnAlertViewClicked;
            }

            // The component is disabled after this single check whether or not the alert was
            // shown.
            enabled = false;
        }
	}

    void OnAlertViewClicked (int _index)
    {
        Native.OnAlertViewClicked -= OnAlertViewClicked;
        // Index 0 is the first button, labelled "Yes".
        if(_index == 0)
        {
            if(Screen.dpi > 326f)
            {
                // For example, 500 dpi gives a ratio of 0.652 and resolution level 1, while 700
                // dpi gives 0.466 and level 0.
                float ratio = (326f / Screen.dpi);
                if(ratio < 0.5f)
                {
                    GameSetting.ChangeSettings("Resolution", 0);
                }
                else if(ratio < 0.75f)
                {
                    GameSetting.ChangeSettings("Resolution", 1);
                }
                else
                {
                    GameSetting.ChangeSettings("Resolution", 2);
                }
            }
            else
            {
                GameSetting.ChangeSettings("Shadow", 0);
                // The main light stays on with shader LOD 600 only when curStarID is 1 and the
                // Shadow setting reads 1; every other case turns the light off and caps the LOD at
                // 300.
                bool isStory = (PELVITIXContainer.instance.curStarID == 1) ? true : false;
                Light main = GameObject.FindWithTag("Light").GetComponent<Light>();
                if(isStory && GameSetting.GetValue("Shadow") == 1)
                {
                    main.enabled = true;
                    Shader.globalMaximumLOD = 600;
                }
                else
                {
                    main.enabled = false;
                    Shader.globalMaximumLOD = 300;
                }
            }
        }
    }
}

/*
 * Lets Escape click a button. Only the most recently enabled instance reacts, half a second of
 * unscaled time after it was enabled, and only while the UI is idle. The static list works as a
 * stack, pushed in OnEnable and popped in OnDisable.
 */
using UnityEngine;
using BelteRia;
using UnityEngine.UI;
using System.Collections.Generic;
using PelreVio;

public class UiBackspaceKey : MonoBehaviour 
{
    private const float leastTime = 0.5f;
    private float timer = 0f;

    /// <summary>
    /// 以启用顺序记录每一个可用的 Backspace Key
    /// </summary>
    private static List<UiBackspaceKey> backspacekey = new List<UiBackspaceKey>();

    void OnEnable()
    {
        if (!backspacekey.Contains(this)) 
        {
            backspacekey.Add(this);
        }
        timer = 0;
    }
    void OnDisable()
    {
        backspacekey.Remove(this);
    }
	
    void Update () 
    {
        timer += Time.unscaledDeltaTime;
        // Unscaled time keeps the delay working when timeScale is zero.
        if (timer < leastTime)
            return;
        //获取按键输入
        if (backspacekey.Count > 0)
        {
            // The last entry is the newest enabled key, so closing a top window hands Escape back
            // to the key below it.
            if (backspacekey [backspacekey.Count - 1] == this)
            {
                // Escape is ignored while the raycaster is off, during a syncing view, during
                // education, or while any window is showing.
                if (Input.GetKeyDown(KeyCode.Escape)
                    && UIController.instance != null 
                    && UIController.instance.rayCaster.enabled
                    && !UIController.instance.isInSyncingView()
                    && EducationInfo.instance != null && !EducationInfo.instance.isEducating
                    && !UIController.instance.isShowingAnyWindow())
                {
                    Button button = GetComponent<Button>();
                    // Clicks only when this object's Button is active, enabled and interactable.
                    if (button != null && button.gameObject.activeSelf && button.enabled && button.interactable)
                    {
                        button.onClick.Invoke();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops every key; an instance joins the list again only on its next OnEnable.
    /// </summary>
    public static void Clear()
    {
        backspacekey.Clear();
    }

}

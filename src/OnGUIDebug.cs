/*
 * Collects log lines in a static string shared by all instances and draws them on every GUI pass
 * inside a vertically scrolling label.
 */
using UnityEngine;

public class OnGUIDebug : MonoBehaviour {

    private static string infos;

    private Vector2 scroll;

    public static void Log(string _message)
    {
        infos += _message + "\n";
    }

    private void OnGUI()
    {
        scroll = GUILayout.BeginScrollView(scroll, false, true);
        GUILayout.Label(infos);
        GUILayout.EndScrollView();
    }
}

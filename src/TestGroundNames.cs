/*
 * Exposes the most recently awakened instance through a static field that is cleared on destroy,
 * so other code can set its label through ChangeName.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestGroundNames : MonoBehaviour {

    public static TestGroundNames instance;

    public Text text;


    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeName(string _name)
    {
        text.text = _name;
    }

    public void OnClick()
    {

    }
}

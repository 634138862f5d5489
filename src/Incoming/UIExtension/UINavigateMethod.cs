using UnityEngine.UI;

namespace Incoming.UIExtension
{
    /// <summary>
    /// One way from a UINavigatePage to a neighbour page: the button to click, or when it is
    /// null the toggle to switch on.
    /// </summary>
    [System.Serializable]
    public struct UINavigateMethod
    {
        public Button clickButton;
        public Toggle clickToggle;
        public UINavigatePage page;
    }
}

// Stands in for the Login scene: the login page's controller, its window, form and cached-account list.
using BelteRia;
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;
using static UnityPlayer.Build;

namespace UnityPlayer
{
    public static class LoginScene
    {
        [Scene("Login")]
        private static void Setup()
        {
            Transform canvas = new GameObject("Canvas", typeof(Canvas)).transform;
            UIController_LoginPage page = canvas.gameObject.AddComponent<UIController_LoginPage>();

            UIComponent_Login login = Add<UIComponent_Login>("Login", canvas);
            Set(page, "panelLogin", login);
            Set(login, "objButtonHasRecord", QuickLoginButton(login, "HasRecord", "quicklogin=~"));
            Set(login, "objButtonNoRecord", QuickLoginButton(login, "NoRecord", "quicklogin=@"));
            Set(page, "panelWindow", Add<UIComponent_Window>("Window", canvas));

            UIComponent_AccountSelectionList list = Add<UIComponent_AccountSelectionList>("Accounts", canvas);
            AdvancedScrollLayout layout = Add<AdvancedScrollLayout>("List", list.transform);
            layout.layoutType = AdvancedScrollLayout.LayoutType.Vertical;
            layout.content = Node("Content", layout.transform);
            layout.template = Add<UIComponent_AccountSelectionNode>("Account", layout.transform, false).gameObject;
            Set(list, "list", layout);
            Set(page, "listAccountCaches", list);
        }

        // The has-record and no-record buttons quick-login with the selected cached account or offline.
        private static GameObject QuickLoginButton(UIComponent _login, string _name, string _command)
        {
            return Button(_name, _login.transform, () => _login.BroadCastCommand(_command)).gameObject;
        }
    }
}

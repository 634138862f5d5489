// Stands in for the Login scene: the login page's controller, its window, form and cached-account list.
using System.Reflection;
using BelteRia;
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;

namespace UnityPlayer
{
    public static class LoginScene
    {
        [Scene("Login")]
        private static void Build()
        {
            GameObject canvas = new GameObject("Canvas", typeof(Canvas));
            UIController_LoginPage page = canvas.AddComponent<UIController_LoginPage>();

            UIComponent_Login login = Child(canvas, "Login").AddComponent<UIComponent_Login>();
            Set(page, "panelLogin", login);
            Set(login, "objButtonHasRecord", QuickLoginButton(login, "HasRecord", "quicklogin=~"));
            Set(login, "objButtonNoRecord", QuickLoginButton(login, "NoRecord", "quicklogin=@"));
            Set(page, "panelWindow", Child(canvas, "Window").AddComponent<UIComponent_Window>());

            GameObject accounts = Child(canvas, "Accounts");
            UIComponent_AccountSelectionList list = accounts.AddComponent<UIComponent_AccountSelectionList>();
            GameObject scroll = Child(accounts, "List");
            AdvancedScrollLayout layout = scroll.AddComponent<AdvancedScrollLayout>();
            layout.layoutType = AdvancedScrollLayout.LayoutType.Vertical;
            layout.content = Child(scroll, "Content");
            layout.content.AddComponent<RectTransform>();
            layout.template = Child(scroll, "Account");
            layout.template.AddComponent<RectTransform>();
            layout.template.AddComponent<UIComponent_AccountSelectionNode>();
            layout.template.SetActive(false);
            Set(list, "list", layout);
            Set(page, "listAccountCaches", list);
        }

        // The has-record and no-record buttons quick-login with the selected cached account or offline.
        private static GameObject QuickLoginButton(UIComponent _login, string _name, string _command)
        {
            GameObject go = Child(_login.gameObject, _name);
            go.AddComponent<Button>().onClick.AddListener(() => _login.BroadCastCommand(_command));
            return go;
        }

        private static GameObject Child(GameObject _parent, string _name)
        {
            GameObject go = new GameObject(_name);
            go.transform.SetParent(_parent.transform, false);
            return go;
        }

        private static void Set(object _target, string _field, object _value)
        {
            _target.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(_target, _value);
        }
    }
}

// Stands in for the phone's OS services behind Incoming.SDK: alert views, local notifications, sharing, links, analytics.
using System;

namespace PlatformServices
{
    /// <summary>
    /// Prints each request on standard output. An alert waits for <see cref="ClickAlert"/>, which
    /// the host calls on the typed command "alert &lt;index&gt;".
    /// </summary>
    public static class PlatformDevice
    {
        private static Action<int> alertClicked;

        public static void ShowAlert(string _title, string _message, string[] _buttons, Action<int> _clicked)
        {
            alertClicked = _clicked;
            Console.WriteLine("[Alert] " + _title + ": " + _message);
            for (int i = 0; i < _buttons.Length; i++)
            {
                Console.WriteLine("[Alert] " + i + " " + _buttons[i]);
            }
        }

        public static bool ClickAlert(int _index)
        {
            Action<int> clicked = alertClicked;
            alertClicked = null;
            if (clicked == null)
            {
                return false;
            }
            clicked(_index);
            return true;
        }

        public static void ScheduleNotification(DateTime _time, string _title, string _body)
        {
            Console.WriteLine("[Notification] " + _time.ToString("s") + " " + _title + ": " + _body);
        }

        public static void ClearNotifications()
        {
            Console.WriteLine("[Notification] cleared");
        }

        public static void Share(string _text, string _url, string _file)
        {
            Console.WriteLine("[Share] " + _text + " " + _url + " " + _file);
        }

        public static void CancelShare()
        {
            Console.WriteLine("[Share] cancelled");
        }

        public static void OpenURL(string _url)
        {
            Console.WriteLine("[OpenURL] " + _url);
        }

        public static void OpenStorePage()
        {
            Console.WriteLine("[Store] product page");
        }

        public static void LogEvent(string _name, object[] _params)
        {
            Console.WriteLine("[Analytics] " + _name + " " + string.Join(",", _params));
        }

        public static void RequestPermission()
        {
            Console.WriteLine("[Permission] notifications");
        }
    }
}

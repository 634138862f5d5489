// Stands in for the Unity engine: Debug (log lines to standard output, errors to standard error) and Input (set by the host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Debug
    {
        public static void Log(object _message)
        {
            Console.Out.WriteLine(_message);
        }

        public static void LogWarning(object _message)
        {
            Console.Out.WriteLine("Warning: " + _message);
        }

        public static void LogError(object _message)
        {
            Console.Error.WriteLine("Error: " + _message);
        }

        public static void LogException(Exception _exception)
        {
            Console.Error.WriteLine("Exception: " + _exception);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Return = 13,
        A = 97
    }

    public sealed class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static bool mouseHeld;
        private static bool mouseWasHeld;
        private static bool mouseNow;

        public static Vector3 mousePosition;

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            mouseHeld = mouseWasHeld = mouseNow = false;
            mousePosition = Vector3.zero;
        }

        // Keys pressed since the last frame are down for this frame only; the mouse edges compare with the last frame.
        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            mouseWasHeld = mouseNow;
            mouseNow = mouseHeld;
        }

        public static bool GetKeyDown(KeyCode _key)
        {
            return down.Contains(_key);
        }

        public static bool GetMouseButton(int _button)
        {
            // Only button 0 is ever reported as held or changing, unlike Unity, which also tracks
            // the right and middle buttons.
            return _button == 0 && mouseNow;
        }

        public static bool GetMouseButtonDown(int _button)
        {
            return _button == 0 && mouseNow && !mouseWasHeld;
        }

        public static bool GetMouseButtonUp(int _button)
        {
            return _button == 0 && !mouseNow && mouseWasHeld;
        }

        /// <summary>
        /// A held mouse counts as one touch in this stub, whereas Unity's touchCount counts only
        /// real touches.
        /// </summary>
        public static int touchCount { get { return mouseNow ? 1 : 0; } }
    }
}

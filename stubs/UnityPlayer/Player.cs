// Stands in for the Unity player: boots the game, runs its frames and acts on typed lines.
// Scene setups live in Scenes/<Scene>.cs, one file a scene: a static method marked [Scene("StartMenu")] builds that scene's
// objects, and one marked [Prefab("Players/Allen")] returns the GameObject template that Resources.Load gives for that path.
// Boot registers every marked method of this assembly with UnityEngine.EngineHost. Tests drive a Player in-process:
// Player.Boot(dataDir), Run("send go_play=1_1"), Frames(n), ScreenLines().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityPlayer
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SceneAttribute : Attribute
    {
        public readonly string name;

        public SceneAttribute(string _name)
        {
            name = _name;
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class PrefabAttribute : Attribute
    {
        public readonly string path;

        public PrefabAttribute(string _path)
        {
            path = _path;
        }
    }

    public class Player
    {
        public TextWriter output = Console.Out;

        public bool HasQuit { get { return EngineHost.quit; } }

        // Starts the game afresh: persistentDataPath is dataDir, Resources reads src/Resources, scene 0 is loaded.
        public static Player Boot(string _dataDir)
        {
            EngineHost.Reset(Path.GetFullPath(_dataDir), Path.Combine(RepositoryRoot(), "src", "Resources"));
            ResetStatics(typeof(PelreVio.PELVITIXContainer).Assembly);
            EngineHost.sceneSetups.Clear();
            EngineHost.prefabSetups.Clear();
            foreach (Type t in typeof(Player).Assembly.GetTypes())
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    foreach (SceneAttribute s in m.GetCustomAttributes<SceneAttribute>())
                        EngineHost.sceneSetups[s.name] = (Action)m.CreateDelegate(typeof(Action));
                    foreach (PrefabAttribute p in m.GetCustomAttributes<PrefabAttribute>())
                        EngineHost.prefabSetups[p.path] = (Func<GameObject>)m.CreateDelegate(typeof(Func<GameObject>));
                }
            }
            EngineHost.LoadScene(EngineHost.scenes[0]);
            Player player = new Player();
            player.Frames(1);
            return player;
        }

        // A boot is a new process for the game: the static fields of its scripts (singletons, event listeners, registries)
        // start again from their initial values, a collection as a fresh empty one of its type.
        private static Dictionary<FieldInfo, object> initialStatics;

        private static void ResetStatics(Assembly _game)
        {
            if (initialStatics == null)
            {
                initialStatics = new Dictionary<FieldInfo, object>();
                foreach (Type t in _game.GetTypes())
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!t.ContainsGenericParameters && !f.IsLiteral && !f.IsInitOnly)
                            initialStatics[f] = f.GetValue(null);
                    }
                }
            }
            foreach (KeyValuePair<FieldInfo, object> s in initialStatics)
            {
                object v = s.Value;
                if (v != null && !(v is string) && !v.GetType().IsValueType && v.GetType().GetConstructor(Type.EmptyTypes) != null)
                    v = Activator.CreateInstance(v.GetType());
                s.Key.SetValue(null, v);
            }
        }

        // The folder holding Game.sln, looked for above this program and above the working folder.
        private static string RepositoryRoot()
        {
            foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
                        return d.FullName;
                }
            }
            return Directory.GetCurrentDirectory();
        }

        public void Frames(int _count)
        {
            for (int i = 0; i < _count && !EngineHost.quit; i++)
                EngineHost.Frame();
        }

        public void Wait(float _seconds)
        {
            Frames(Math.Max(1, (int)Math.Ceiling(_seconds / EngineHost.frameStep - 0.001)));
        }

        // Acts on one typed line and runs at least one frame; false once the game has quit.
        public bool Run(string _line)
        {
            string[] parts = _line.Trim().Split(new char[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            try
            {
                switch (parts[0])
                {
                    case "send":
                        MessageExchanger.SendToSystem(arg);
                        break;
                    case "click":
                        Click(arg);
                        break;
                    case "type":
                        TypeText(arg);
                        break;
                    case "drag":
                        Drag(arg);
                        break;
                    case "wait":
                        Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                        return !EngineHost.quit;
                    case "screen":
                        foreach (string line in ScreenLines())
                            output.WriteLine(line);
                        break;
                    case "key":
                        EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                        break;
                    case "quit":
                        // as on the phone, the game loses the focus before it ends
                        EngineHost.SendToAll("OnApplicationFocus", false);
                        Application.Quit();
                        break;
                    case "alert":
                        // presses that button of the phone's alert view (stubs/Plugins/Platform)
                        PlatformServices.PlatformDevice.ClickAlert(int.Parse(arg));
                        break;
                    case "swipe":
                    case "tap":
                    case "doubletap":
                        // One finger at the screen centre: EasyTouch's events now, the mouse button held in the next frame.
                        Vector2 at = new Vector2(Screen.width, Screen.height) * 0.5f;
                        EngineHost.SetMouse(true, at);
                        if (parts[0] == "swipe")
                            EasyTouch.RaiseSwipe((EasyTouch.SwipeType)Enum.Parse(typeof(EasyTouch.SwipeType), arg, true));
                        else
                            EasyTouch.RaiseTap(at, parts[0] == "doubletap");
                        break;
                    case "":
                        break;
                    default:
                        output.WriteLine("unknown command: " + parts[0]);
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Frames(1);
            EngineHost.SetMouse(false, Input.mousePosition);
            return !EngineHost.quit;
        }

        // Clicks what is at the path, as a tap on it would: a Button's onClick, a Toggle flips.
        public void Click(string _path)
        {
            GameObject go = Find(_path);
            IPointerClickHandler[] handlers = go == null ? new IPointerClickHandler[0] : go.GetComponents<IPointerClickHandler>();
            if (handlers.Length == 0)
                output.WriteLine("nothing to click at " + _path);
            foreach (IPointerClickHandler h in handlers)
                h.OnPointerClick(new PointerEventData(null));
        }

        // "type <path> <text>": enters the text into the InputField at the path and ends the edit, as typing and leaving it would;
        // on a Slider, moves it to that value. The path is the shortest start of the line that names an object.
        public void TypeText(string _arg)
        {
            int cut = _arg.IndexOf(' ');
            while (cut > 0 && Find(_arg.Substring(0, cut)) == null)
                cut = _arg.IndexOf(' ', cut + 1);
            string path = cut > 0 ? _arg.Substring(0, cut) : _arg, text = cut > 0 ? _arg.Substring(cut + 1) : string.Empty;
            GameObject go = Find(path);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            Slider slider = go == null ? null : go.GetComponent<Slider>();
            if (field != null)
            {
                field.text = text;
                field.onEndEdit.Invoke(field.text);
            }
            else if (slider != null)
                slider.value = float.Parse(text, CultureInfo.InvariantCulture);
            else
                output.WriteLine("nothing to type into at " + path);
        }

        // "drag <path> <dx> <dy>": one finger drags that many pixels over a few frames, through the object's drag handlers.
        public void Drag(string _arg)
        {
            string[] parts = _arg.Split(' ');
            int n = parts.Length;
            GameObject go = n < 3 ? null : Find(string.Join(" ", parts, 0, n - 2));
            if (go == null || go.GetComponents<IBeginDragHandler>().Length + go.GetComponents<IDragHandler>().Length == 0)
            {
                output.WriteLine("nothing to drag at " + _arg);
                return;
            }
            const int steps = 5;
            Vector2 step = new Vector2(float.Parse(parts[n - 2], CultureInfo.InvariantCulture), float.Parse(parts[n - 1], CultureInfo.InvariantCulture)) / steps;
            PointerEventData e = new PointerEventData(EventSystem.current);
            e.position = new Vector2(Screen.width, Screen.height) * 0.5f;
            foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>())
                h.OnBeginDrag(e);
            for (int i = 0; i < steps; i++)
            {
                e.delta = step;
                e.position += step;
                foreach (IDragHandler h in go.GetComponents<IDragHandler>())
                    h.OnDrag(e);
                Frames(1);
            }
            foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>())
                h.OnEndDrag(e);
        }

        // GameObject.Find, where a last segment "name[n]" is the n-th (from 0) active child of that name, as rows made from one template are.
        public static GameObject Find(string _path)
        {
            int open = _path.EndsWith("]") ? _path.LastIndexOf('[') : -1;
            int slash = _path.LastIndexOf('/');
            if (open <= slash)
                return GameObject.Find(_path);
            GameObject parent = GameObject.Find(_path.Substring(0, slash));
            string name = _path.Substring(slash + 1, open - slash - 1);
            int index = int.Parse(_path.Substring(open + 1, _path.Length - open - 2));
            for (int i = 0; parent != null && i < parent.transform.childCount; i++)
            {
                GameObject child = parent.transform.GetChild(i).gameObject;
                if (child.name == name && child.activeInHierarchy && index-- == 0)
                    return child;
            }
            return null;
        }

        // The active Text contents of the scene, one "path: text" a line.
        public List<string> ScreenLines()
        {
            List<string> lines = new List<string>();
            foreach (GameObject go in EngineHost.Objects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Text t in go.GetComponents<Text>())
                {
                    if (t.enabled)
                        lines.Add(PathOf(go.transform) + ": " + t.text);
                }
            }
            return lines;
        }

        public static string PathOf(Transform _t)
        {
            return _t.parent == null ? _t.name : PathOf(_t.parent) + "/" + _t.name;
        }
    }
}

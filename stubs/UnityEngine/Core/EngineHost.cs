// Stands in for the Unity player's engine side: the API the host program (stubs/UnityPlayer) drives the engine by.
//   Reset(dataPath, resourcesRoot)  forgets every object and asset and restarts the clock (persistentDataPath, Resources root).
//   scenes                          the build order; Application.LoadLevel(int) indexes it.
//   sceneSetups[name] = Action      builds a scene's objects; a scene without one loads empty.
//   prefabSetups[path] = Func<GameObject>  builds the template that Resources.Load<GameObject>(path) returns (built once, never active).
//   LoadScene(name)                 loads at the start of the next frame, as Application.LoadLevel does.
//   Frame()                         runs one frame of frameStep seconds: scene load, Start, FixedUpdate, Update, coroutines,
//                                   Invoke timers, LateUpdate, trigger checks, end-of-frame coroutines, pending destroys.
//   quit                            set by Application.Quit; the host stops.
//   FillFields(root)                fills each null serialized Component/GameObject field of the scripts under root with a fresh
//                                   child carrying that type, and each null serialized UnityEvent with a new, empty event;
//                                   it runs by itself after every scene and prefab setup.
//   PressKey / SetMouse             the input that Input reports in the next frame.
//   SendToAll(message, arg)         sends an application message (e.g. OnApplicationFocus(false)) to every awake script.
//   Objects()                       the live objects, in creation order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Each frame advances the clock by this fixed step. Unity's frame time instead follows the
        /// real clock.
        /// </summary>
        public const float frameStep = 1f / 30f;
        public static readonly List<string> scenes = new List<string> { "FileCheck", "Login", "LoadingPage", "StartMenu", "1", "Maker" };
        public static readonly Dictionary<string, Action> sceneSetups = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Func<GameObject>> prefabSetups = new Dictionary<string, Func<GameObject>>();
        public static string persistentDataPath = "PlayerData";
        public static string resourcesRoot = "src/Resources";
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quit;

        internal static string loadedLevelName = string.Empty;
        internal static int loadedLevel = -1;
        internal static readonly List<Collider> colliders = new List<Collider>();
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<SceneLoad> sceneLoads = new List<SceneLoad>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        private static List<GameObject> built;
        private static int buildingAsset;

        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        private class SceneLoad
        {
            public string name;
            public bool additive;
            public AsyncOperation operation;
        }

        public static void Reset(string _persistentDataPath, string _resourcesRoot)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            scripts.Clear();
            colliders.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            sceneLoads.Clear();
            prefabs.Clear();
            built = null;
            buildingAsset = 0;
            quit = false;
            loadedLevelName = string.Empty;
            loadedLevel = -1;
            persistentDataPath = _persistentDataPath;
            resourcesRoot = _resourcesRoot;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.Reset();
        }

        public static List<GameObject> Objects()
        {
            return new List<GameObject>(objects);
        }

        public static void LoadScene(string _name)
        {
            LoadScene(_name, false, null);
        }

        internal static void LoadScene(string _name, bool _additive, AsyncOperation _operation)
        {
            sceneLoads.Add(new SceneLoad { name = _name, additive = _additive, operation = _operation });
        }

        public static void PressKey(KeyCode _key)
        {
            Input.pressed.Add(_key);
        }

        public static void SetMouse(bool _down, Vector3 _position)
        {
            Input.mouseHeld = _down;
            Input.mousePosition = _position;
        }

        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            RunSceneLoads();
            foreach (MonoBehaviour mb in scripts.ToArray())
            {
                if (!mb.destroyed && !mb.started && mb.enableCalled)
                {
                    mb.started = true;
                    IEnumerator routine = Send(mb, "Start") as IEnumerator;
                    if (routine != null)
                        StartCoroutine(mb, routine);
                }
            }
            while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue)
            {
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                SendAll("FixedUpdate");
                Time.inFixedStep = false;
            }
            SendAll("Update");
            RunCoroutines(false);
            RunInvokes();
            SendAll("LateUpdate");
            Physics.CheckTriggers();
            RunCoroutines(true);
            List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(d => d.Value <= Time.timeValue);
            pendingDestroys.RemoveAll(d => d.Value <= Time.timeValue);
            foreach (KeyValuePair<Object, float> d in due)
                DestroyNow(d.Key);
        }

        public static void SendToAll(string _message, object _argument)
        {
            foreach (MonoBehaviour mb in scripts.ToArray())
            {
                if (mb.destroyed || !mb.awoken)
                    continue;
                MethodInfo m = FindMethod(mb.GetType(), _message, _argument == null ? null : _argument.GetType());
                if (m != null)
                    Call(mb, m, _argument == null ? null : new object[] { _argument });
            }
        }

        private static void RunSceneLoads()
        {
            foreach (SceneLoad load in sceneLoads.ToArray())
            {
                AsyncOperation op = load.operation;
                if (op != null)
                {
                    // Progress rises by a fixed 0.3 each frame, capped at 0.9. From 0 it reads
                    // 0.3, then 0.6, then 0.9, and the scene activates on that third frame if
                    // activation is allowed. Unity's progress follows the actual loading work.
                    op.progressValue = Mathf.Min(op.progressValue + 0.3f, 0.9f);
                    if (op.progressValue < 0.9f || !op.allowSceneActivation)
                        continue;
                }
                sceneLoads.Remove(load);
                LoadNow(load.name, load.additive);
                if (op != null)
                {
                    op.progressValue = 1f;
                    op.done = true;
                }
            }
        }

        private static void LoadNow(string _name, bool _additive)
        {
            if (!_additive)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parentRef == null && !go.dontDestroyOnLoad)
                        DestroyNow(go);
                }
                loadedLevelName = _name;
                // A name missing from scenes still loads here, with loadedLevel set to -1. Unity
                // refuses to load a scene that is not in the build settings.
                loadedLevel = scenes.IndexOf(_name);
                Time.levelLoadTime = Time.timeValue;
            }
            Action setup;
            sceneSetups.TryGetValue(_name, out setup);
            Build(setup);
            if (!_additive)
            {
                foreach (MonoBehaviour mb in scripts.ToArray())
                {
                    if (mb.destroyed || !mb.awoken)
                        continue;
                    MethodInfo m = FindMethod(mb.GetType(), "OnLevelWasLoaded", typeof(int));
                    if (m != null)
                        Call(mb, m, new object[] { loadedLevel });
                    else if ((m = FindMethod(mb.GetType(), "OnLevelWasLoaded", null)) != null)
                        Call(mb, m, null);
                }
            }
        }

        // Runs a setup with activation held back, fills the scripts' empty fields, then wakes the new objects in creation order.
        private static void Build(Action _setup)
        {
            List<GameObject> outer = built;
            List<GameObject> mine = new List<GameObject>();
            built = mine;
            try
            {
                if (_setup != null)
                    _setup();
                FillFields(mine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                built = outer;
            }
            foreach (GameObject go in mine)
                go.pending = false;
            foreach (GameObject go in mine)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour)
                        RefreshScript((MonoBehaviour)c);
                }
            }
        }

        internal static GameObject LoadPrefab(string _path)
        {
            GameObject template;
            if (prefabs.TryGetValue(_path, out template))
                return template;
            Func<GameObject> setup;
            if (!prefabSetups.TryGetValue(_path, out setup))
                return null;
            buildingAsset++;
            try
            {
                template = setup();
                FillFields(template);
            }
            finally
            {
                buildingAsset--;
            }
            prefabs[_path] = template;
            return template;
        }

        public static void FillFields(GameObject _root)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(_root.transform, list);
            FillFields(list);
        }

        private static void Collect(Transform _t, List<GameObject> _list)
        {
            _list.Add(_t.owner);
            foreach (Transform c in _t.children)
                Collect(c, _list);
        }

        private static void FillFields(List<GameObject> _objects)
        {
            Queue<KeyValuePair<Component, int>> work = new Queue<KeyValuePair<Component, int>>();
            foreach (GameObject go in _objects.ToArray())
            {
                foreach (Component c in go.components)
                    work.Enqueue(new KeyValuePair<Component, int>(c, 0));
            }
            while (work.Count > 0)
            {
                KeyValuePair<Component, int> item = work.Dequeue();
                Component c = item.Key;
                if (item.Value >= 3 || c.destroyed)
                    continue;
                for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Type ft = f.FieldType;
                        if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract && Serialized(f) && f.GetValue(c) == null)
                            f.SetValue(c, Activator.CreateInstance(ft));
                        if (ft != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract))
                            continue;
                        if (!Serialized(f) || f.IsDefined(typeof(HideInInspector), true) || (Object)f.GetValue(c) != null)
                            continue;
                        // Unity leaves an unassigned serialized reference null. Here a new child
                        // object, named after the field and parented under the script's object, is
                        // created to fill it, and its own components are queued one level deeper
                        // (at most three levels).
                        GameObject child = new GameObject(f.Name);
                        child.transform.SetParent(c.transform, false);
                        Object value = child;
                        if (ft != typeof(GameObject))
                            value = ft == typeof(Transform) ? child.transform : child.AddComponent(ft);
                        f.SetValue(c, value);
                        foreach (Component added in child.components)
                            work.Enqueue(new KeyValuePair<Component, int>(added, item.Value + 1));
                    }
                }
            }
        }

        internal static bool Serialized(FieldInfo _f)
        {
            return !_f.IsStatic && !_f.IsInitOnly && !_f.IsNotSerialized && (_f.IsPublic || _f.IsDefined(typeof(SerializeField), true));
        }

        internal static void Register(GameObject _go)
        {
            if (buildingAsset > 0)
            {
                _go.isAsset = true;
                return;
            }
            objects.Add(_go);
            if (built != null)
            {
                _go.pending = true;
                built.Add(_go);
            }
        }

        internal static void Added(Component _c)
        {
            if (_c.owner.isAsset)
                return;
            if (_c is Collider)
                colliders.Add((Collider)_c);
            MonoBehaviour mb = _c as MonoBehaviour;
            if (mb != null)
            {
                scripts.Add(mb);
                RefreshScript(mb);
            }
        }

        internal static RectTransform SwapToRectTransform(GameObject _go)
        {
            Transform old = _go.transformRef;
            RectTransform rt = new RectTransform();
            rt.owner = _go;
            rt.CopyPlacement(old);
            rt.parentRef = old.parentRef;
            if (old.parentRef != null)
                old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (Transform c in rt.children)
                c.parentRef = rt;
            _go.components[0] = rt;
            _go.transformRef = rt;
            old.destroyed = true;
            return rt;
        }

        // Awake, OnEnable and OnDisable as the object's active state and the script's enabled flag now ask.
        internal static void RefreshScript(MonoBehaviour _mb)
        {
            GameObject go = _mb.owner;
            if (_mb.destroyed || go == null || go.isAsset || go.pending)
                return;
            if (!_mb.awoken && go.activeInHierarchy)
            {
                _mb.awoken = true;
                Send(_mb, "Awake");
                if (_mb.destroyed)
                    return;
            }
            bool want = _mb.awoken && _mb.enabled && go.activeInHierarchy;
            if (want && !_mb.enableCalled)
            {
                _mb.enableCalled = true;
                Send(_mb, "OnEnable");
            }
            else if (!want && _mb.enableCalled)
            {
                _mb.enableCalled = false;
                Send(_mb, "OnDisable");
            }
            if (!go.activeInHierarchy)
                StopCoroutines(_mb, null);
        }

        internal static void Refresh(GameObject _go)
        {
            if (_go == null || _go.isAsset)
                return;
            foreach (Component c in _go.components.ToArray())
            {
                if (c is MonoBehaviour)
                    RefreshScript((MonoBehaviour)c);
            }
            foreach (Transform t in _go.transformRef.children.ToArray())
                Refresh(t.owner);
        }

        internal static MethodInfo FindMethod(Type _type, string _name, Type _argument)
        {
            var key = (_type, _name, _argument);
            MethodInfo m;
            if (methods.TryGetValue(key, out m))
                return m;
            Type[] args = _argument == null ? Type.EmptyTypes : new Type[] { _argument };
            for (Type t = _type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
            methods[key] = m;
            return m;
        }

        internal static object Send(MonoBehaviour _mb, string _message)
        {
            MethodInfo m = FindMethod(_mb.GetType(), _message, null);
            return m == null ? null : Call(_mb, m, null);
        }

        internal static object Call(object _target, MethodInfo _method, object[] _args)
        {
            try
            {
                return _method.Invoke(_target, _args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static void SendAll(string _message)
        {
            foreach (MonoBehaviour mb in scripts.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.enableCalled)
                    continue;
                MethodInfo m = FindMethod(mb.GetType(), _message, null);
                if (m != null)
                    Call(mb, m, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour _mb, IEnumerator _routine)
        {
            if (!_mb.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + _mb.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = _mb;
            c.routine = _routine;
            c.stack.Push(_routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour _mb, IEnumerator _routine)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, _mb) && (_routine == null || c.routine == _routine))
                    c.Stop();
            }
        }

        private static void RunCoroutines(bool _endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Ready(_endOfFrame))
                    c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour _mb, string _method, float _time, float _repeat)
        {
            invokes.Add(new Invocation { owner = _mb, method = _method, due = Time.timeValue + _time, repeat = _repeat });
        }

        internal static void CancelInvoke(MonoBehaviour _mb, string _method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, _mb) && (_method == null || i.method == _method));
        }

        internal static bool IsInvoking(MonoBehaviour _mb, string _method)
        {
            return invokes.Exists(i => ReferenceEquals(i.owner, _mb) && i.method == _method);
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (i.due > Time.timeValue || !i.owner.owner.activeInHierarchy || !invokes.Contains(i))
                    continue;
                if (i.repeat > 0f)
                    i.due += i.repeat;
                else
                    invokes.Remove(i);
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, null);
                if (m != null)
                    Call(i.owner, m, null);
            }
        }

        internal static void ScheduleDestroy(Object _obj, float _delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(_obj, Time.timeValue + _delay));
        }

        internal static void DestroyNow(Object _obj)
        {
            if (_obj.destroyed)
                return;
            GameObject go = _obj as GameObject;
            Component comp = _obj as Component;
            // Destroying a Transform matches no branch below and silently does nothing. Unity
            // instead refuses with an error that asks for the GameObject to be destroyed.
            if (go != null)
            {
                // Destroying a prefab template is silently ignored here. Unity logs an error that
                // destroying assets is not permitted.
                if (go.isAsset)
                    return;
                List<GameObject> tree = new List<GameObject>();
                Collect(go.transformRef, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                        Disable(c);
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                        Remove(c);
                    objects.Remove(g);
                    g.destroyed = true;
                }
                if (go.transformRef.parentRef != null)
                    go.transformRef.parentRef.children.RemoveAll(t => ReferenceEquals(t, go.transformRef));
            }
            else if (comp != null && !(comp is Transform))
            {
                if (comp.owner.isAsset)
                    return;
                Disable(comp);
                Remove(comp);
                comp.owner.components.Remove(comp);
            }
            else if (comp == null)
            {
                _obj.destroyed = true;
            }
        }

        private static void Disable(Component _c)
        {
            MonoBehaviour mb = _c as MonoBehaviour;
            if (mb != null && mb.enableCalled && !mb.destroyed)
            {
                mb.enableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        private static void Remove(Component _c)
        {
            if (_c.destroyed)
                return;
            MonoBehaviour mb = _c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, null);
                CancelInvoke(mb, null);
                if (mb.awoken)
                    Send(mb, "OnDestroy");
                scripts.Remove(mb);
            }
            if (_c is Collider)
                colliders.Remove((Collider)_c);
            _c.destroyed = true;
        }

        internal static GameObject Find(string _name)
        {
            if (_name.IndexOf('/') >= 0)
            {
                string[] parts = _name.TrimStart('/').Split(new char[] { '/' }, 2);
                foreach (GameObject go in objects)
                {
                    if (go.transformRef.parentRef != null || go.name != parts[0] || !go.activeInHierarchy)
                        continue;
                    Transform t = parts.Length > 1 ? go.transformRef.Find(parts[1]) : go.transformRef;
                    if (t != null && t.owner.activeInHierarchy)
                        return t.owner;
                }
                return null;
            }
            foreach (GameObject go in objects)
            {
                if (go.name == _name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        internal static GameObject[] FindWithTag(string _tag)
        {
            return objects.FindAll(go => go.CompareTag(_tag) && go.activeInHierarchy).ToArray();
        }

        // Instantiate: copies the object tree, its components and their serialized fields, pointing references inside the copy to the copies.
        internal static Object Clone(Object _original, Transform _parent, Vector3? _position, Quaternion? _rotation)
        {
            if (_original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = _original as GameObject;
            if (_original is Component)
                source = ((Component)_original).owner;
            if (source == null)
            {
                Object copy = _original.ShallowCopy();
                copy.name = _original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            GameObject root = CloneTree(source.transformRef, map, made);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            }
            root.name = source.name + "(Clone)";
            if (_parent != null)
                root.transformRef.SetParent(_parent, false);
            else if (source.transformRef.parentRef != null)
            {
                root.transformRef.position = source.transformRef.position;
                root.transformRef.rotation = source.transformRef.rotation;
            }
            if (_position.HasValue)
                root.transformRef.position = _position.Value;
            if (_rotation.HasValue)
                root.transformRef.rotation = _rotation.Value;
            foreach (GameObject go in made)
            {
                go.pending = built != null;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Transform))
                        Added(c);
                }
            }
            Object result = map[_original];
            return result;
        }

        private static GameObject CloneTree(Transform _source, Dictionary<Object, Object> _map, List<GameObject> _made)
        {
            GameObject src = _source.owner;
            GameObject go = new GameObject(src.name);
            go.pending = true;
            _made.Add(go);
            if (_source is RectTransform)
                SwapToRectTransform(go);
            go.transformRef.CopyPlacement(_source);
            go.activeFlag = src.activeFlag;
            go.tag = src.tag;
            go.layer = src.layer;
            _map[src] = go;
            _map[_source] = go.transformRef;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                if (c is Behaviour)
                    ((Behaviour)copy).enabledFlag = ((Behaviour)c).enabledFlag;
                go.components.Add(copy);
                _map[c] = copy;
            }
            foreach (Transform child in _source.children)
            {
                GameObject childCopy = CloneTree(child, _map, _made);
                childCopy.transformRef.parentRef = go.transformRef;
                go.transformRef.children.Add(childCopy.transformRef);
            }
            return go;
        }

        private static void CopyFields(object _from, object _to, Type _type, Dictionary<Object, Object> _map, int _depth)
        {
            for (Type t = _type; t != null && t != typeof(object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine || (Serialized(f) && Serializable(f.FieldType)))
                        f.SetValue(_to, CopyValue(f.GetValue(_from), _map, _depth));
                }
            }
        }

        private static bool Serializable(Type _type)
        {
            if (_type.IsArray)
                _type = _type.GetElementType();
            else if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
                _type = _type.GetGenericArguments()[0];
            if (_type.IsPrimitive || _type.IsEnum || _type == typeof(string) || _type.IsValueType || typeof(Object).IsAssignableFrom(_type))
                return true;
            if (_type.IsAbstract || _type.IsInterface || typeof(Delegate).IsAssignableFrom(_type))
                return false;
            return _type.Assembly == typeof(Object).Assembly || _type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object _value, Dictionary<Object, Object> _map, int _depth)
        {
            if (_value == null)
                return null;
            Object o = _value as Object;
            if (o != null)
            {
                Object mapped;
                return _map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = _value.GetType();
            if (t.IsValueType || t == typeof(string) || _value is Delegate || _depth > 8)
                return _value;
            Array array = _value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), _map, _depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)_value)
                    copy.Add(CopyValue(item, _map, _depth + 1));
                return copy;
            }
            if (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(_value, copy, t, _map, _depth + 1);
                return copy;
            }
            return _value;
        }
    }
}

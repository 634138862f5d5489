// Stands in for the Unity engine: GameObject (components, active state, tag, layer, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A tag set here can be any string; Unity throws for a tag that is not defined, and CompareTag
    /// here only compares strings, where Unity logs an error for an undefined tag.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeFlag = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;
        internal bool pending;
        private string tagName = "Untagged";

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string _name, params Type[] _components)
        {
            name = _name;
            transformRef = new Transform();
            transformRef.owner = this;
            components.Add(transformRef);
            EngineHost.Register(this);
            foreach (Type t in _components)
                AddComponent(t);
        }

        public Transform transform { get { return transformRef; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (isAsset)
                    return false;
                for (Transform t = transformRef; t != null; t = t.parentRef)
                {
                    if (!t.owner.activeFlag)
                        return false;
                }
                return true;
            }
        }

        public string tag
        {
            get { return tagName; }
            set { tagName = value; }
        }

        public bool CompareTag(string _tag)
        {
            return tagName == _tag;
        }

        public void SetActive(bool _value)
        {
            if (activeFlag == _value)
                return;
            activeFlag = _value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type _type)
        {
            // Only the first two types of each RequireComponent are added here; Unity's
            // RequireComponent can name a third type, which this stub never adds.
            foreach (RequireComponent r in _type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in new Type[] { r.m_Type0, r.m_Type1 })
                {
                    if (need != null && GetComponent(need) == null)
                        AddComponent(need);
                }
            }
            if (_type == typeof(RectTransform))
                return transformRef as RectTransform ?? EngineHost.SwapToRectTransform(this);
            if ((typeof(EventSystems.UIBehaviour).IsAssignableFrom(_type) || _type == typeof(Canvas)) && !(transformRef is RectTransform))
                EngineHost.SwapToRectTransform(this);
            Component c = (Component)Activator.CreateInstance(_type, true);
            c.owner = this;
            components.Add(c);
            EngineHost.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                    return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type _type)
        {
            foreach (Component c in components)
            {
                if (_type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(list, false, false);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, true, _includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                if (t.owner.activeInHierarchy)
                {
                    T c = t.owner.GetComponent<T>();
                    if (c != null)
                        return c;
                }
            }
            return default(T);
        }

        private void Collect<T>(List<T> _list, bool _children, bool _includeInactive)
        {
            if (_children && !_includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                    _list.Add((T)(object)c);
            }
            if (!_children)
                return;
            foreach (Transform child in transformRef.children)
                child.owner.Collect(_list, true, _includeInactive);
        }

        public static GameObject Find(string _name)
        {
            return EngineHost.Find(_name);
        }

        public static GameObject FindWithTag(string _tag)
        {
            return FindGameObjectWithTag(_tag);
        }

        public static GameObject FindGameObjectWithTag(string _tag)
        {
            GameObject[] all = FindGameObjectsWithTag(_tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string _tag)
        {
            return EngineHost.FindWithTag(_tag);
        }
    }
}

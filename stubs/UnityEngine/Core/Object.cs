// Stands in for the Unity engine: Object, the base of every engine object (name, Destroy, Instantiate, == null).
namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        internal bool destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && c.owner != null ? c.owner.name : objectName;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.owner != null)
                    c.owner.name = value;
                else
                    objectName = value ?? string.Empty;
            }
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object _other)
        {
            Object o = _other as Object;
            if (o == null && _other != null)
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(Object _a, Object _b)
        {
            bool aNull = (object)_a == null || _a.destroyed;
            bool bNull = (object)_b == null || _b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public static void Destroy(Object _obj)
        {
            Destroy(_obj, 0f);
        }

        public static void Destroy(Object _obj, float _t)
        {
            if (_obj != null)
                EngineHost.ScheduleDestroy(_obj, _t);
        }

        public static void DestroyImmediate(Object _obj)
        {
            if (_obj != null)
                EngineHost.DestroyNow(_obj);
        }

        /// <summary>
        /// The flag is ignored, so assets are destroyed like scene objects; Unity refuses to
        /// destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object _obj, bool _allowDestroyingAssets)
        {
            DestroyImmediate(_obj);
        }

        public static void DontDestroyOnLoad(Object _target)
        {
            GameObject go = _target as GameObject;
            if (_target is Component)
                go = ((Component)_target).gameObject;
            // The root of any object is kept here; Unity applies DontDestroyOnLoad only to root
            // objects and warns otherwise.
            if (go != null)
                go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object _original)
        {
            return EngineHost.Clone(_original, null, null, null);
        }

        public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation)
        {
            return EngineHost.Clone(_original, null, _position, _rotation);
        }

        public static Object Instantiate(Object _original, Transform _parent)
        {
            return EngineHost.Clone(_original, _parent, null, null);
        }

        public static T Instantiate<T>(T _original) where T : Object
        {
            return (T)EngineHost.Clone(_original, null, null, null);
        }

        public static T Instantiate<T>(T _original, Transform _parent) where T : Object
        {
            return (T)EngineHost.Clone(_original, _parent, null, null);
        }
    }
}

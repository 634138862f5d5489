// Stands in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke timers).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner != null ? owner.transform : null; } }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string _tag)
        {
            return owner.CompareTag(_tag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(System.Type _type)
        {
            return owner.GetComponent(_type);
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive)
        {
            return owner.GetComponentsInChildren<T>(_includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                MonoBehaviour script = this as MonoBehaviour;
                if (script != null && owner != null)
                    EngineHost.RefreshScript(script);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && owner != null && owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool enableCalled;
        internal bool started;

        public static void print(object _message)
        {
            Debug.Log(_message);
        }

        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            return EngineHost.StartCoroutine(this, _routine);
        }

        public void StopCoroutine(Coroutine _routine)
        {
            if (_routine != null && _routine.owner == this)
                _routine.Stop();
        }

        public void StopCoroutine(IEnumerator _routine)
        {
            EngineHost.StopCoroutines(this, _routine);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this, null);
        }

        public void Invoke(string _methodName, float _time)
        {
            EngineHost.AddInvoke(this, _methodName, _time, -1f);
        }

        public void InvokeRepeating(string _methodName, float _time, float _repeatRate)
        {
            EngineHost.AddInvoke(this, _methodName, _time, _repeatRate);
        }

        public void CancelInvoke()
        {
            EngineHost.CancelInvoke(this, null);
        }

        public void CancelInvoke(string _methodName)
        {
            EngineHost.CancelInvoke(this, _methodName);
        }

        public bool IsInvoking(string _methodName)
        {
            return EngineHost.IsInvoking(this, _methodName);
        }
    }
}

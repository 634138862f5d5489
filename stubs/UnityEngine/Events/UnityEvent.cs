// Stands in for the Unity engine: UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 _arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// The target is kept beside the call so that a copy made by Instantiate, which points the target at the
        /// copied object, calls the copy, as Unity's persistent listeners do.
        /// </summary>
        [Serializable]
        private class Listener
        {
            public Delegate call;
            public Object target;
        }

        private List<Listener> listeners = new List<Listener>();

        protected void Add(Delegate _call)
        {
            Listener l = new Listener();
            l.call = _call;
            l.target = _call.Target as Object;
            listeners.Add(l);
        }

        protected void Remove(Delegate _call)
        {
            int i = listeners.FindIndex(l => l.call.Equals(_call));
            if (i >= 0) listeners.RemoveAt(i);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>
        /// The listeners as they are when the event fires: one added or removed meanwhile counts from the next call.
        /// </summary>
        protected Delegate[] Calls()
        {
            Delegate[] calls = new Delegate[listeners.Count];
            for (int i = 0; i < calls.Length; i++)
            {
                Listener l = listeners[i];
                if ((object)l.target != null && !ReferenceEquals(l.call.Target, l.target))
                    l.call = Delegate.CreateDelegate(l.call.GetType(), l.target, l.call.Method);
                calls[i] = l.call;
            }
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction _call) { Add(_call); }
        public void RemoveListener(UnityAction _call) { Remove(_call); }

        public void Invoke()
        {
            foreach (Delegate d in Calls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> _call) { Add(_call); }
        public void RemoveListener(UnityAction<T0> _call) { Remove(_call); }

        public void Invoke(T0 _arg0)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(_arg0);
        }
    }
}

// Stands in for the Unity engine: animation (curves, legacy Animation, Animator keeping its parameters and states).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float _time, float _value)
        {
            time = _time;
            value = _value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] _keys)
        {
            keys = _keys ?? new Keyframe[0];
        }

        /// <summary>
        /// Linear between keys, held flat before the first key and after the last.
        /// </summary>
        public float Evaluate(float _time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (_time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (_time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    float span = b.time - a.time;
                    return span > 0f ? Mathf.Lerp(a.value, b.value, (_time - a.time) / span) : b.value;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// The clip last asked for; nothing is played.
        /// </summary>
        public string playing;

        public bool Play(string _animation)
        {
            playing = _animation;
            return true;
        }
    }

    public struct AnimatorStateInfo
    {
        private int nameHash;
        private float stateLength;

        public AnimatorStateInfo(int _shortNameHash, float _length)
        {
            nameHash = _shortNameHash;
            stateLength = _length;
        }

        public int shortNameHash { get { return nameHash; } }
        public float length { get { return stateLength; } }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Creates the instance and calls its OnEnable, as Unity does.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type _type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(_type, true);
            for (Type t = _type; t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(instance, null);
                    break;
                }
            }
            return instance;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
        {
        }
    }

    /// <summary>
    /// Keeps the parameters and the state of each layer that are set on it; it has no state machine, so
    /// triggers stay set and states change only through Play.
    /// </summary>
    public class Animator : Behaviour
    {
        private Type[] behaviourTypes = new Type[0];
        private Dictionary<int, object> parameters = new Dictionary<int, object>();
        private Dictionary<int, int> layerStates = new Dictionary<int, int>();
        private Dictionary<Type, StateMachineBehaviour> behaviours = new Dictionary<Type, StateMachineBehaviour>();

        public static int StringToHash(string _name)
        {
            uint hash = 2166136261;
            foreach (char c in _name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public void SetBool(string _name, bool _value) { parameters[StringToHash(_name)] = _value; }
        public void SetBool(int _id, bool _value) { parameters[_id] = _value; }
        public void SetFloat(string _name, float _value) { parameters[StringToHash(_name)] = _value; }
        public void SetFloat(int _id, float _value) { parameters[_id] = _value; }
        public void SetInteger(string _name, int _value) { parameters[StringToHash(_name)] = _value; }
        public void SetInteger(int _id, int _value) { parameters[_id] = _value; }
        public void SetTrigger(string _name) { parameters[StringToHash(_name)] = true; }
        public void SetTrigger(int _id) { parameters[_id] = true; }

        public bool GetBool(string _name) { return Get<bool>(StringToHash(_name)); }
        public float GetFloat(string _name) { return Get<float>(StringToHash(_name)); }
        public int GetInteger(string _name) { return Get<int>(StringToHash(_name)); }

        private T Get<T>(int _id)
        {
            object v;
            return parameters.TryGetValue(_id, out v) && v is T ? (T)v : default(T);
        }

        /// <summary>
        /// Enters the state on the layer (-1 is layer 0) and tells the behaviours added to the animator.
        /// </summary>
        public void Play(string _stateName, int _layer = -1)
        {
            int layer = _layer < 0 ? 0 : _layer;
            layerStates[layer] = StringToHash(_stateName);
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(layer);
            foreach (Type t in behaviourTypes)
            {
                BehaviourOf(t).OnStateEnter(this, info, layer);
            }
        }

        public void Update(float _deltaTime)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int _layerIndex)
        {
            int hash;
            layerStates.TryGetValue(_layerIndex, out hash);
            return new AnimatorStateInfo(hash, 0f);
        }

        /// <summary>
        /// There are no transitions, so there is never a next state.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int _layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (Type t in behaviourTypes)
            {
                if (typeof(T).IsAssignableFrom(t)) return (T)BehaviourOf(t);
            }
            return null;
        }

        /// <summary>
        /// Host setup: puts a state machine behaviour type on the animator, as its controller asset would.
        /// </summary>
        public void AddBehaviour<T>() where T : StateMachineBehaviour
        {
            Type[] types = new Type[behaviourTypes.Length + 1];
            behaviourTypes.CopyTo(types, 0);
            types[behaviourTypes.Length] = typeof(T);
            behaviourTypes = types;
        }

        /// <summary>
        /// Each animator, a copy made by Instantiate too, gets its own instance of each behaviour type.
        /// </summary>
        private StateMachineBehaviour BehaviourOf(Type _type)
        {
            StateMachineBehaviour b;
            if (!behaviours.TryGetValue(_type, out b))
            {
                b = (StateMachineBehaviour)ScriptableObject.CreateInstance(_type);
                behaviours.Add(_type, b);
            }
            return b;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace Incoming.Script
{
    /// <summary>
    /// Copies of a prefab, made inactive up front. GetObject hands them out in turn, skipping the
    /// ones still active; when all are active it hands out the next one anyway, so the caller may
    /// get back an object still showing. The caller activates what it gets and deactivates it to
    /// give it back.
    /// </summary>
    public class GameObjectPool<T> where T : Component
    {
        protected List<GameObject> objects = new List<GameObject>();
        protected List<T> components = new List<T>();
        private GameObject[] origins;
        private int next;

        public GameObjectPool(GameObject _origin, int _capacity) : this(new GameObject[] { _origin }, _capacity) { }

        /// <summary>
        /// Makes _countEach copies of each origin.
        /// </summary>
        protected GameObjectPool(GameObject[] _origins, int _countEach)
        {
            origins = _origins;
            ExpandPool(_countEach);
        }

        public int capacity
        {
            get { return objects.Count; }
        }

        /// <summary>
        /// Adds _count more copies of each origin.
        /// </summary>
        public void ExpandPool(int _count)
        {
            for (int i = 0; i < _count; i++)
            {
                for (int j = 0; j < origins.Length; j++)
                {
                    GameObject copy = Object.Instantiate(origins[j]) as GameObject;
                    copy.SetActive(false);
                    objects.Add(copy);
                    components.Add(copy.GetComponent<T>());
                }
            }
        }

        public GameObject GetObject()
        {
            T component;
            return GetObject(out component);
        }

        public GameObject GetObject(out T _component)
        {
            int index = next;
            for (int i = 0; i < objects.Count; i++)
            {
                int candidate = (next + i) % objects.Count;
                if (!objects[candidate].activeSelf)
                {
                    index = candidate;
                    break;
                }
            }
            next = (index + 1) % objects.Count;
            return Take(index, out _component);
        }

        /// <summary>
        /// Destroys every copy; the pool is empty afterwards.
        /// </summary>
        public void ClearAndDispose()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i] != null)
                {
                    Object.Destroy(objects[i]);
                }
            }
            objects.Clear();
            components.Clear();
            next = 0;
        }

        protected GameObject Take(int _index, out T _component)
        {
            _component = components[_index];
            return objects[_index];
        }
    }
}

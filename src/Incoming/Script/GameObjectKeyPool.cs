using System.Collections.Generic;
using UnityEngine;

namespace Incoming.Script
{
    /// <summary>
    /// One pool of _countEach copies for each prefab, found by the key at the prefab's index.
    /// </summary>
    public class GameObjectKeyPool<TKey, T> where T : Component
    {
        private Dictionary<TKey, GameObjectPool<T>> pools = new Dictionary<TKey, GameObjectPool<T>>();

        public GameObjectKeyPool(GameObject[] _origins, TKey[] _keys, int _countEach)
        {
            for (int i = 0; i < _origins.Length; i++)
            {
                pools.Add(_keys[i], new GameObjectPool<T>(_origins[i], _countEach));
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a key given to no prefab.
        /// </summary>
        public GameObject GetObjectWithKey(TKey _key, out T _component)
        {
            return pools[_key].GetObject(out _component);
        }

        public void ClearAndDispose()
        {
            foreach (GameObjectPool<T> pool in pools.Values)
            {
                pool.ClearAndDispose();
            }
            pools.Clear();
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace Incoming.Script
{
    /// <summary>
    /// A pool of copies of several prefabs, which can also hand out a copy picked at random.
    /// </summary>
    public class GameObjectRandomPool<T> : GameObjectPool<T> where T : Component
    {
        public GameObjectRandomPool(GameObject[] _origins, int _countEach) : base(_origins, _countEach) { }

        /// <summary>
        /// Picks among the inactive copies, or among all of them when every copy is active.
        /// </summary>
        public GameObject GetObjectRandom(out T _component)
        {
            List<int> inactive = new List<int>(objects.Count);
            for (int i = 0; i < objects.Count; i++)
            {
                if (!objects[i].activeSelf)
                {
                    inactive.Add(i);
                }
            }
            int index = inactive.Count > 0 ? inactive[Random.Range(0, inactive.Count)] : Random.Range(0, objects.Count);
            return Take(index, out _component);
        }
    }
}

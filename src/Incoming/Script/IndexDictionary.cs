using System.Collections.Generic;

namespace Incoming.Script
{
    /// <summary>
    /// A dictionary that keeps its insertion order, so an index is the row of the value in a UI
    /// list.
    /// </summary>
    public class IndexDictionary<TKey, TValue>
    {
        private Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
        private List<TKey> keys = new List<TKey>();
        private List<TValue> values = new List<TValue>();

        public int Count
        {
            get { return keys.Count; }
        }

        /// <summary>
        /// Throws on a key already present, as Dictionary.Add does.
        /// </summary>
        public void Add(TKey _key, TValue _value)
        {
            dictionary.Add(_key, _value);
            keys.Add(_key);
            values.Add(_value);
        }

        public bool ContainsKey(TKey _key)
        {
            return dictionary.ContainsKey(_key);
        }

        /// <summary>
        /// Returns the default value (null) for a missing key.
        /// </summary>
        public TValue GetValueWithKey(TKey _key)
        {
            TValue value;
            dictionary.TryGetValue(_key, out value);
            return value;
        }

        public TValue GetValueWithIndex(int _index)
        {
            return values[_index];
        }

        /// <summary>
        /// Returns -1 for a missing key.
        /// </summary>
        public int GetIndexOfKey(TKey _key)
        {
            return keys.IndexOf(_key);
        }

        public Dictionary<TKey, TValue>.Enumerator GetDictionaryEnumerator()
        {
            return dictionary.GetEnumerator();
        }
    }
}

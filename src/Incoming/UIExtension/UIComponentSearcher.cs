/*
 * Provides a lookup from specificName to UIComponent: Awake publishes this object in the static
 * instance and fills a dictionary from the serialized toAdd array, and Get returns null for
 * unknown names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Incoming.UIExtension
{
    public sealed class UIComponentSearcher : MonoBehaviour
    {
        public static UIComponentSearcher instance;
        private Dictionary<string, UIComponent> dic;
        [SerializeField]
        private UIComponent[] toAdd;
        void Awake()
        {
            instance = this;
            this.dic = new Dictionary<string, UIComponent>();
            for (int i = 0; i < toAdd.Length; i++)
            {
                // A repeated specificName makes Dictionary.Add throw, ending the loop with later
                // entries unregistered.
                dic.Add(toAdd[i].specificName, toAdd[i]);
            }
        }

        private void OnDestroy()
        {
            // When destroyed, the lookup is cleared and instance is dropped; it is only rebuilt by
            // Awake.
            dic.Clear();
            instance = null;
        }
        public UIComponent Get(string _name)
        {
            if (dic.ContainsKey(_name))
            {
                return dic[_name];
            }
            return null;
        }
    }
}

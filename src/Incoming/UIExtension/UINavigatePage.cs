/*
 * Describes one navigable page: its name, init time and neighbour links. Navigate sends a
 * "navigate=" message with the path to the UI. GetNeighbor searches the neighbours linearly by
 * page name.
 */
using UnityEngine;

namespace Incoming.UIExtension
{
    public class UINavigatePage :MonoBehaviour
    {
        public string pageName;
        public float totalInitTime;
        public UINavigateMethod[] neighborPages;

        public void Navigate(string _path)
        {
            // activeSelf checks this object's own flag, not whether its parents are active.
            if (this.gameObject.activeSelf)
            {
                MessageExchanger.SendToUI("navigate=" + _path, this);
            }
        }
        public bool GetNeighbor(string _name, out UINavigateMethod _method)
        {
            for (int i = 0; i < neighborPages.Length; i++)
            {
                if (neighborPages[i].page.pageName == _name)
                {
                    _method = neighborPages[i];
                    return true;
                }
            }

            // On a miss, the out value is the type's default.
            _method = default(UINavigateMethod);
            return false;
        }
    }
}

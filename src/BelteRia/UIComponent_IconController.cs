/*
 * Creates, refreshes and removes icon buttons on a world-space canvas. Each icon is a copy of
 * templateIcons, kept in curNodes under its GameObject so later calls can reach its
 * UIComponent_IconButton. Removing an icon also destroys that button's enemy preview.
 */
using Incoming.UIExtension;
using System.Collections.Generic;
using UnityEngine;

namespace BelteRia
{
    public sealed class UIComponent_IconController : UIComponent
    {
        [SerializeField]
        private GameObject templateIcons;
        [SerializeField]
        private RectTransform worldCanvas;
        private Dictionary<GameObject, UIComponent_IconButton> curNodes = new Dictionary<GameObject, UIComponent_IconButton>();

        public void AddIcon(Vector3 _obj, MakerObjectNode _attachedNode)
        {
            GameObject tempInstance = GameObject.Instantiate(templateIcons) as GameObject;
            tempInstance.transform.SetParent(worldCanvas, false);
            // This position is replaced inside ChangeAttachedNode, which moves the icon to the
            // point computed from the node's distance and offset.
            tempInstance.transform.position = _obj;
            tempInstance.SetActive(true);
            UIComponent_IconButton buttonComponent = tempInstance.GetComponent<UIComponent_IconButton>();
            buttonComponent.ChangeAttachedNode(_attachedNode);
            curNodes.Add(tempInstance, buttonComponent);
        }

        public void Refresh(GameObject _obj)
        {
            // The dictionary indexer throws KeyNotFoundException for a GameObject that was not
            // added through AddIcon.
            curNodes[_obj].Refresh();
        }

        public void RemoveIcon(GameObject _obj)
        {
            if (curNodes[_obj].prefab != null)
                GameObject.Destroy(curNodes[_obj].prefab);
            curNodes.Remove(_obj);
            GameObject.Destroy(_obj);
        }

        public void RemoveAllIcons()
        {
            // Keys are copied out first so the loop walks a fixed array, and the dictionary is
            // cleared once, after every icon and preview is destroyed.
            GameObject[] keys = new GameObject[curNodes.Count];
            curNodes.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; ++i)
            {
                if (curNodes[keys[i]].prefab != null)
                    GameObject.Destroy(curNodes[keys[i]].prefab);
                GameObject.Destroy(keys[i]);
            }
            keys = null;
            curNodes.Clear();
        }
    }
}

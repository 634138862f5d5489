/*
 * Attaches an icon to one MakerObjectNode and places it in the current cube. ChangeAttachedNode
 * stores the node and keeps an enemy preview copy matching the enemy's quickPrefab. It sets the
 * sprite and level text, then asks curCube for a world position and facing from the node's
 * distance and offset. It moves the icon and any preview there and writes cube-local values back
 * into the node. Refresh repeats this for the stored node, and OnClick hands the icon and node to
 * MakerUtility.BeginToEdit.
 */
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;

namespace BelteRia
{
    public class UIComponent_IconButton : UIComponent
    {
        [SerializeField]
        private Image image;
        [SerializeField]
        private Text levelText;
        [System.NonSerialized]
        public MakerObjectNode node;
        [System.NonSerialized]
        public GameObject prefab;

        public void ChangeAttachedNode(MakerObjectNode _node)
        {
            node = _node;
            if (_node.type == MakerObjectNode.ObjectType.Enemy)
            {
                // 生成示例预制体 get it from cached container list
                string name = MakerUtility.instance.enemyList[_node.objectID].quickPrefab;
                if(!string.IsNullOrEmpty(name))
                {
                    // With no preview yet, the prefab is copied and named after its key, so a
                    // later call can tell whether the enemy's quickPrefab changed.
                    if(prefab == null)
                    {
                        prefab = Incoming.Script.ResourcesRegister.GetCopy(name) as GameObject;
                        prefab.name = name;
                        prefab.SetActive(true);
                    }
                    else if(prefab.name != name)
                    {
                        // The existing preview was made from a different quickPrefab, so it is
                        // destroyed before the replacement is copied.
                        Destroy(prefab);
                        prefab = Incoming.Script.ResourcesRegister.GetCopy(name) as GameObject;
                        prefab.name = name;
                        prefab.SetActive(true);
                    }
                }
                else if(prefab != null)
                {
                    // An enemy whose quickPrefab is empty keeps no preview.
                    GameObject.Destroy(prefab);
                    prefab = null;
                }
            }
            else
            {
                if(prefab != null)
                {
                    GameObject.Destroy(prefab);
                    prefab = null;
                }
            }
            image.sprite = AdvancedSpriteContainer.GetSprite(_node.sprite);
            levelText.text = node.level.ToString();
            Vector3 nodePos;
            Vector3 nodeLookDir;
            // offset must hold at least three values, read as x, y and z.
            MakerUtility.instance.curCube.GetPositionForNonePlayer(_node.distance, new Vector3(_node.offset[0], _node.offset[1], _node.offset[2]), out nodePos, out nodeLookDir);
            transform.position = nodePos;
            // Stored relative to the cube's transform, so the node keeps its place and facing
            // whatever the cube's own world position and rotation.
            node.position = MakerUtility.instance.curCube.transform.InverseTransformPoint(nodePos);
            node.lookDir = MakerUtility.instance.curCube.transform.InverseTransformDirection(nodeLookDir);
            if(prefab != null)
            {
                prefab.transform.position = nodePos;
                prefab.transform.rotation = Quaternion.LookRotation(nodeLookDir);
            }
        }
        public void OnClick()
        {
            MakerUtility.instance.BeginToEdit(this.gameObject, node);
        }
        public void Refresh()
        {
            ChangeAttachedNode(node);
        }
    }
}

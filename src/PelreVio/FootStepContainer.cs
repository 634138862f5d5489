/*
 * Loads footstep collections by id and hands out copies of their effect prefabs.
 * LoadFootStepsIntoMemory looks each id up in PELVITIXContainer's footstepsList, registers every
 * non-empty prefab path with ResourcesRegister under a key built from it, and keeps the eight keys
 * of each collection; CopyFootSteps later instantiates the registered prefabs of one collection,
 * and UnRegistAll releases every key. The static instance is set in Awake, so FootSteps gets no
 * copies until this component has woken and the wanted ids are loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using Incoming.Script;

namespace PelreVio
{
    /// <summary>
    /// Holds the footstep effect prefabs of the loaded footstep collections (FootStepsConfig rows), for FootSteps to copy.
    /// </summary>
    public class FootStepContainer : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last container to wake is the one every FootSteps uses.
        /// </summary>
        public static FootStepContainer instance;

        //per collection id: run, runLeft, runRight, jump, land, left, right, fastFall
        private Dictionary<int, string[]> registedKeys = new Dictionary<int, string[]>();

        void Awake()
        {
            instance = this;
        }

        public void LoadFootStepsIntoMemory(int[] _ids)
        {
            for (int i = 0; i < _ids.Length; i++)
            {
                PELVITIXNode_FootSteps node = PELVITIXNode.BinarySearchPELVITIXNode<PELVITIXNode_FootSteps>(PELVITIXContainer.instance.footstepsList, _ids[i]);
                // Unknown ids are skipped, and a collection already loaded is not registered
                // again, so loading the same id twice costs nothing.
                if (node == null || registedKeys.ContainsKey(node.id))
                    continue;
                // This order fixes the slot indexes, run at 0 through fastFall at 7, that
                // FootSteps relies on.
                string[] paths = { node.runPath, node.runLeftPath, node.runRightPath, node.jumpPath, node.landPath, node.leftPath, node.rightPath, node.fastFall };
                string[] keys = new string[paths.Length];
                for (int j = 0; j < paths.Length; j++)
                {
                    if (!string.IsNullOrEmpty(paths[j]))
                    {
                        // For example, a path "FX/Run" is registered under the key "fs_FX/Run".
                        keys[j] = "fs_" + paths[j];
                        ResourcesRegister.Regist<GameObject>(keys[j], paths[j]);
                    }
                }
                registedKeys.Add(node.id, keys);
            }
        }

        public void UnRegistAll()
        {
            // Every stored key is released and every collection forgotten, so CopyFootSteps
            // returns null for all ids until they are loaded again.
            foreach (string[] keys in registedKeys.Values)
            {
                for (int i = 0; i < keys.Length; i++)
                {
                    if (keys[i] != null)
                        ResourcesRegister.UnRegist(keys[i]);
                }
            }
            registedKeys.Clear();
        }

        //inactive copies of a collection's effects under _parent; null when the collection is not loaded
        public GameObject[] CopyFootSteps(int _id, Transform _parent)
        {
            string[] keys;
            if (!registedKeys.TryGetValue(_id, out keys))
                return null;
            // One slot per key; a slot stays null where there is no key or no prefab, so callers
            // check each entry.
            GameObject[] copies = new GameObject[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                // A registered object that is not a GameObject gives null here and leaves its slot
                // empty.
                GameObject origin = keys[i] == null ? null : ResourcesRegister.GetOrigin(keys[i]) as GameObject;
                if (origin != null)
                {
                    copies[i] = Instantiate(origin);
                    // Deactivated so the effect does not play until shown; SetParent with false
                    // keeps the prefab's position, rotation and scale as local values under
                    // _parent.
                    copies[i].SetActive(false);
                    copies[i].transform.SetParent(_parent, false);
                }
            }
            return copies;
        }
    }
}

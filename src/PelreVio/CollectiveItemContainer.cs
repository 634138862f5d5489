/*
 * Loads collectible item prefabs by id into per-id object pools and hands out pooled instances.
 * For each id, loading looks up the data row, registers its spell and registers the prefab under
 * key "I_" plus the id. It then stamps the prefab's CollectiveItem with the id and spell and
 * creates a pool sized by the row's maxCount; OnItemLoadingCompleted fires once the loop ends.
 * Unloading undoes these steps for each id. registedItemId and pools gain and lose ids together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Incoming.Script;
using Incoming.SDK;
using Incoming.Tools;

namespace PelreVio 
{
    public sealed class CollectiveItemContainer : MonoBehaviour
    {
        #region In_Scene

        /// <summary>
        /// Holds the same ids as the keys of pools; UnloadAll walks this list to dispose every
        /// pool.
        /// </summary>
        private List<int> registedItemId = new List<int>();

		[SerializeField]
		private string clip_collect;
		[SerializeField]
		private string clip_burst;

        private Dictionary<int, GameObjectPool<CollectiveItem>> pools = new Dictionary<int, GameObjectPool<CollectiveItem>>();

        public static CollectiveItemContainer instance;

        void Awake()
        {
            // The most recent Awake sets this static that other scripts use to reach the
            // container.
            instance = this;
        }

        public void LoadItemsIntoMemory(int[] _itemId, bool _shouldAsyncLoading = true)
        {
            // With _shouldAsyncLoading false the coroutine never yields, so loading ends before
            // this returns; otherwise callers wait for OnItemLoadingCompleted.
            StartCoroutine(_LoadItemsIntoMemory(_itemId, _shouldAsyncLoading));
        }
        public void UnloadAll()
        {
            for (int i = 0; i < registedItemId.Count; i++)
            {
                int theID = registedItemId[i];
                // The indexer assumes every listed id has a pool; the loop also unregisters each
                // item's spell and its resource key.
                pools[theID].ClearAndDispose();
                pools.Remove(theID);

                PELVITIXNode_Collection nodeData = PELVITIXNode.BinarySearchPELVITIXNode<PELVITIXNode_Collection>(PELVITIXContainer.instance.collectionList, theID);
                nodeData.UnRegistSpell(); 

                ResourcesRegister.UnRegist("I_" + theID.ToString());
            }
            registedItemId.Clear();
        }
        public void UnloadItem(int _itemId)
        {
            if(pools.ContainsKey(_itemId))
            {
                pools[_itemId].ClearAndDispose();
                pools.Remove(_itemId);
                int index = registedItemId.IndexOf(_itemId);
                // Keeps the id list in step with pools after the pool entry is removed.
                Math.FastRemoveFormList<int>(index, registedItemId);
                PELVITIXNode_Collection nodeData = PELVITIXNode.BinarySearchPELVITIXNode<PELVITIXNode_Collection>(PELVITIXContainer.instance.collectionList, _itemId);
                nodeData.UnRegistSpell();

                ResourcesRegister.UnRegist("I_" + _itemId.ToString());
            }
            // The event fires even when _itemId was not loaded.
            if (OnItemUnloadingCompleted != null) OnItemUnloadingCompleted();
        }

        public CollectiveItem GetItem(int _itemId)
        {
            CollectiveItem item = null;
            
            // An id that is not loaded returns null instead of throwing.
            if(pools.ContainsKey(_itemId))
            {
                pools[_itemId].GetObject(out item);
            }

            return item;
        }

		private IEnumerator _LoadItemsIntoMemory(int[] _itemId, bool _shouldAsyncLoading)
		{
			if (_shouldAsyncLoading)
			{
				for (int i = 0; i < _itemId.Length; i++)
				{
					PELVITIXNode_Collection itemInfo = PELVITIXNode.BinarySearchPELVITIXNode<PELVITIXNode_Collection>(PELVITIXContainer.instance.collectionList, _itemId[i]);

					if (itemInfo == null)
					{
						Debug.LogWarning("数据库中不存在编号为 " + _itemId[i] + " 的物件！！！！");
						// break leaves the loop like the synchronous branch's break, so both
						// paths reach the completion event.
						break;
					}

					itemInfo.RegistSpell();
					string key = "I_" + itemInfo.id.ToString();
					// Waits for the asynchronous registration so that GetOrigin below finds the
					// loaded prefab.
					yield return StartCoroutine(ResourcesRegister.RegistAsync<GameObject>(key, "Items/" + itemInfo.prefab));

					CollectiveItem item = (ResourcesRegister.GetOrigin(key) as GameObject).GetComponent<CollectiveItem>();
					// Set on the registered original, which is the same object the pool below is
					// built from.
					item.id = itemInfo.id;
					item.toCastSpellID = itemInfo.triggerSpellID;

					registedItemId.Add(itemInfo.id);
					// A duplicate id, repeated in _itemId or loaded earlier, makes Dictionary.Add
					// throw and ends the coroutine after the spell and resource were registered.
					pools.Add(itemInfo.id, new GameObjectPool<CollectiveItem>(ResourcesRegister.GetOrigin(key) as GameObject, itemInfo.maxCount));

					// The asynchronous branch pauses half a second between items.
					yield return new WaitForSeconds(0.5f);
				}
			}
			else
			{
				for (int i = 0; i < _itemId.Length; i++)
				{
					PELVITIXNode_Collection itemInfo = PELVITIXNode.BinarySearchPELVITIXNode<PELVITIXNode_Collection>(PELVITIXContainer.instance.collectionList, _itemId[i]);

					if (itemInfo == null)
					{
						Debug.LogWarning("数据库中不存在编号为 " + _itemId[i] + " 的物品！！！！");
						// A missing id stops the loop: later ids are not loaded, but the
						// completion event still fires.
						break;
					}

					itemInfo.RegistSpell();
					string key = "I_" + itemInfo.id.ToString();
					ResourcesRegister.Regist<GameObject>(key, "Items/" + itemInfo.prefab);

					CollectiveItem item = (ResourcesRegister.GetOrigin(key) as GameObject).GetComponent<CollectiveItem>();
					item.id = itemInfo.id;
					item.toCastSpellID = itemInfo.triggerSpellID;

					registedItemId.Add(itemInfo.id);
					pools.Add(itemInfo.id, new GameObjectPool<CollectiveItem>(ResourcesRegister.GetOrigin(key) as GameObject, itemInfo.maxCount));
				}
			}

            if (OnItemLoadingCompleted != null) OnItemLoadingCompleted();
        }

        public bool IsRegisted(int _id)
        {
            return pools.ContainsKey(_id);
        }

        public static event System.Action OnItemLoadingCompleted;
        public static event System.Action OnItemUnloadingCompleted;

		public void PlayAudioBurst()
		{
			// Plays at the player's transform, so Player.instance must exist when this is called.
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(clip_burst, Player.instance.cachedTransform);
		}
		public void PlayAudioAstral()
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(clip_collect, Player.instance.cachedTransform);
		}
		#endregion
	}
}

/*
 * Keeps one registry of loaded Unity assets and asset bundles that lasts across scene loads, keyed
 * by string, with a reference count for each key. Init must run before any Regist method, because
 * those use the static instance without checking it. UnRegist, GetCopy, GetOrigin and the release
 * methods check HasInstance instead. The first registration of a key loads the asset and stores a
 * count of 1, and each later registration of that key only raises the count. UnRegist and
 * UnRegistBundle lower the count and drop the entry at zero. Keys marked for auto release are
 * unregistered together by AutoRelease, and ClearMemory runs Resources.UnloadUnusedAssets on the
 * registry object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Incoming.Script
{
    public class ResourcesRegister : MonoBehaviour
    {
        /// <summary>
        /// 单例
        /// </summary>
        protected static ResourcesRegister instance;
        /// <summary>
        /// 已加载资源字典
        /// </summary>
        protected Dictionary<string, Object> registedResources = new Dictionary<string, Object>();
        /// <summary>
        /// 资源的引用计数
        /// </summary>
        protected Dictionary<string, int> referencingCounter = new Dictionary<string, int>();
        /// <summary>
        /// 进入下一个场景时会被自动释放的的资源列表
        /// </summary>
        protected List<string> autoReleaseWhenLevelChangedList = new List<string>();
        /// <summary>
        /// 判断是否已经初始化完成
        /// </summary>
        /// <returns></returns>
        public static bool HasInstance()
        {
            // Unity overloads == for its objects, so this also reports false once the registry
            // component has been destroyed.
            if (instance == null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 初始化注册管理器
        /// </summary>
        public static void Init()
        {
            GameObject temp = new GameObject("ResourceRegister");

            // Keeping the host object across scene loads is what keeps the dictionaries and counts
            // alive between levels.
            DontDestroyOnLoad(temp);

            // Calling Init again creates a second object and replaces the static reference; the
            // earlier registry can no longer be reached through the static methods.
            instance = temp.AddComponent<ResourcesRegister>();
        }

        /// <summary>
        /// 加载并注册资源
        /// </summary>
        /// <typeparam name="T">资源类型</typeparam>
        /// <param name="_key">资源Id</param>
        /// <param name="_path">资源路径</param>
        public static void Regist<T>(string _key, string _path) where T : Object
        {
            // A key that is already present only gains a reference and _path is ignored, so a
            // different path under the same key is never loaded.
            if (instance.registedResources.ContainsKey(_key))
            {
                int tempReferencingCount = instance.referencingCounter[_key];

                tempReferencingCount++;

                instance.referencingCounter[_key] = tempReferencingCount;
            }
            else
            {
                // Resources.Load returns null when nothing of type T exists at the path; then no
                // entry or count is created and only a warning is logged.
                T temp = Resources.Load<T>(_path);

                if (temp != null)
                {
                    instance.registedResources.Add(_key, temp);
                    instance.referencingCounter.Add(_key, 1);
                }
                else
                {
                    Debug.LogWarning(_path + " is not exist! [ key : " + _key + " ]");
                }
            }
        }
        /// <summary>
        /// Uses the same counting rule as Regist, but loads a whole AssetBundle from a file path
        /// and stores the bundle itself as the entry.
        /// </summary>
        public static void RegistBundle(string _key, string _path)
        {
            if (instance.registedResources.ContainsKey(_key))
            {
                int tempReferencingCount = instance.referencingCounter[_key];

                tempReferencingCount++;

                instance.referencingCounter[_key] = tempReferencingCount;
            }
            else
            {
                AssetBundle tempTarget = AssetBundle.CreateFromFile(_path);

                if (tempTarget != null)
                {
                    instance.registedResources.Add(_key, tempTarget);
                    instance.referencingCounter.Add(_key, 1);
                }
                else
                {
                    Debug.LogWarning(_path + " is not exist! [ key : " + _key + " ]");
                }
            }
        }

        /// <summary>
        /// 异步加载并注册资源
        /// </summary>
        /// <typeparam name="T">资源类型</typeparam>
        /// <param name="_key">资源Id</param>
        /// <param name="_path">资源路径</param>
        public static IEnumerator RegistAsync<T>(string _key, string _path) where T : Object
        {
            // Counting happens before any load starts, so a key that is already present finishes
            // without waiting a frame.
            if (instance.registedResources.ContainsKey(_key))
            {
                int tempReferencingCount = instance.referencingCounter[_key];

                tempReferencingCount++;

                instance.referencingCounter[_key] = tempReferencingCount;

                yield break;
            }

            ResourceRequest request = Resources.LoadAsync<T>(_path);

            // Yielding the request suspends the calling coroutine until loading completes, and
            // another registration may add the same key in the meantime.
            yield return request;

            // Checking again after the wait keeps a concurrent load of the same key from throwing
            // on Add. That load counts as one more reference and its freshly loaded asset is not
            // stored. A null asset is skipped without a warning.
            if (instance.registedResources.ContainsKey(_key))
            {
                instance.referencingCounter[_key]++;
            }
            else if (request.asset != null)
            {
                instance.registedResources.Add(_key, request.asset);
                instance.referencingCounter.Add(_key, 1);
            }
        }

        /// <summary>
        /// 取消加载并清除资源
        /// </summary>
        /// <param name="_key">查找关键字</param>
        public static void UnRegist(string _key)
        {
            if (HasInstance())
            {
                // Unknown keys are ignored, so calling UnRegist after an entry is removed does
                // nothing.
                if (!instance.referencingCounter.ContainsKey(_key))
                {
                    return;
                }

                int tempReferencingCount = instance.referencingCounter[_key];

                tempReferencingCount--;

                // Example: a key registered twice has count 2; the first UnRegist stores 1, and
                // the second reaches 0 and removes both the entry and its count. Only the
                // dictionary reference is dropped; the asset is not unloaded here.
                if (tempReferencingCount == 0)
                {
                    instance.registedResources.Remove(_key);
                    instance.referencingCounter.Remove(_key);
                }
                else
                {
                    instance.referencingCounter[_key] = tempReferencingCount;
                }
            }
        }

        /// <summary>
        /// _includeLoadedObjects is passed to AssetBundle.Unload, which with true also destroys
        /// objects already loaded from the bundle.
        /// </summary>
        public static void UnRegistBundle(string _key, bool _includeLoadedObjects)
        {
            if (HasInstance())
            {
                if (!instance.referencingCounter.ContainsKey(_key))
                {
                    return;
                }

                int tempReferencingCount = instance.referencingCounter[_key];

                tempReferencingCount--;

                if (tempReferencingCount == 0)
                {
                    // The entry is cast with as, so the key is expected to have been registered
                    // through RegistBundle; an asset stored by Regist would give null here.
                    AssetBundle temp = instance.registedResources[_key] as AssetBundle;

                    temp.Unload(_includeLoadedObjects);

                    temp = null;

                    instance.registedResources.Remove(_key);
                    instance.referencingCounter.Remove(_key);
                }
                else
                {
                    instance.referencingCounter[_key] = tempReferencingCount;
                }
            }
        }

        /// <summary>
        /// 卸载未使用的资源,释放内存
        /// </summary>
        public static void ClearMemory()
        {
            if (HasInstance())
            {
                // The unload runs as a coroutine on the registry object, so this call returns at
                // once and the unload finishes in later frames.
                instance.StartCoroutine(instance.IE_ClearMemory());
            }
        }
        /// <summary>
        /// 标记为场景切换时自动释放的资源
        /// </summary>
        /// <param name="_key">查找关键字</param>
        public static void MarkAsAutoRelease(string _key)
        {
            if (HasInstance())
            {
                // Keys are appended without a duplicate check, so a key marked twice is
                // unregistered twice by AutoRelease.
                instance.autoReleaseWhenLevelChangedList.Add(_key);
            }
        }
        /// <summary>
        /// 清除在场景切换的时候释放的资源
        /// </summary>
        public static void AutoRelease()
        {
            if (HasInstance())
            {
                // Each marked key loses one reference through UnRegist; a key registered more
                // times than it was marked stays registered with a lower count.
                for (int i = 0; i < instance.autoReleaseWhenLevelChangedList.Count; i++)
                {
                    UnRegist(instance.autoReleaseWhenLevelChangedList[i]);
                }

                // Clearing the list here means each mark is used up by a single AutoRelease call.
                instance.autoReleaseWhenLevelChangedList.Clear();
            }
        }
        /// <summary>
        /// 获取已注册资源的副本
        /// </summary>
        /// <param name="_key">查找关键字</param>
        /// <returns></returns>
        public static Object GetCopy(string _key)
        {
            if (HasInstance())
            {
                // The dictionary is indexed without a ContainsKey check, so an unknown key throws
                // KeyNotFoundException, whereas GetOrigin returns null.
                Object temp = instance.registedResources[_key];
                // Instantiate clones the stored asset, so each call returns a new object and the
                // registered original stays unchanged.
                return Instantiate(temp);
            }

            return null;
        }
        /// <summary>
        /// 获取已注册资源的引用
        /// </summary>
        /// <param name="_key">查找关键字</param>
        /// <returns></returns>
        public static Object GetOrigin(string _key)
        {
            if (HasInstance())
            {
                if (instance.registedResources.ContainsKey(_key) == false)
                    return null;

                // Returns the stored object itself, so changes made through it are seen by every
                // holder of the key.
                Object temp = instance.registedResources[_key];
                return temp;
            }

            return null;
        }
        /// <summary>
        /// 卸载未使用的资源
        /// </summary>
        /// <returns></returns>
        protected IEnumerator IE_ClearMemory()
        {
            yield return Resources.UnloadUnusedAssets();
        }
    }
}

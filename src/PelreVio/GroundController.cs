using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Incoming.Script;

namespace PelreVio
{
    /// <summary>
    /// 
    /// 解释一下字段：
    /// 
    /// <b>List&lt;GameObject&gt; curPlacedGrounds:</b> 只保存当前在屏幕上可见的GroundCube对象。注意，第一个节点始终是游戏当前正在进行的那一个GroundCube
    /// 
    /// <b>loadedPrefabsNames：</b> 所有已注册的组块资源的路径，卸载时据此注销
    /// 
    /// <b>grounds:</b> 可以视为对象池。这里面的项目是要循环重复利用的，不会删除。
    /// </summary>
    public class GroundController : MonoBehaviour
    {
        private const string foreName = "Grounds/";
        public static GroundController instance;

        private IndexQueue<GroundCube> curPlacedGrounds = new IndexQueue<GroundCube>(10);
        private IndexQueue<GroundCube> toRemoveGrounds = new IndexQueue<GroundCube>(10);

        /// <summary>
        /// 当前显示在屏幕中最后一个地面。此对象应为 curPlacedGrounds的最后一个
        /// </summary>
        private GroundCube curLastGround;

        private List<string> loadedPrefabsNames;

        private Queue<string> toPlacingSpecialGroundsKeys = new Queue<string>(10);

        /// <summary>
        /// 专门用于存储读取关联对象的次数
        /// </summary>
        public Dictionary<string, int> sharedIndexCounter;

        private Incoming.Script.GameObjectKeyPool<string, GroundCube> specialGrounds;

        private Incoming.Script.GameObjectRandomPool<GroundCube> safetyGrounds;
        private Incoming.Script.GameObjectRandomPool<GroundCube> grounds;

        /// <summary>
        /// The grounds which make player been placed to boss generated position
        /// </summary>
        private Incoming.Script.GameObjectRandomPool<GroundCube> bossGrounds;
        private Incoming.Script.GameObjectPool<GroundCube> bossGenerationGrounds;

        [System.NonSerialized]
        public bool isGroundReady = false;

        [System.NonSerialized]
        public GroundType currentGroundType;

        /// <summary>
        /// 当前处在哪个星球上
        /// </summary>
        public int curStarID { get; private set; }

        /// <summary>
        /// 还没有达到生成<seealso cref="frontGroundCount"/> 要求的数量而缺少的组块数量
        /// </summary>
        public int frontLackedCount
        {
            get { return Mathf.Max(0, frontGroundCount - curPlacedGrounds.count); }
        }

        private int frontGroundCount = 3;
        public int FrontGroundCount
        {
            get
            {
                return frontGroundCount;
            }
            set
            {
                value = Mathf.Clamp(value, 2, 10);
                frontGroundCount = value;
            }
        }

        private int behindGroundCount = 1;
        public int BehindGroundCount
        {
            get
            {
                return behindGroundCount;
            }
            set
            {
                value = Mathf.Clamp(value, 1, 10);
                behindGroundCount = value;
            }
        }

        public float curEndDistance
        {
            get
            {
                if (curLastGround != null)
                {
                    return curLastGround.cubeStartLength + curLastGround.cubeTotalLength;
                }

                return 0;
            }
        }

        public bool shouldGenerateEnemy = true;

        public int[] requiredEnemyIds { get; private set; }
        public int[] requiredItemIds { get; private set; }
        public int[] requiredFootstepIds { get; private set; }

        #region events
        public static event System.Action<float> event_OnGroundPlaced;
        #endregion

        private Transform helper;

        public void Load(int _starID, int _levelID, GameMode _mode)
        {
            curStarID = _starID;

            PELVITIXNode_Ground groundInfo = PELVITIXContainer.instance.groundList[_starID + "_" + _levelID + "_" + (_mode == GameMode.Epic ? "Epic" : "Normal")];

            Load(groundInfo);
        }

        private void Load(PELVITIXNode_Ground bg)
        {
            HashSet<int> enemyIds = new HashSet<int>();
            HashSet<int> itemIds = new HashSet<int>();
            HashSet<int> footstepsIds = new HashSet<int>();

            loadedPrefabsNames = new List<string>(bg.groundSaftyPrefabs.Length + bg.groundPrefabs.Length + bg.groundBossPrefabs.Length + bg.groundSpecialPrefabs.Length - 4);

            RegistGrounds(foreName, bg.groundSaftyPrefabs, enemyIds, itemIds, footstepsIds, ref safetyGrounds, 6);
            RegistGrounds(foreName, bg.groundPrefabs, enemyIds, itemIds, footstepsIds, ref grounds, 12);
            RegistGrounds(foreName, new[] { bg.groundBossPrefabs[0], bg.groundBossPrefabs[1] }, enemyIds, itemIds, footstepsIds, ref bossGenerationGrounds, 1);
            string[] bossGroundPrefabs = new string[bg.groundBossPrefabs.Length - 1];
            bossGroundPrefabs[0] = bg.groundBossPrefabs[0];
            for (int i = 1; i < bossGroundPrefabs.Length; i++)
            {
                bossGroundPrefabs[i] = bg.groundBossPrefabs[i + 1];
            }
            RegistGrounds(foreName, bossGroundPrefabs, enemyIds, itemIds, footstepsIds, ref bossGrounds, 12);

            RegistGrounds(foreName, bg.groundSpecialPrefabs, enemyIds, itemIds, footstepsIds, ref specialGrounds);

            GatherIDs(enemyIds, itemIds, footstepsIds);
        }

        public void LoadFromMaker()
        {
            if (MakerUtility.toTestCubeFiles != null && MakerUtility.toTestCubeFiles.Count > 0)
            {
                HashSet<int> enemyIds = new HashSet<int>();
                HashSet<int> itemIds = new HashSet<int>();
                HashSet<int> footstepsIds = new HashSet<int>();

                string dir = Application.persistentDataPath + "/PELVITIX/";
                MakerFile[] files = new MakerFile[MakerUtility.toTestCubeFiles.Count];

                loadedPrefabsNames = new List<string>(MakerUtility.toTestCubeFiles.Count);

                for (int i = 0; i < MakerUtility.toTestCubeFiles.Count; i++)
                {
                    using (System.IO.FileStream fs = new System.IO.FileStream(dir + MakerUtility.toTestCubeFiles[i], System.IO.FileMode.Open))
                    {
                        files[i] = null;
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        bf.Binder = new MakerFileBinder();
                        files[i] = bf.Deserialize(fs) as MakerFile;
                        fs.Close();

                        curStarID = files[i].chapterID;

                        string key1 = MakerUtility.toTestCubeFiles[i];
                        loadedPrefabsNames.Add(key1);
                        ResourcesRegister.Regist<GameObject>(key1, foreName + files[i].basePrefab);

                        GroundCube cube = (ResourcesRegister.GetOrigin(key1) as GameObject).GetComponent<GroundCube>();
                        cube.attachedFiles = new MakerFile[0];
                        cube.AttachGentable(files[i]);
                        cube.key = key1;

                        if (!sharedIndexCounter.ContainsKey(key1))
                        {
                            sharedIndexCounter.Add(key1, 0);
                        }

                        fs.Close();

                        GatherIDs(enemyIds, files[i].enemyRefID, itemIds, files[i].itemRefIDs, footstepsIds, cube.requiredFootstepsIds);
                    }
                }

                GameObject[] goes = new GameObject[loadedPrefabsNames.Count];
                for (int i = 0; i < goes.Length; i++)
                {
                    goes[i] = ResourcesRegister.GetOrigin(loadedPrefabsNames[i]) as GameObject;
                }

                int count = Mathf.Max(1, 12 / goes.Length);
                safetyGrounds = new Incoming.Script.GameObjectRandomPool<GroundCube>(goes, count);
                grounds = new Incoming.Script.GameObjectRandomPool<GroundCube>(goes, count);

                GatherIDs(enemyIds, itemIds, footstepsIds);
            }
            else
            {
                Debug.LogError("尝试进入测试场景，但根本就没有填写具体要测试哪些块");
            }
        }

        public void PlaceSomeGroundForBegining()
        {
            #region clear all
            isGroundReady = false;
            curLastGround = null;
            #endregion

            currentGroundType = GroundType.Safety;

            switch (PELVITIXContainer.instance.curGameMode)
            {
                case GameMode.Endless:
                    shouldGenerateEnemy = true;

                    PlaceGround();
                    if (!curLastGround.hasSetup)
                    {
                        curLastGround.SetEnemiesAndItems();
                        curLastGround.SetTraps();
                    }

                    currentGroundType = GroundType.Default;
                    for (int i = 2; i < frontGroundCount; i++)
                    {
                        PlaceGround();
                        if (!curLastGround.hasSetup)
                        {
                            curLastGround.SetEnemiesAndItems();
                            curLastGround.SetTraps();
                        }
                    }

                    break;
                case GameMode.MakerTest:
                    shouldGenerateEnemy = true;
                    currentGroundType = GroundType.Default;
                    for (int i = 0; i < frontGroundCount; i++)
                    {
                        PlaceGround();
                        if (!curLastGround.hasSetup)
                        {
                            curLastGround.SetItemAndEnemyRandom(1);
                            curLastGround.SetTraps();
                        }
                    }

                    break;
                case GameMode.Story:
                case GameMode.Epic:
                    shouldGenerateEnemy = true;

                    PlaceGround();
                    if (!curLastGround.hasSetup)
                    {
                        curLastGround.SetEnemiesAndItems();
                        curLastGround.SetTraps();
                    }
                    break;
            }
        }

        /// <summary>
        /// 仅在主菜单和商店菜单中调用此。
        /// </summary>
        public void UnloadWhenGameEnd()
        {
            curLastGround = null;
            UnLoadAll();
        }

        private void UnLoadAll()
        {
            if (grounds != null)
            {
                grounds.ClearAndDispose();
                grounds = null;
            }
            if (bossGrounds != null)
            {
                bossGrounds.ClearAndDispose();
                bossGrounds = null;
            }
            if (bossGenerationGrounds != null)
            {
                bossGenerationGrounds.ClearAndDispose();
                bossGenerationGrounds = null;
            }
            if (specialGrounds != null)
            {
                specialGrounds.ClearAndDispose();
                specialGrounds = null;
            }

            if (safetyGrounds != null)
            {
                safetyGrounds.ClearAndDispose();
                safetyGrounds = null;
            }

            if (loadedPrefabsNames != null)
            {
                for (int i = 0; i < loadedPrefabsNames.Count; i++)
                {
                    ResourcesRegister.UnRegist(loadedPrefabsNames[i]);
                }
            }

            sharedIndexCounter.Clear();
        }

        public void PlaceGround(string _key)
        {
            GroundCube bg;
            GameObject go = specialGrounds.GetObjectWithKey(_key, out bg);
            PlaceGround(go, bg);
        }

        /// <summary>
        /// Places the ground.
        /// </summary>
        /// <param name="keys">The index map, which counts from the _back_ to the _front_ belongs to 0 - n </param>
        public void PlaceGround(string[] keys)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                toPlacingSpecialGroundsKeys.Enqueue(keys[i]);
            }
        }

        /// <summary>
        /// 生成下一个地面。前方地面不多于两个时，按需立即布置物品、怪物和陷阱
        /// </summary>
        /// <param name="_setupImmediately">If set to <c>true</c> is setup.</param>
        public void PlaceGround(bool _setupImmediately)
        {
            PlaceGround();
            if (curPlacedGrounds.count <= 2)
            {
                if (PELVITIXContainer.instance.curGameMode == GameMode.MakerTest)
                {
                    if (!curLastGround.hasSetup)
                    {
                        curLastGround.SetItemAndEnemyRandom(1);
                        curLastGround.SetTraps();
                    }
                }
                else if (_setupImmediately)
                {
                    if (!curLastGround.hasSetup)
                    {
                        curLastGround.SetItemAndEnemyRandom(1);
                        curLastGround.SetTraps();
                    }
                }
            }
        }

        /// <summary>
        /// Places the resurrect ground.
        /// </summary>
        /// <returns>The second startLength</returns>
        public float PlaceResurrectGround()
        {
            int index = -1;
            for (int i = 0; i < toRemoveGrounds.count; i++)
            {
                if (toRemoveGrounds[i].name.Contains("s_"))
                {
                    index = i;
                }
            }

            if (index != -1)
            {
                Debug.Log("已经有安全地面了，不重新生成");
                return toRemoveGrounds[index].cubeStartLength + 5;
            }

            while (toRemoveGrounds.count > 0)
            {
                toRemoveGrounds.Dequeue().gameObject.SetActive(false);
            }

            int count = Mathf.Max(behindGroundCount, 2);
            for (int i = 0; i < count; i++)
            {
                GroundCube cube;
                safetyGrounds.GetObject(out cube);
                toRemoveGrounds.Enqueue(cube);
            }

            Vector3 background_startStartPoint = curPlacedGrounds[0].transform.position;
            Quaternion backgorund_startQuaternionPoint = curPlacedGrounds[0].transform.rotation;
            float background_startStartLength = curPlacedGrounds[0].cubeStartLength;

            for (int i = count - 1; i >= 0; i--)
            {
                GroundCube cube = toRemoveGrounds[i];
                Transform ctranform = cube.transform;
                ctranform.position = Vector3.zero;
                ctranform.rotation = Quaternion.identity;
                cube.cubeStartLength = 0;
                Vector3 temp1, temp2;
                //should start from zero
                cube.GetPositionForNonePlayer(cube.cubeTotalLength, out temp1, out temp2);

                helper.position = temp1;
                temp2.y = 0;
                helper.rotation = Quaternion.LookRotation(temp2);
                ctranform.parent = helper;

                helper.position = background_startStartPoint;
                helper.rotation = backgorund_startQuaternionPoint;
                ctranform.parent = null;

                //Should be equal
                cube.cubeStartLength = background_startStartLength - cube.cubeTotalLength;
                background_startStartPoint = ctranform.position;
                backgorund_startQuaternionPoint = ctranform.rotation;
                background_startStartLength = cube.cubeStartLength;

                cube.gameObject.SetActive(true);
            }

            return toRemoveGrounds.PeekReversed().cubeStartLength + 5;
        }

        /// <summary>
        /// 专门用于生成普通地面或者安全地面，不常常调用
        /// </summary>
        private void PlaceGround()
        {
            GroundCube bg = null;
            if (toPlacingSpecialGroundsKeys.Count > 0)
            {
                PlaceGround(toPlacingSpecialGroundsKeys.Dequeue());
            }
            else
            {
                GameObject go;
                switch (currentGroundType)
                {
                    case GroundType.Safety:
                        go = safetyGrounds.GetObjectRandom(out bg);
                        break;
                    case GroundType.Default:
                        go = grounds.GetObjectRandom(out bg);
                        break;
                    case GroundType.BossCameout:
                        go = bossGenerationGrounds.GetObject(out bg);
                        currentGroundType = GroundType.Boss;
                        break;
                    case GroundType.Boss:
                        go = bossGrounds.GetObjectRandom(out bg);
                        break;
                    default:
                        go = grounds.GetObjectRandom(out bg);
                        break;
                }

                PlaceGround(go, bg);
            }
        }

        /// <summary>
        /// Places the ground.
        /// </summary>
        /// <param name="_ground">The ground object.</param>
        /// <param name="_cube">The ground cube.</param>
        private void PlaceGround(GameObject _ground, GroundCube _cube)
        {
            if (curPlacedGrounds.count == 0)
            {
                _cube.cubeStartLength = 0;
                _cube.transform.position = Vector3.zero;
                _cube.transform.rotation = Quaternion.identity;
            }
            else
            {
                _cube.cubeStartLength = curLastGround.cubeStartLength + curLastGround.cubeTotalLength;
                _cube.transform.position = curLastGround.endPoint;
                _cube.transform.rotation = curLastGround.endPointQuaternion;
            }

            curLastGround = _cube;

            _cube.SetCurve(0);
            curPlacedGrounds.Enqueue(_cube);

            _ground.SetActive(true);

            if (_cube.groundAnimator != null)
            {
                _cube.groundAnimator.SetInteger("State", 0);
            }

            if (event_OnGroundPlaced != null)
            {
                event_OnGroundPlaced(curLastGround.cubeStartLength + curLastGround.cubeTotalLength);
            }
        }

        public void GetCurvePosition(float _curDistance, out Vector3 _pos, out Vector3 _dir)
        {
            GroundCube curGround = curPlacedGrounds.Peek();
            GroundCube.DistanceFlag flag = curGround.GetPosition(_curDistance, out _pos, out _dir);
            if (flag == GroundCube.DistanceFlag.NotInside)
            {
#if UNITY_EDITOR
                if (curPlacedGrounds.count >= 1)
                {
#endif
                    GroundCube removedCube = curPlacedGrounds.Dequeue();

                    if (toRemoveGrounds.count >= behindGroundCount)
                    {
                        toRemoveGrounds.Dequeue().gameObject.SetActive(false);
                    }

                    toRemoveGrounds.Enqueue(removedCube);

                    if (curPlacedGrounds.count < frontGroundCount)
                    {
                        int thisFrameanimCount = frontGroundCount - curPlacedGrounds.count;
                        for (int i = 0; i < thisFrameanimCount; i++)
                        {
                            PlaceGround();
                        }
                    }

                    curGround = curPlacedGrounds.Peek();
                    curGround.GetPosition(_curDistance, out _pos, out _dir);

                    if (curPlacedGrounds.count >= 2)
                    {
                        if (PELVITIXContainer.instance.curGameMode == GameMode.MakerTest)
                        {
                            if (!curPlacedGrounds[1].hasSetup)
                            {
                                curPlacedGrounds[1].SetItemAndEnemyRandom(1);
                                curPlacedGrounds[1].SetTraps();
                            }
                        }
                        else
                        {
                            if (!curPlacedGrounds[1].hasSetup)
                            {
                                curPlacedGrounds[1].SetEnemiesAndItems();
                                curPlacedGrounds[1].SetTraps();
                            }
                        }
                    }
#if UNITY_EDITOR
                }
                else
                {
                    Debug.LogError(string.Format("something wrong, the cur placed grounds count is {0}", curPlacedGrounds.count));
                }
#endif
            }
            else if (flag == GroundCube.DistanceFlag.GoBack)      //尝试往后退。这样很消耗性能
            {
                Debug.Log("尝试往后退。这样很消耗性能，非特殊情况一定要尽量避免");
                curPlacedGrounds.EnqueueReversed(toRemoveGrounds.DequeueReversed());

                curGround = curPlacedGrounds.Peek();
                curGround.SetCurve(curGround.curves.Length - 1);

                curGround.GetPosition(_curDistance, out _pos, out _dir);
            }
        }

        public int GetFootStepsId(int _index, float _heightToCurvePos)
        {
            return GetCurrentGroundCube().GetFootStepsID(_index, _heightToCurvePos);
        }

        public GroundCube GetCurrentGroundCube()
        {
            return curPlacedGrounds.Peek();
        }

        /// <summary>
        /// 根据已经行进的距离找出所在的组块
        /// </summary>
        /// <param name="_distanceHasRan">已经行进的距离</param>
        /// <returns></returns>
        public GroundCube GetCurrentGroundCube(float _distanceHasRan)
        {
            for (int i = toRemoveGrounds.count - 1; i >= 1; i--)                    //不包含最远的一个地块，因为即便最远的一个也在此范围内，也基本没有什么意义了
            {
                if (toRemoveGrounds[i].cubeStartLength <= _distanceHasRan && _distanceHasRan < toRemoveGrounds[i].cubeStartLength + toRemoveGrounds[i].cubeTotalLength)
                {
                    return toRemoveGrounds[i];
                }
            }

            for (int i = 1; i < curPlacedGrounds.count; i++)
            {
                if (curPlacedGrounds[i].cubeStartLength > _distanceHasRan)
                {
                    return curPlacedGrounds[i - 1];
                }
            }

            return curLastGround;
        }

        private void RegistGrounds(string _path, string[] _files, HashSet<int> _enemyIDs, HashSet<int> _itemIDs, HashSet<int> _footIDs, ref GameObjectPool<GroundCube> _pool, int _recommendCount)
        {
            _path = _path + _files[0] + "/";

            GameObject[] res = new GameObject[_files.Length - 1];
            for (int i = 1; i < _files.Length; i++)
            {
                string path = _path + _files[i];
                ResourcesRegister.Regist<GameObject>(path, path);
                loadedPrefabsNames.Add(path);
                res[i - 1] = ResourcesRegister.GetOrigin(path) as GameObject;

                if (!sharedIndexCounter.ContainsKey(path))
                {
                    sharedIndexCounter.Add(path, 0);
                }

                GroundCube cube = res[i - 1].GetComponent<GroundCube>();
                cube.key = path;
                cube.LoadAttachedFiles(foreName);

                GatherIDs(_enemyIDs, cube.requiredEnemyIds,
                 _itemIDs, cube.requiredCollectiveObjectIds, _footIDs, cube.requiredFootstepsIds);
            }

            int count = Mathf.Max(1, _recommendCount / _files.Length);
            _pool = new Incoming.Script.GameObjectRandomPool<GroundCube>(res, count);
        }

        private void RegistGrounds(string _path, string[] _files, HashSet<int> _enemyIDs, HashSet<int> _itemIDs, HashSet<int> _footIDs, ref GameObjectRandomPool<GroundCube> _pool, int _recommendCount)
        {
            _path = _path + _files[0] + "/";

            GameObject[] res = new GameObject[_files.Length - 1];
            for (int i = 1; i < _files.Length; i++)
            {
                string path = _path + _files[i];
                ResourcesRegister.Regist<GameObject>(path, path);
                loadedPrefabsNames.Add(path);
                res[i - 1] = ResourcesRegister.GetOrigin(path) as GameObject;

                if (!sharedIndexCounter.ContainsKey(path))
                {
                    sharedIndexCounter.Add(path, 0);
                }

                GroundCube cube = res[i - 1].GetComponent<GroundCube>();
                cube.key = path;
                cube.LoadAttachedFiles(foreName);

                GatherIDs(_enemyIDs, cube.requiredEnemyIds, _itemIDs, cube.requiredCollectiveObjectIds, _footIDs, cube.requiredFootstepsIds);
            }

#region register the show 
            int count = Mathf.Max(1, _recommendCount / _files.Length);
            _pool = new GameObjectRandomPool<GroundCube>(res, count);
#endregion
        }

        private void RegistGrounds(string _path, string[] _files, HashSet<int> _enemyIDs, HashSet<int> _itemIDs, HashSet<int> _footIDs, ref GameObjectKeyPool<string, GroundCube> _pool)
        {
            _path = _path + _files[0] + "/";

            GameObject[] res = new GameObject[_files.Length - 1];
            string[] resKeys = new string[res.Length];
            for (int i = 1; i < _files.Length; i++)
            {
                string path = _path + _files[i];
                ResourcesRegister.Regist<GameObject>(path, path);
                loadedPrefabsNames.Add(path);
                res[i - 1] = ResourcesRegister.GetOrigin(path) as GameObject;
                resKeys[i - 1] = _files[i];

                if (!sharedIndexCounter.ContainsKey(path))
                {
                    sharedIndexCounter.Add(path, 0);
                }

                GroundCube cube = res[i - 1].GetComponent<GroundCube>();
                cube.key = path;
                cube.LoadAttachedFiles(foreName);

                GatherIDs(_enemyIDs, cube.requiredEnemyIds,
                _itemIDs, cube.requiredCollectiveObjectIds, _footIDs, cube.requiredFootstepsIds);
            }

            _pool = new Incoming.Script.GameObjectKeyPool<string, GroundCube>(res, resKeys, 1);
        }

        private void GatherIDs(HashSet<int> _enemyIDs, int[] _enemies, HashSet<int> _itemIDs, int[] _items, HashSet<int> _footIDs, int[] _foots)
        {
            if (_enemies != null)
            {
                for (int i = 0; i < _enemies.Length; i++)
                {
                    _enemyIDs.Add(_enemies[i]);
                }
            }

            if (_items != null)
            {
                for (int i = 0; i < _items.Length; i++)
                {
                    _itemIDs.Add(_items[i]);
                }
            }

            if (_foots != null)
            {
                for (int i = 0; i < _foots.Length; i++)
                {
                    _footIDs.Add(_foots[i]);
                }
            }
        }

        private void GatherIDs(HashSet<int> enemyIds, HashSet<int> itemIds, HashSet<int> footstepsIds)
        {
            if (enemyIds.Count > 0)
            {
                int[] temp = new int[enemyIds.Count];
                enemyIds.CopyTo(temp);
                requiredEnemyIds = temp;
            }
            else
            {
                requiredEnemyIds = null;
            }

            if (itemIds.Count > 0)
            {
                int[] temp = new int[itemIds.Count];
                itemIds.CopyTo(temp);
                requiredItemIds = temp;
            }
            else
            {
                requiredItemIds = null;
            }

            if (footstepsIds.Count > 0)
            {
                int[] temp = new int[footstepsIds.Count];
                footstepsIds.CopyTo(temp);
                requiredFootstepIds = temp;
            }
            else
            {
                requiredFootstepIds = null;
            }
        }

        public enum GroundType
        {
            Safety,
            Default,
            Boss,
            BossCameout
        }

        private void Awake()
        {
            instance = this;
            sharedIndexCounter = new Dictionary<string, int>();
            GameObject go = new GameObject("TransformHelper");
            helper = go.transform;
        }
    }
}

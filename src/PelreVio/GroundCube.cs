/*
 * Represents one track segment built from line and arc curves, and maps distance travelled to
 * world positions and directions on it. cubeStartLength places the segment on the overall run. The
 * stateful GetPosition walks a curve cursor kept by SetCurve, while the GetPositionForNonePlayer
 * overloads scan the curves afresh on each call. LoadAttachedFiles deserializes MakerFile layouts.
 * One layout is then chosen (round robin through a counter shared by key, by index, or at random)
 * to place enemies and items and to supply traps and AI probes. Update fires that file's traps as
 * the Player's distance passes them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace PelreVio
{
    public class GroundCube : MonoBehaviour
    {

        /// <summary>
        /// Key into GroundController.instance.sharedIndexCounter; cubes with the same key share one
        /// round-robin position through their files.
        /// </summary>
        [HideInInspector]
        public string key;

        /// <summary>
        /// Index of the attached file whose objects were placed last; traps, AI probes and
        /// GetAIPath all read from this file.
        /// </summary>
        private int curUsingFileIndex;

        public Animator groundAnimator;

        /// <summary>
        /// Distance along the whole run at which this cube begins; the lookups subtract it to get a
        /// distance local to the cube.
        /// </summary>
        public float cubeStartLength;

        /// <summary>
        /// Compared against the local distance (after cubeStartLength is subtracted), so it is
        /// measured from the cube's own start.
        /// </summary>
        public float cubeTotalLength;

        /// <summary>
        /// Cursor used by GetPosition; curCurveStartLength is the absolute distance at which that
        /// curve begins, and both are kept by SetCurve.
        /// </summary>
        protected int curCurveIndex;

        protected float curCurveStartLength;

        public Curve[] curves;

        /// <summary>
        /// Groups of consecutive curves, each with height bands and footstep ids; the active one is
        /// tracked by curGroundAreaIndex and advanced in SetCurve.
        /// </summary>
        public GroundArea[] curveAreas;

        public string[] attachedFilePathes;

        [HideInInspector]
        [SerializeField]
        public MakerFile[] attachedFiles;

        /// <summary>
        /// Distinct ids gathered from all loaded files by LoadAttachedFiles; their order follows
        /// HashSet enumeration.
        /// </summary>
        [NonSerialized]
        public int[] requiredEnemyIds;

        [NonSerialized]
        public int[] requiredCollectiveObjectIds;

        public int[] requiredFootstepsIds;

        /// <summary>
        /// Result of GetPosition: Inside when a point was produced, GoBack before the first curve,
        /// NotInside past the last one.
        /// </summary>
        public enum DistanceFlag
        {
            Inside = 0,
            NotInside,
            GoBack
        }

        /// <summary>
        /// Raised with the trap's message each time Update fires a trap.
        /// </summary>
        public static event System.Action<string> OnPlayerEnterTrigger;

        /// <summary>
        /// In Epic mode, a non-empty heroPathes on GroundPathesExtension replaces
        /// attachedFilePathes. With no paths the method returns early, leaving attachedFiles, the
        /// required id arrays and the shared counter untouched.
        /// </summary>
        public void LoadAttachedFiles(string _rootDirectory)
        {
            string[] path = null;
            if (PELVITIXContainer.instance.curGameMode == GameMode.Epic)
            {
                var pathesExtension = GetComponent<GroundPathesExtension>();
                if (pathesExtension != null && pathesExtension.heroPathes != null
                    && pathesExtension.heroPathes.Length > 0)
                {
                    path = pathesExtension.heroPathes;
                }
                else
                {
                    path = attachedFilePathes;
                }
            }
            else
            {
                path = attachedFilePathes;
            }

            if (path == null || path.Length == 0)
            {
                return;
            }

            attachedFiles = new MakerFile[path.Length];
            HashSet<int> collectiveObjectSet = new HashSet<int>();
            HashSet<int> enemyObjectSet = new HashSet<int>();

            for (int walker = 0; walker < path.Length; walker++)
            {
                // With useMakerFile, the ".bytes" file under PELVITIXFolderPath is tried first,
                // and any exception falls back to the Resources asset at the same relative path.
                // If that also fails, the path is logged and the exception rethrown, which leaves
                // attachedFiles partly filled.
                if (PELVITIXContainer.useMakerFile)
                {
                    try
                    {
                        attachedFiles[walker] = Incoming.Tools.Serialization.Deserialize<MakerFile>(PELVITIXContainer.PELVITIXFolderPath + _rootDirectory + path[walker] + ".bytes");
                    }
                    catch
                    {
                        try
                        {
                            var read = Resources.Load<TextAsset>(_rootDirectory + path[walker]);
                            attachedFiles[walker] = Incoming.Tools.Serialization.Deserialize<MakerFile>(read);
                            Resources.UnloadAsset(read);
                        }
                        catch
                        {
                            Debug.Log(_rootDirectory + path[walker]);
                            throw;
                        }
                    }
                }
                else
                {
                    try
                    {
                        var file = Resources.Load<TextAsset>(_rootDirectory + path[walker]);
                        attachedFiles[walker] = Incoming.Tools.Serialization.Deserialize<MakerFile>(file);
                        Resources.UnloadAsset(file);
                    }
                    catch
                    {
                        Debug.Log(_rootDirectory + path[walker]);
                        throw;
                    }
                }

                // The sets merge ids across all files, so an id used by several files appears once
                // in the required arrays.
                for (int i = 0; i < attachedFiles[walker].itemRefIDs.Length; i++)
                {
                    collectiveObjectSet.Add(attachedFiles[walker].itemRefIDs[i]);
                }

                for (int i = 0; i < attachedFiles[walker].enemyRefID.Length; i++)
                {
                    enemyObjectSet.Add(attachedFiles[walker].enemyRefID[i]);

                }
            }

            // Resets this key's round-robin counter, so the next SetEnemiesAndItems() for the key
            // starts at file 0.
            GroundController.instance.sharedIndexCounter[key] = 0;

            //记录地图中需要的东西
            requiredEnemyIds = new int[enemyObjectSet.Count];
            enemyObjectSet.CopyTo(requiredEnemyIds);

            requiredCollectiveObjectIds = new int[collectiveObjectSet.Count];
            collectiveObjectSet.CopyTo(requiredCollectiveObjectIds);
        }

        public bool hasSetup { get; private set; }

        /// <summary>
        /// World position of the last curve's end point B; throws on an empty curves array.
        /// </summary>
        public Vector3 endPoint
        {
            get
            {
                Vector3 pos;
                var lastCurve = curves[curves.Length - 1];
                pos = transform.TransformPoint(lastCurve.B);
                return pos;
            }
        }

        /// <summary>
        /// Local-space direction; endPointQuaternion converts it to world space and builds a
        /// rotation facing it.
        /// </summary>
        public Vector3 nextCubeDirection = Vector3.forward;

        public Quaternion endPointQuaternion
        {
            get
            {
                return Quaternion.LookRotation(transform.TransformDirection(nextCubeDirection));
            }
        }

        /// <summary>
        /// Recomputes the curve's start by adding the lengths of all earlier curves to
        /// cubeStartLength. Example: start 100 and lengths 20 and 30 make SetCurve(2) start at 150.
        /// The area index resets at curve 0 and advances by one only when the new index is exactly
        /// one past the current area's endCurveIndex; any other index change leaves it unchanged.
        /// </summary>
        public void SetCurve(int _index)
        {
            curCurveIndex = _index;
            curCurveStartLength = cubeStartLength;
            for (int walker = 0; walker < _index; walker++)
            {
                curCurveStartLength += this.curves[walker].Length;
            }

            if (_index == 0)
            {
                curGroundAreaIndex = 0;
            }
            else if (_index == curveAreas[curGroundAreaIndex].endCurveIndex + 1)
            {
                curGroundAreaIndex++;
            }
        }

        

        /// <summary>
        /// t is the fraction of the way through the current curve. When it leaves 0..1, the cursor
        /// moves one curve in that direction and t is recomputed and clamped, so one call steps at
        /// most one curve. Example: curve start 150, length 30 and distance 190 give t ≈ 1.33, so
        /// the cursor moves to the next curve. A distance beyond that curve too is clamped to its
        /// end until later calls catch up.
        /// </summary>
        public DistanceFlag GetPosition(float _playerRanDistance, out Vector3 _result, out Vector3 _direction)
        {
            float t = (_playerRanDistance - curCurveStartLength) / curves[curCurveIndex].Length;
            if (t < 0)
            {
                
                if (curCurveIndex == 0)
                {
                    _result = Vector3.zero;
                    _direction = Vector3.zero;
                    return DistanceFlag.GoBack;
                }
                SetCurve(curCurveIndex - 1);
                t = (_playerRanDistance - curCurveStartLength) / curves[curCurveIndex].Length;
                t = Mathf.Clamp(t, 0, 1);
            }
            else if (t > 1)
            {

                if (curCurveIndex == curves.Length - 1)
                {
                    _result = Vector3.zero;
                    _direction = Vector3.zero;
                    return DistanceFlag.NotInside;
                }
                SetCurve(curCurveIndex + 1);
                t = (_playerRanDistance - curCurveStartLength) / curves[curCurveIndex].Length;
                t = Mathf.Clamp(t, 0, 1);
            }

            // Curves work in local space, so the point and direction are taken to world space; the
            // direction is not normalized.
            curves[curCurveIndex].GetPos(t, out _result, out _direction);
            _result = transform.TransformPoint(_result);
            _direction = transform.TransformDirection(_direction);
            return DistanceFlag.Inside;
        }
        /// <summary>
        /// Stateless scan from the first curve, subtracting each length until the remaining
        /// distance fits. Example: start 100 and lengths 20 and 30 turn distance 135 into local 35,
        /// then 15 on curve 1, so t = 0.5 and 1 is returned. Distances at or past cubeTotalLength
        /// give the end of the last curve. A distance before the start gives a negative t on curve
        /// 0 rather than being clamped.
        /// </summary>
        public int GetPositionForNonePlayer(float _distanceHasRan, out Vector3 _result, out Vector3 _direction)
        {
            _distanceHasRan -= cubeStartLength;
            if (_distanceHasRan >= cubeTotalLength)
            {
                int index = curves.Length - 1;
                float t = 1;
                curves[index].GetPos(t, out _result, out _direction);
                _result = transform.TransformPoint(_result);
                _direction = transform.TransformDirection(_direction);
                return index;
            }
            for (int walker = 0; walker < curves.Length; walker++)
            {
                if (_distanceHasRan <= curves[walker].Length)
                {
                    float t = _distanceHasRan / curves[walker].Length;
                    curves[walker].GetPos(t, out _result, out _direction);
                    _result = transform.TransformPoint(_result);
                    _direction = transform.TransformDirection(_direction);
                    return walker;
                }
                else
                {
                    _distanceHasRan -= curves[walker].Length;
                }
            }

            // Reached only when the local distance is below cubeTotalLength but beyond the summed
            // curve lengths; callers get -1 with a zero point and forward direction.
            Debug.LogWarning("在地面中没有找到对应的曲线，是不是出问题了？ targetLength = " + _distanceHasRan + " startLength = " + cubeStartLength + " endLength = " + (cubeStartLength + cubeTotalLength));
            _result = Vector3.zero;
            _direction = Vector3.forward;
            return -1;
        }

        
        /// <summary>
        /// Same scan without the direction and without the past-the-end case, so any distance
        /// beyond the summed curve lengths logs a warning and returns -1.
        /// </summary>
        public int GetPositionForNonePlayer(float _distanceHasRan, out Vector3 _result)
        {
            _distanceHasRan -= cubeStartLength;
            for (int walker = 0; walker < curves.Length; walker++)
            {
                if (_distanceHasRan <= curves[walker].Length)
                {
                    float t = _distanceHasRan / curves[walker].Length;
                    curves[walker].GetPos(t, out _result);
                    _result = transform.TransformPoint(_result);
                    return walker;
                }
                else
                {
                    _distanceHasRan -= curves[walker].Length;
                }
            }
            Debug.LogWarning("在地面中没有找到对应的曲线，是不是出问题了？ targetLength = " + _distanceHasRan + " startLength = " + cubeStartLength + " endLength = " + (cubeStartLength + cubeTotalLength));
            _result = Vector3.zero;
            return -1;
        }

        /// <summary>
        /// _offset is expressed in the curve's own frame: it is rotated by LookRotation of the
        /// curve direction, so x is sideways to the path and y is up. It is added before the
        /// local-to-world transform.
        /// </summary>
        public int GetPositionForNonePlayer(float _distanceHasRan, Vector3 _offset, out Vector3 _result, out Vector3 _direction)
        {
            _distanceHasRan -= cubeStartLength;
            for (int walker = 0; walker < curves.Length; walker++)
            {
                if (_distanceHasRan <= curves[walker].Length)
                {
                    float t = _distanceHasRan / curves[walker].Length;
                    curves[walker].GetPos(t, out _result, out _direction);
                    _result = transform.TransformPoint(_result + Quaternion.LookRotation(_direction) * _offset);
                    _direction = transform.TransformDirection(_direction);
                    return walker;
                }
                else
                {
                    _distanceHasRan -= curves[walker].Length;
                }
            }
            Debug.LogWarning("在地面中没有找到对应的曲线，是不是出问题了？ targetLength = " + _distanceHasRan + " startLength = " + cubeStartLength + " endLength = " + (cubeStartLength + cubeTotalLength));
            _result = Vector3.zero;
            _direction = Vector3.forward;
            return -1;
        }

        /// <summary>
        /// Same as the offset overload above, but the direction is computed only to orient the
        /// offset and is not returned.
        /// </summary>
        public int GetPositionForNonePlayer(float _distanceHasRan, Vector3 _offset, out Vector3 _result)
        {
            _distanceHasRan -= cubeStartLength;
            for (int walker = 0; walker < curves.Length; walker++)
            {
                if (_distanceHasRan <= curves[walker].Length)
                {
                    float t = _distanceHasRan / curves[walker].Length;
                    Vector3 direction;
                    curves[walker].GetPos(t, out _result, out direction);
                    _result = transform.TransformPoint(_result + Quaternion.LookRotation(direction) * _offset);
                    return walker;
                }
                else
                {
                    _distanceHasRan -= curves[walker].Length;
                }
            }
            Debug.LogWarning("在地面中没有找到对应的曲线，是不是出问题了？ targetLength = " + _distanceHasRan + " startLength = " + cubeStartLength + " endLength = " + (cubeStartLength + cubeTotalLength));
            _result = Vector3.zero;
            return -1;
        }

        /// <summary>
        /// 得到某个ai探针的父与子
        /// </summary>
        public GroundAIProbe[] GetAIPath(GroundAIProbe _targetProbe, GroundAIProbe _startAIProbe = null)
        {
            // Follows preProbeIndex links back from the target until a probe whose predecessor is
            // itself, which acts as the root. The stack reverses the chain, so the result runs
            // from the root's successor to the target, excluding the root. Example: probe 0 (pre
            // 0), probe 1 (pre 0), probe 2 (pre 1) and target 2 give [1, 2].
            if(attachedFiles != null && attachedFiles.Length >= 1)
            {
                GroundAIProbe curProbe = _targetProbe;
                GroundAIProbe[] probes = attachedFiles[curUsingFileIndex].solution;
                Stack<GroundAIProbe> stack = new Stack<GroundAIProbe>(probes.Length);
                while (probes[curProbe.preProbeIndex] != curProbe)
                {
                    stack.Push(curProbe);
                    curProbe = probes[curProbe.preProbeIndex];
                }

                int count = stack.Count;
                GroundAIProbe[] result = new GroundAIProbe[count];
                for (int walker = 0; walker < count; walker++)
                {
                    result[walker] = stack.Pop();
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// 二分查找效率真高
        /// </summary>
        public GroundAIProbe GetNearestAIProbe(float _distanceHasRan)
        {
            // Binary search over solution, which must be sorted by triggerDistance, for the first
            // probe at or ahead of the local distance; returns null if every probe is behind.
            // Example: distances 10, 20, 30 and query 15 give mid 1 (20 > 15), so endIndex 1. The
            // final pair then picks index 1, because 10 < 15.
            if (attachedFiles != null && attachedFiles.Length >= 1)
            {
                var aiProbes = attachedFiles[curUsingFileIndex].solution;
                if (aiProbes == null || aiProbes.Length == 0)
                {
                    return null;
                }

                _distanceHasRan -= cubeStartLength;

                // With a single probe the loop never runs and m stays 0, so only the final
                // comparison decides.
                int startIndex = 0, endIndex = aiProbes.Length - 1, m = 0;
                while (startIndex < endIndex)
                {
                    if (endIndex - startIndex == 1)
                    {
                        if (aiProbes[startIndex].triggerDistance >= _distanceHasRan)
                        {
                            m = startIndex;
                        }
                        else
                        {
                            m = endIndex;
                        }
                        break;
                    }

                    int mid = (endIndex + startIndex) / 2;
                    if (aiProbes[mid].triggerDistance <= _distanceHasRan)
                        startIndex = mid;
                    else
                        endIndex = mid;
                }

                if (aiProbes[m].triggerDistance < _distanceHasRan)
                {
                    return null;
                }

                return aiProbes[m];
            }

            return null;
        }

        /// <summary>
        /// No range check is made, so an index outside solution throws.
        /// </summary>
        public GroundAIProbe GetAIProbe(int _index)
        {
            if (attachedFiles != null && attachedFiles.Length >= 1)
            {
                return attachedFiles[curUsingFileIndex].solution[_index];
            }

            return null;
        }

        /// <summary>
        /// Each enable starts unset; SetTraps marks the cube as set up again.
        /// </summary>
        protected void OnEnable()
        {
            hasSetup = false;
            curGroundAreaIndex = 0;
        }

        /// <summary>
        /// Without triggerList, Update fires nothing until SetTraps rebuilds it.
        /// </summary>
        protected void OnDisable()
        {
            triggerList = null;
        }

        protected void OnDestroy()
        {
            attachedFiles = null;
        }

        /// <summary>
        /// Only the trap at curTrapIndex is tested, so traps fire in array order and at most one
        /// per frame. A trap waits until every earlier trap in the array has fired.
        /// </summary>
        protected void Update()
        {
            if (triggerList != null && curTrapIndex < triggerList.Length)
            {
                // triggerList holds absolute distances, directly comparable to
                // Player.instance.DistanceHasRan.
                if (triggerList[curTrapIndex] - Player.instance.DistanceHasRan <= 0)
                {
                    // The trap is read from the file in use, which SetTraps() built triggerList from.
                    var trap = attachedFiles[curUsingFileIndex].traps[curTrapIndex];
                    trap.TakeAction();
                    if (OnPlayerEnterTrigger != null)
                    {
                        OnPlayerEnterTrigger(trap.message);
                    }
                    curTrapIndex++;
                }
            }
        }

        //通过共享的指针获取
        public void SetEnemiesAndItems()
        {
            // Round robin over the attached files: the shared counter picks the file and is then
            // advanced, wrapping to 0. Example with 3 files: successive calls for one key use
            // files 0, 1, 2, 0. LoadAttachedFiles must have run first so the counter exists for
            // key.
            if (attachedFiles != null && attachedFiles.Length >= 1)
            {
                int index = GroundController.instance.sharedIndexCounter[key];
                SetEnemiesAndItems(attachedFiles[index].objects);
                curUsingFileIndex = index;
                ++index;
                if (index == attachedFiles.Length)
                {
                    index = 0;
                }
                GroundController.instance.sharedIndexCounter[key] = index;
            }
        }

        /// <summary>
        /// 设置几个顺序的文件中的随机文件
        /// </summary>
        /// <param name="_startDiff">开始难度（包含）0 -- x</param>
        /// <param name="_endDiff">结束难度（不包含）1 -- x + 1</param>
        public void SetItemAndEnemyRandom(int _startDiff, int _endDiff = 0)
        {
            // The _endDiff argument is replaced by attachedFiles.Length + 1 (exclusive), so the
            // index can equal Length, which SetEnemiesAndItems(int) clamps to the last file.
            // Example: 3 files and _startDiff 0 give Range(0, 4), and 3 becomes file 2.
            if (attachedFiles != null && attachedFiles.Length >= 1)
            {
                _endDiff = Mathf.Max(1, attachedFiles.Length + 1);
                var index = UnityEngine.Random.Range(_startDiff, _endDiff);
                SetEnemiesAndItems(index);
            }
        }

        public void SetEnemiesAndItems(int _difficulty)
        {
            if (attachedFiles != null && attachedFiles.Length >= 1)
            {
                // Clamping keeps any difficulty inside the file range; the clamped value becomes
                // the file used by traps and AI probes.
                curUsingFileIndex = Mathf.Clamp(_difficulty, 0, attachedFiles.Length - 1);
                SetEnemiesAndItems(attachedFiles[curUsingFileIndex].objects);
            }
        }

        /// <summary>
        /// CollectiveItem nodes are placed as items and every other node type as an enemy. Node
        /// positions and directions are local to the cube and taken to world space.
        /// standingDistance is curCurveStartLength plus the node's distance. A null from a
        /// container skips the node, and it is not counted in the statistics.
        /// </summary>
        protected void SetEnemiesAndItems(MakerObjectNode[] _nodes)
        {
            var cachedTransform = transform;
            for (int i = 0, length = _nodes.Length; i < length; i++)
            {
                var node = _nodes[i];
                if (node.type == MakerObjectNode.ObjectType.CollectiveItem)
                {
                    var item = CollectiveItemContainer.instance.GetItem(node.objectID);
                    if (item != null)
                    {
                        item.cachedTransform.position = cachedTransform.TransformPoint(node.position);
                        item.spellParam = node.level;
                        item.standingDistance = curCurveStartLength + node.distance;
                        item.Active();
                        StatisticsController.instance.goldGenerated++;
                    }
                }
                else
                {
                    var enemy = EnemyContainer.instance.GetEnemy(node.objectID);
                    if (enemy != null)
                    {
                        enemy.cachedTransform.position = cachedTransform.TransformPoint(node.position);
                        enemy.cachedTransform.forward = cachedTransform.TransformDirection(node.lookDir);
                        enemy.standingDistance = curCurveStartLength + node.distance;
                        enemy.offset = node.offset;
                        enemy.Level = node.level;

                        enemy.Active();
                        StatisticsController.instance.enemyGenerated++;
                    }
                }
            }
        }

        /// <summary>
        /// Converts each trap's distance within the cube into an absolute one by adding
        /// cubeStartLength, so call it after the file has been chosen. hasSetup becomes true even
        /// when no files are attached.
        /// </summary>
        public void SetTraps()
        {
            if (attachedFiles != null && attachedFiles.Length >= 1)
            {
                var traps = attachedFiles[curUsingFileIndex].traps;
                if (traps != null && traps.Length > 0)
                {
                    triggerList = new float[traps.Length];
                    for (int walker = 0; walker < traps.Length; walker++)
                    {
                        triggerList[walker] = cubeStartLength + traps[walker].trapDistance;
                    }
                    curTrapIndex = 0;
                }
                else
                {
                    triggerList = null;
                }
            }
            hasSetup = true;
        }

        protected int curGroundAreaIndex;

        /// <summary>
        /// heights are thresholds from lowest to highest; the first one above _height picks the
        /// band, and a height above all of them uses the last band. Example: heights [1, 3, 5] give
        /// band 1 for 2 and band 2 for 6. Road -1 reads x, 0 reads y, and any other value reads z.
        /// </summary>
        public int GetFootStepsID(int _roadIndex, float _height)
        {
            GroundArea curArea = curveAreas[curGroundAreaIndex];

            int heightLength = curArea.heights.Length;
            int heightIndex = heightLength - 1;
            for (int walker = 0; walker < heightLength; walker++)
            {
                if (_height < curArea.heights[walker])
                {
                    heightIndex = walker;
                    break;
                }
            }

            if (_roadIndex == -1)
            {
                //左路
                return curArea.footStepsId[heightIndex].x;
            }
            else if (_roadIndex == 0)
            {
                //中路
                return curArea.footStepsId[heightIndex].y;
            }
            else
            {
                return curArea.footStepsId[heightIndex].z;
            }
        }

        /// <summary>
        /// Absolute trigger distances built by SetTraps; curTrapIndex points at the next trap to
        /// fire.
        /// </summary>
        protected float[] triggerList;
        protected int curTrapIndex;

        /// <summary>
        /// Replaces attachedFiles with the ExpandList result for _file; the required id arrays and
        /// the shared counter are not updated here.
        /// </summary>
        public void AttachGentable(MakerFile _file)
        {
            attachedFiles = Incoming.Tools.Math.ExpandList(attachedFiles, _file);
        }
    }
    /// <summary>
    /// Serializable enemy placement data; the constructor sets the position, a forward look
    /// direction, distance 0, and id and level 1.
    /// </summary>
    [Serializable]
    public struct GroundEnemyNode
    {
        public Vector3 position;
        public Vector3 lookDir;
        public int enemyId;
        public int enemyLevel;

        public float distance;
        public GroundEnemyNode(Vector3 _pos, EnemyType _type)
        {
            position = _pos;
            lookDir = Vector3.forward;
            distance = 0;
            enemyId = 1;
            enemyLevel = 1;
        }
    }

    /// <summary>
    /// Serializable item placement data; the constructor sets the position, distance 0, item id 0
    /// and spellParam 1.
    /// </summary>
    [Serializable]
    public struct GroundItemNode
    {
        public Vector3 position;
        public float distance;
        public int itemId;
        public int spellParam;

        public GroundItemNode(Vector3 _pos)
        {
            position = _pos;
            distance = 0;
            itemId = 0;
            spellParam = 1;
        }
    }

    /// <summary>
    /// The constructor sizes footStepsId to one entry per height band; each entry holds the left,
    /// middle and right road ids in x, y and z.
    /// </summary>
    [Serializable]
    public struct GroundArea
    {
        //最左侧是最低 最右侧是最高
        public float[] heights;

        public int startCurveIndex;
        public int endCurveIndex;

        public Vector3Int[] footStepsId;

        public GroundArea(int _startPoint, int _endPoint, float[] _heights)
        {
            startCurveIndex = _startPoint;
            endCurveIndex = _endPoint;
            heights = _heights;
            footStepsId = new Vector3Int[heights.Length];
        }
    }

    /// <summary>
    /// A node in an AI probe tree stored in a MakerFile's solution array; a probe whose
    /// preProbeIndex is its own index is the root for GetAIPath.
    /// </summary>
    [Serializable]
    public class GroundAIProbe
    {
        public enum Action
        {
            SwitchRoadToLeft,
            SwitchRoadToRight,
            SwitchRoadToMiddle,
            Jump,
            Rolling,
            FastFall,
            AttackInAir
        }
        /// <summary>
        /// 触发位置
        /// </summary>
        public float triggerDistance;

        public int preProbeIndex;

        public int[] nextProbeIndexes;

        public Action[] actions;

        public GroundAIProbe()
        {
        }

        /// <summary>
        /// Builds a probe with one successor and one action.
        /// </summary>
        public GroundAIProbe(float _distance, int _pre, int _next, Action _action)
        {
            triggerDistance = _distance;
            preProbeIndex = _pre;
            nextProbeIndexes = new int[] { _next };
            actions = new Action[] { _action };
        }
    }

    /// <summary>
    /// Trap data from a MakerFile; trapDistance is measured from the cube's start and becomes
    /// absolute in SetTraps.
    /// </summary>
    [Serializable]
    public struct GroundTrap
    {
        public Action[] action;
        public string[] actionValues;
        public string message;
        public float trapDistance;
        /// <summary>
        /// Runs each action in array order; None does nothing, and a null array runs nothing.
        /// </summary>
        public void TakeAction()
        {
            if(action != null)
            {
                for (int i = 0; i < action.Length; i++)
                {
                    switch (action[i])
                    {
                        case Action.InputLockAll:
                            InputController.instance.LockAll();
                            break;
                        case Action.ReleaseInputLockAll:
                            InputController.instance.UnLockAll();
                            break;
                        case Action.EarthQuake:
                            CameraController.instance.Shake(ref CameraController.EarthQuake);
                            break;
                    }
                }
            }
        }
        public enum Action
        {
            None,
            InputLockAll, 
            ReleaseInputLockAll,
            EarthQuake
        }
    }

    /// <summary>
    /// Pairs a trap message with a node index; ToString formats both, for example "Message:x
    /// Index:2".
    /// </summary>
    public struct RequiredGroundTrap
    {
        public string trapMessage;
        public int trapNodeIndex;
        public RequiredGroundTrap(string _message, int _index)
        {
            trapMessage = _message;
            trapNodeIndex = _index;
        }

        public override string ToString()
        {
            return "Message:" + trapMessage + " Index:" + trapNodeIndex;
        }
    }

    /// <summary>
    /// Curve data packed into one serialized array: a Line uses 3 slots (A, B, and slot 2 holding
    /// Length and Rad). A Circle uses all 7, adding the centre C, the centre-to-end vectors CA and
    /// CB, and the rotation axis AXB. Reading C, CA, CB or AXB on a Line throws.
    /// </summary>
    [Serializable]
    public sealed class Curve
    {
        public enum Type
        {
            Line,
            Circle
        }
        [SerializeField]
        private Vector3[] basicValues;
        [SerializeField]
        public Type type;

        public Curve()
        {
        }

        public Curve(Type _type)
        {
            type = _type;
            if (type == Type.Line)
            {
                basicValues = new Vector3[3];
            }
            else
            {
                basicValues = new Vector3[7];
            }
        }

        public Vector3 A { get { return basicValues[0]; } set { basicValues[0] = value; } }
        public Vector3 B { get { return basicValues[1]; } set { basicValues[1] = value; } }
        /// <summary>
        /// Length sits in slot 2's x and Rad in its y, so both share one Vector3.
        /// </summary>
        public float Length { get { return basicValues[2].x; } set { basicValues[2].x = value; } }
        public float Rad { get { return basicValues[2].y; } set { basicValues[2].y = value; } }
        public Vector3 C { get { return basicValues[3]; } set { basicValues[3] = value; } }
        public Vector3 CA { get { return basicValues[4]; } set { basicValues[4] = value; } }
        public Vector3 CB { get { return basicValues[5]; } set { basicValues[5] = value; } }
        public Vector3 AXB { get { return basicValues[6]; } set { basicValues[6] = value; } }

        /// <summary>
        /// A line point is an unclamped lerp from A to B. An arc point rotates CA towards CB by t *
        /// Rad radians, keeping CA's length, and adds the centre. RotateTowards never passes CB, so
        /// an arc point stops at CB even when t &gt; 1.
        /// </summary>
        public void GetPos(float _t, out Vector3 _pos)
        {
            if (type == Type.Line)
            {
                _pos = (B - A) * _t + A;
            }
            else
            {
                _pos = Vector3.RotateTowards(CA, CB, _t * Rad, 0) + C;
            }
        }
        /// <summary>
        /// A line's direction is B - A, with the chord's length. An arc's tangent is AXB crossed
        /// with the radius vector, taken before the centre is added, and its length depends on
        /// both.
        /// </summary>
        public void GetPos(float _t, out Vector3 _pos, out Vector3 _dir)
        {
            if (type == Type.Line)
            {
                _pos = (B - A) * _t + A;
                _dir = (B - A);
            }
            else
            {
                _pos = Vector3.RotateTowards(CA, CB, _t * Rad, 0);
                _dir = Vector3.Cross(AXB, _pos);
                _pos += C;
            }
        }
    }

    /// <summary>
    /// Its heroPathes replace GroundCube.attachedFilePathes in Epic mode when non-empty.
    /// </summary>
    public class GroundPathesExtension : MonoBehaviour
    {
        public string[] heroPathes;
    }
}

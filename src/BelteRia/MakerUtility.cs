/*
 * A level editor that loads enemy and collectible tables at Start, places objects on a loaded
 * ground prefab by tapping, edits them through a UI window and saves or loads the layout as a
 * binary MakerFile. Taps are raycast onto the Ground layer, and AddNode records a MakerObjectNode
 * in curNodes while asking UIController_Maker for an icon. BeginToEdit sets curEditingObject, the
 * EditNodeInfo overloads write into it, and StopEdit or DeleteNode release it. Save serializes
 * curNodes with the chapter, level and prefab path; ReadGRD deserializes through MakerFileBinder,
 * reloads the ground and re-adds each node. The UI components at the end reach the editor only
 * through the static instance, which Start sets and OnDisable clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using PelreVio;
using BelteRia;
using Incoming.Script;

/// <summary>
/// 关卡编辑器 辅助 脚本。
/// </summary>
public sealed partial class MakerUtility : MonoBehaviour {

    /// <summary>
    /// Set in Start and cleared in OnDisable; the UI components below call the editor only through
    /// it, so they need Start to have run first.
    /// </summary>
    public static MakerUtility instance;

    #region Enemy数据表
    /// <summary>
    /// Filled in Start from EnemyConfig rows keyed by id, with Boss rows left out; BeginEditNode's
    /// fallback also looks enemy names up here.
    /// </summary>
    public Dictionary<int, PELVITIXNode_Enemy> enemyList;
    #endregion

    #region CollectiveItem数据表
    /// <summary>
    /// Keyed by id from CollectiveItemConfig rows; a repeated id in the file makes Dictionary.Add
    /// throw during Start.
    /// </summary>
    public Dictionary<int, PELVITIXNode_Collection> itemList;
    #endregion

    #region 自发数据
    [System.NonSerialized]
    public string PELVITIXFilePath;
    /// <summary>
    /// Every placed object of the current ground. MakerObjectNode defines no Equals, so the set
    /// compares entries by reference, and clearing it is how UnloadGround forgets a layout.
    /// </summary>
    public HashSet<MakerObjectNode> curNodes;
    /// <summary>
    /// Keyed by trap distance, so entries stay in ascending distance order; AddTrap keeps the keys
    /// unique.
    /// </summary>
    public SortedDictionary<float, GroundTrap> curTraps;
    public SortedDictionary<int, GroundAIProbe> curAIProbes;

    //=====跟踪UI面板上，游戏物品与游戏状态的瞬时反应的数据
    // 当前的编辑状态，包含三个 添加怪物 添加地形 添加路径节点 中的一个
    public enum MakerState {
        EditingEnemy,
        EditingTrap,
        EditingAIProbe,
    }
    // 当前正在显示的Trap组，当完成一位地面组件的保存操作之后，该组会被切换为临时接收，以防在编辑组切片过程中发生意外
    private GroundTrap[] tempTrapContainer;
    // 当前正在显示的AIProbe，以及其连接线。当完成一位地面组件的保存操作之后，该组会被切换为临时接收，以防在编辑组切片过程中发生意外
    private GroundAIProbe[] tempAIContainter;
    // 最近一次添加的物品。当添加许多相对这个添加物品的偏移比较相似的物品时，可以用这个，实现快速添加。
    private MakerObjectNode latestAddObject;
    // 当前正在编辑的添加物品（某一个MakerObjectNode实例）
    [System.NonSerialized]
    public MakerObjectNode curEditingObject;
    // 当前编辑的物品是的实体
    [System.NonSerialized]
    public GameObject curEditingGameObject;

    // 以下为UIController的多重选择开关量，所有与测试、混刷有关的开关量（UI层面的逻辑）都必须写在UIController内。
    private int muiltTestChapterID;
    /// <summary>
    /// Holds saved-file paths with PELVITIXFilePath stripped off. All entries share
    /// muiltTestChapterID, which AddIntoMulTestList enforces.
    /// </summary>
    [System.NonSerialized]
    public HashSet<string> muiltTestSelection = new HashSet<string>();
    #endregion

    /// <summary>
    /// Set by the ChangeEditingState_ methods; a tap only places something while this is
    /// EditingEnemy.
    /// </summary>
    [System.NonSerialized]
    public MakerState curState;

    public MakerMainCameraMove cameraMovement;

    #region 指向编辑状态中的GroundCube
    /// <summary>
    /// curLoadedCube is the prefab asset from Resources and curPresentingCube is its scene
    /// instance; UnloadGround acts only when both are set.
    /// </summary>
    private GameObject curLoadedCube;
    private GameObject curPresentingCube;
    /// <summary>
    /// 注意：这个属性只能获取绑定到 <see cref="curPresentingCube"/> 上的Component类型为<see cref="GroundCube"/>的实例。
    /// </summary>
    [System.NonSerialized]
    public GroundCube curCube;
    #endregion

    // 当前编辑地图的第几章
    [System.NonSerialized]
    public int curEditingChapterID;
    // 当前编辑的地图是第几关
    [System.NonSerialized]
    public int curEditingLevelID;
    // 终端所在的文件夹
    private string curPath {
        // Read from UIController_Maker on each access rather than stored here.
        get { return ((UIController_Maker)UIController.instance).curPath; }
    }

    //================跟踪所有可以被MakerUtilty获得的Cube
    public static List<string> toTestCubeFiles = new List<string>();
    private void Start() {
        instance = this;
        curNodes = new HashSet<MakerObjectNode>();
        curTraps = new SortedDictionary<float, GroundTrap>();
        curAIProbes = new SortedDictionary<int, GroundAIProbe>();
        PELVITIXFilePath = Application.persistentDataPath + "/PELVITIX/";
        // The double-tap event is routed to the tap handler; OnDisable removes the same handler,
        // so a disabled editor stops getting gestures.
        EasyTouch.On_DoubleTap += EasyTouch_On_SimpleTap;
        enemyList = new Dictionary<int, PELVITIXNode_Enemy>();
        itemList = new Dictionary<int, PELVITIXNode_Collection>();
        Incoming.UIExtension.AdvancedSpriteContainer.RegistSprite("Maker/MakerIcons");
        string[] enemyFile = PELVITIXReader.readPELVITIXFile(PELVITIXFilePath + "EnemyConfig.pelvitix");
        string[] collectiveFile = PELVITIXReader.readPELVITIXFile(PELVITIXFilePath + "CollectiveItemConfig.pelvitix");
        // Both loops start at index 1, so the first row of each file is never parsed. Each
        // remaining row is split on ':' and handed to the node constructor.
        for (int i = 1; i < collectiveFile.Length; i++) {
            PELVITIXNode_Collection node = new PELVITIXNode_Collection(collectiveFile[i].Split(new char[] { ':' }));
            itemList.Add(node.id, node);
        }
        for (int i = 1; i < enemyFile.Length; i++) {
            PELVITIXNode_Enemy node = new PELVITIXNode_Enemy(enemyFile[i].Split(new char[] { ':' }));
            // Boss rows are skipped before being stored, so they never reach enemyList, never get
            // a quick prefab registered and never show in the selection window.
            if (node.enemyType == EnemyType.Boss) {
                continue;
            }
            enemyList.Add(node.id, node);
            if (!string.IsNullOrEmpty(node.quickPrefab)) {
                // Registered under the prefab name with a Maker/ path; OnDisable walks the same
                // enemyList to unregister each one.
                ResourcesRegister.Regist<GameObject>(node.quickPrefab, "Maker/" + node.quickPrefab);
            }
        }

        curState = MakerState.EditingEnemy;
    }

    private void OnDisable() {
        // Undoes Start's work: sprites, quick prefabs, then the tables, the gesture handler and
        // the singleton.
        Incoming.UIExtension.AdvancedSpriteContainer.UnRegistAll();
        foreach(PELVITIXNode_Enemy enemy in enemyList.Values) {
            if (!string.IsNullOrEmpty(enemy.quickPrefab)) {
                ResourcesRegister.UnRegist(enemy.quickPrefab);
            }
        }
        curNodes.Clear();
        enemyList.Clear();
        itemList.Clear();
        EasyTouch.On_DoubleTap -= EasyTouch_On_SimpleTap;
        instance = null;
    }

    /// <summary>
    /// 万能编辑器的主要功能输入函数，通过EasyTouch插件实现输入触发。
    /// 单指点击：在地面上创建实体。<see cref="curEditingObject"/> != null 时不可用
    /// </summary>
    /// <param name="gesture"></param>
    private void EasyTouch_On_SimpleTap(Gesture gesture) {
        // Taps are ignored while a node is being edited, so BeginToEdit must be followed by
        // StopEdit or DeleteNode before new objects can be placed.
        if (curEditingObject != null) {
            return;
        }
        else if (gesture.touchCount == 1 && gesture.actionTime < 0.2f) {// 单指输入
            // A selected UI element means the tap landed on a control, and a null curCube means no
            // ground is loaded; in either case nothing is placed.
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null && curCube != null) {
                // 排除按钮被点击的情况
                RaycastHit ray;
                Vector3 hitPoint;
                Vector3 localRot;
                // Only colliders on the Ground layer are hit, with no distance limit.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(gesture.position), out ray, Mathf.Infinity, 1 << LayerMask.NameToLayer("Ground"))) {
                    hitPoint = ray.point;
                    // The distance and local offset found here are what the node stores; the
                    // projected hit point is used only to place the icon.
                    float distance = GetNearestDistanceForPos(hitPoint, out localRot);
                    curCube.GetPositionForNonePlayer(distance, localRot, out hitPoint);// 直接由原来的hitPoint，变为Cube曲率下的投影
                    // Only EditingEnemy adds a node; a tap in either of the other two states does
                    // nothing.
                    switch (curState) {
                        case MakerState.EditingEnemy:
                            AddNode(hitPoint, distance, localRot);
                            break;
                        case MakerState.EditingAIProbe:
                            break;
                        case MakerState.EditingTrap:
                            break;
                    }
                }
            }
        }
    }

    public string[] FetchCubeNameList() {
        // Reads the cube list from a Resources text asset rather than from PELVITIXFilePath.
        return PELVITIXReader.readPELVITIXFileInResources("Maker/CubeNameList", false);
    }

    public void LoadGround(int _chapterID, int _levelID, string _cubeName) {
        // Any previous ground is torn down first, which also clears curNodes and every icon.
        UnloadGround();
        // Any exception in these steps is caught and logged with the cube name, and the steps
        // after the one that threw do not run.
        try {
            curLoadedCube = UnityEngine.Resources.Load<GameObject>("Grounds/" + _cubeName);
            curPresentingCube = GameObject.Instantiate<GameObject>(curLoadedCube);
            curPresentingCube.SetActive(true);
            curCube = curPresentingCube.GetComponent<GroundCube>();
            // The cube and the camera rig are both reset to the origin with no rotation and zero
            // camera distance, so every ground opens from the same view.
            curPresentingCube.transform.position = Vector3.zero;
            curPresentingCube.transform.rotation = Quaternion.identity;
            cameraMovement.cachedParentTransform.position = Vector3.zero;
            cameraMovement.cachedParentTransform.rotation = Quaternion.identity;
            cameraMovement.curDistance = 0;
            ((UIController_Maker)UIController.instance).SetDistanceSliderRange((int)curCube.cubeTotalLength);
            // The selection window is rebuilt only when the chapter changes, because its enemy
            // entries are filtered by chapter. curEditingChapterID starts at 0, so the first load
            // of chapter 1 rebuilds it.
            if(_chapterID != curEditingChapterID) {
                curEditingChapterID = _chapterID;
                RefreshEditingWindowNodes();
            }
            curEditingLevelID = _levelID;
            // Clearing the carried trap and probe arrays keeps Save from writing the previous
            // file's data into a new ground; ReadGRD sets them again after calling this method.
            tempAIContainter = null;
            tempTrapContainer = null;
        }
        catch {
            Debug.Log("Try loading [" + _cubeName + "]. But failed");
        }
    }

    public void UnloadGround() {
        if (curLoadedCube != null && curPresentingCube != null) {
            curNodes.Clear();
            ((UIController_Maker)UIController.instance).RemoveAllIcons();
            curCube = null;//这两个fields必须在Destroy之前调用
            DestroyImmediate(curPresentingCube);
            curLoadedCube = null;
            // Runs after curLoadedCube is dropped, so the prefab asset is no longer referenced
            // from here.
            Resources.UnloadUnusedAssets();
            curPresentingCube = null;
        }
    }

    #region 添加物品
    /// <summary>
    /// A taken key is moved up by one, and if that key is taken too the trap is dropped. Example:
    /// with traps at 10 and 11, AddTrap(10) tries 10, then 11, and adds nothing; with only 10
    /// present it adds a trap at 11.
    /// </summary>
    public void AddTrap(float _distance) {
        // 因为实体轴线[Trap]是以distance为索引的，所以必须确保，新添加的[Trap]不会覆盖掉已存在的轴线，为了避免动态改变数据结构带来的额外开销，选取偏移量
        if (curTraps.ContainsKey(_distance)) {
            _distance += 1;
            if (curTraps.ContainsKey(_distance)) {
                return;
            }
        }
        
        GroundTrap newTrap = new GroundTrap();
        newTrap.trapDistance = _distance;

        curTraps.Add(_distance, newTrap);
    }

    /// <summary>
    /// 添加物品的时候，在逻辑层和显示层同时添加实体，然后自动跳转至编辑状态（helper:ReadGRD）
    /// </summary>
    /// <param name="_position"></param>
    /// <param name="_node"></param>
    public void AddNode(Vector3 _position, MakerObjectNode _node) {
        // This overload also runs for each node read by ReadGRD, so after a file loads, its last
        // node becomes the template for the next tap.
        latestAddObject = _node;
        curNodes.Add(latestAddObject);
        ((UIController_Maker)UIController.instance).AddIcon(latestAddObject, _position);
    }
    /// <summary>
    /// helper:BeginEditNode
    /// </summary>
    /// <param name="_position"></param>
    /// <param name="_distance"></param>
    public void AddNode(Vector3 _position, float _distance, Vector3 _offset) {
        // With no template, the first tap creates a CollectiveItem with id 1 and level 1. Later
        // taps copy type, id, name, sprite and level from the last added node and take only
        // distance and offset from the tap.
        if (latestAddObject == null) {
            latestAddObject = new MakerObjectNode(
                MakerObjectNode.ObjectType.CollectiveItem,
                1,// 默认是1号
                "Astral",
                "Astral",
                _distance,
                _offset,
                1// 这是默认的星球等级。
            );
        }
        else {
            latestAddObject = new MakerObjectNode(
                latestAddObject.type,
                latestAddObject.objectID,
                latestAddObject.name,
                latestAddObject.sprite,
                _distance,
                _offset,
                latestAddObject.level
            );
        }
        AddNode(_position, latestAddObject);

    }

    #endregion

    #region 修改物品
    /// <summary>
    /// 指示h@MakerUtility：开始编辑当前选中的节点
    /// </summary>
    public void BeginToEdit(GameObject _obj, MakerObjectNode _attached) {
        // Both fields are set before the UI is told, because the EditNodeInfo overloads write into
        // curEditingObject and refresh curEditingGameObject.
        curEditingGameObject = _obj;
        curEditingObject = _attached;
        ((UIController_Maker)UIController.instance).BeginEditNode(_obj);
    }
    /// <summary>
    /// 改变图标，注意至此没有直接修改GameObject的sprite
    /// </summary>
    /// <param name="_sprite"></param>
    public void EditNodeInfo(string _sprite, string _name, int _objectID, MakerObjectNode.ObjectType _type) {
        // Writes only the node's data and leaves RefreshIcon to update what is shown. Every
        // EditNodeInfo overload needs curEditingObject set by BeginToEdit.
        curEditingObject.sprite = _sprite;
        curEditingObject.name = _name;
        curEditingObject.objectID = _objectID;
        curEditingObject.type = _type;
        ((UIController_Maker)UIController.instance).RefreshIcon(curEditingGameObject);
    }
    /// <summary>
    /// 改变物品的生命等级
    /// </summary>
    /// <param name="_level"></param>
    public void EditNodeInfo(int _level) {
        // The level is stored as given; ChangeLevel clamps negative input to 0 before calling
        // this.
        curEditingObject.level = _level;
        ((UIController_Maker)UIController.instance).RefreshIcon(curEditingGameObject);
    }
    /// <summary>
    /// The z part of the offset is always reset to 0 here.
    /// </summary>
    public void EditNodeInfo(float _dis, float _x, float _y) {
        curEditingObject.distance = _dis;
        curEditingObject.offset = new Vector3(_x, _y, 0F);
        ((UIController_Maker)UIController.instance).RefreshIcon(curEditingGameObject);
    }
    /// <summary>
    /// 改变物品的整体 Y 轴偏移值，在0与1之间切换
    /// </summary>
    public void EditNodeInfoFastY() {
        // y flips between 0 and 1: a y of 0 becomes 1, and any other value, such as 0.5, becomes
        // 0. The chosen value goes to the UI cast to int.
        Vector3 offset = curEditingObject.offset;
        if(offset.y == 0F) { offset.y = 1F;}
        else { offset.y = 0F; }
        ((UIController_Maker)UIController.instance).ChangeIconPositionY((int)offset.y);
    }
    /// <summary>
    /// 改变物品的整体 X 轴偏移值，在0与±1/3survive-size之间切换
    /// </summary>
    public void EditNodeInfoFastX() {
        // x cycles 0, 6, -6, then back to 0; a value outside that cycle, such as 3, goes to 0.
        Vector3 offset = curEditingObject.offset;
        if (offset.x == 0F) { offset.x = 6; }
        else if (offset.x == 6) { offset.x = -6; }
        else { offset.x = 0F; }
        ((UIController_Maker)UIController.instance).ChangeIconPositionX((int)offset.x);
    }
    /// <summary>
    /// 指示h@MakerUtility：结束当前正在进行的编辑（可能没有）。
    /// </summary>
    public void StopEdit() {
        curEditingGameObject = null;
        curEditingObject = null;
        ((UIController_Maker)UIController.instance).StopEdit();
    }
    #endregion

    #region 删除节点、路径等物品。
    /// <summary>
    /// 尝试删除节点：如果没有怪物编辑状态，会有UI报错。
    /// </summary>
    public void DeleteNode() {
        // curEditingObject is removed from the set and cleared, but curEditingGameObject is kept
        // until RemoveIcon has used it; StopEdit then tells the UI that editing is over.
        curNodes.Remove(curEditingObject);
        curEditingObject = null;
        ((UIController_Maker)UIController.instance).RemoveIcon(curEditingGameObject);
        curEditingGameObject = null;
        StopEdit();
    }
    #endregion

    #region 摄像机跟随与刷新物品选择列表
    /// <summary>
    /// HELP@UIController_Maker.cs：当编辑任意一个对象时，切换UI，锁住相机在当前距离上。
    /// </summary>
    public void BeginCameraFollowCurEditingObject() {
        cameraMovement.BeginFollow();
    }
    /// <summary>
    /// HELP@UIController_Maker.cs：当编辑任意一个对象突出时，切换UI，释放相机锁定状态。
    /// </summary>
    public void EndCameraFollowCurEditingObject() {
        cameraMovement.EndFollow();
    }

    /// <summary>
    /// 刷新物品选择列表
    /// </summary>
    public void RefreshEditingWindowNodes() {
        // Items go first and are counted, then the non-boss enemies of curEditingChapterID.
        // LoadAllSprite depends on this order, treating the first itemCount entries as items.
        // Items pass their name as the sprite key, while enemies pass their icon.
        List<string> sprites = new List<string>();
        List<string> names = new List<string>();
        List<int> ids = new List<int>();
        int itemCount = 0;
        foreach(PELVITIXNode_Collection item in itemList.Values) {
            sprites.Add(item.name);
            names.Add(item.name);
            ids.Add(item.id);
            itemCount ++;
        }
        foreach(PELVITIXNode_Enemy enemy in enemyList.Values) {
            if (enemy.enemyType == EnemyType.Boss) continue;
            if (enemy.belongedChapterID != curEditingChapterID) continue;
            sprites.Add(enemy.icon);
            names.Add(enemy.name);
            ids.Add(enemy.id);
        }
        ((UIController_Maker)UIController.instance).LoadAllSprites(sprites.ToArray(), names.ToArray(), ids.ToArray(), itemCount);
    }
    #endregion

    #region 文件的IO操作
    public void ShowSavePanel() {
        ((UIController_Maker)UIController.instance).ShowSaveWindow(UIComponent_MakerSaveWindow.FileWindowOperation.Saving);
    }
    public void ShowLoadPanel() {
        ((UIController_Maker)UIController.instance).ShowSaveWindow(UIComponent_MakerSaveWindow.FileWindowOperation.Opening);
    }
    public void ShowDeletingPanel() {
        ((UIController_Maker)UIController.instance).ShowSaveWindow(UIComponent_MakerSaveWindow.FileWindowOperation.Deleting);
    }
    public void ShowRenamingPanel() {
        ((UIController_Maker)UIController.instance).ShowSaveWindow(UIComponent_MakerSaveWindow.FileWindowOperation.Renaming);
    }
    public void ShowMultTestPanel() {
        ((UIController_Maker)UIController.instance).ShowSaveWindow(UIComponent_MakerSaveWindow.FileWindowOperation.MuiltSelecting);
    }

    public void HideSavePanel() {
        ((UIController_Maker)UIController.instance).HideSaveWindow();
    }
    public void OpenDirectoryInSavePanel(string _dirName) {
        ((UIController_Maker)UIController.instance).OpenDirectoryInSaveWindow(_dirName);
    }
    public void CreateDirectoryInSavePanel() {
        ((UIController_Maker)UIController.instance).CreateDirectoryInSavePanel();
    }
    public void GoBackInSavePanel() {
        ((UIController_Maker)UIController.instance).GoBackInSaveWindow();
    }
    public void Save(string _fullPath) {
        // Returns without writing or alerting when no ground is loaded.
        if (curCube == null) {
            return;
        }
        // The existence check runs before FileMode.Create truncates the file, and the alert
        // appears before the write itself.
        if (File.Exists(_fullPath)) {
            ((UIController_Maker)UIController.instance).ShowAlertWindow("由于重名原因，原来的文件已经被覆盖。");
        }
        else {
            ((UIController_Maker)UIController.instance).ShowAlertWindow("保存成功。");
        }
        
        using (FileStream fs = new FileStream(_fullPath, FileMode.Create)) {
            BinaryFormatter b = new BinaryFormatter();
            MakerFile mf = new MakerFile();
            mf.chapterID = curEditingChapterID;
            mf.levelID = curEditingLevelID;
            // 用来接受编辑器数据的容器不再必要了
            if (tempAIContainter != null) {
                // When no file was loaded, the constructor's empty arrays are saved for probes and
                // traps.
                mf.solution = tempAIContainter;
            }
            if (tempTrapContainer != null) {
                mf.traps = tempTrapContainer;
            }
            string basePath;
            // The folder prefix comes from the chapter: 1, 2 and 3 map to named folders plus the
            // level number, and any other chapter maps to Empty/. Example: chapter 2, level 4 and
            // an instance named Foo(Clone) give WaterStar/Level4/Foo.
            switch (curEditingChapterID) {
                case 1: basePath = "SunStar/Level" + curEditingLevelID.ToString() + "/"; break;
                case 2: basePath = "WaterStar/Level" + curEditingLevelID.ToString() + "/"; break;
                case 3: basePath = "CastleStar/Level" + curEditingLevelID.ToString() + "/"; break;
                default: basePath = "Empty/"; break;
            }
            mf.basePrefab = basePath + curPresentingCube.name.Replace("(Clone)", string.Empty);
            mf.objects = new MakerObjectNode[curNodes.Count];
            curNodes.CopyTo(mf.objects, 0);
            // Each id is kept once per kind, and any node that is not a CollectiveItem counts as
            // an enemy. Example: nodes item 3, item 3 and enemy 7 give itemRefIDs {3} with
            // itemCount 1, and enemyRefID {7} with enemyCount 1.
            HashSet<int> itemResource = new HashSet<int>();
            HashSet<int> enemyResource = new HashSet<int>();
            foreach (MakerObjectNode node in curNodes) {
                if (node.type == MakerObjectNode.ObjectType.CollectiveItem) {
                    if (!itemResource.Contains(node.objectID)) {
                        itemResource.Add(node.objectID);
                    }
                }
                else {
                    if (!enemyResource.Contains(node.objectID)) {
                        enemyResource.Add(node.objectID);
                    }
                }
            }
            int[] itemRefIDs = new int[itemResource.Count];
            int[] enemyRefIDs = new int[enemyResource.Count];
            itemResource.CopyTo(itemRefIDs, 0);
            enemyResource.CopyTo(enemyRefIDs, 0);
            mf.itemCount = itemResource.Count;
            mf.itemRefIDs = itemRefIDs;
            mf.enemyCount = enemyResource.Count;
            mf.enemyRefID = enemyRefIDs;
            b.Serialize(fs, mf);
            fs.Close();
        }
        ((UIController_Maker)UIController.instance).HideSaveWindow();
    }
    public void Delete(string _path, bool _isFile) {
        // Directories are deleted recursively, with all their contents.
        if (_isFile) {
            File.Delete(_path);
        }
        else {
            Directory.Delete(_path, true);
        }
    }
    /// <summary>
    /// READ GROUND DATA FILE 读取ground设计文件读取
    /// </summary>
    /// <param name="_fileName">Local file name.</param>
    public void ReadGRD(string _fileName) {
        HideSavePanel();
        // The path comes from the save window's folder, not from PELVITIXFilePath.
        string fullPath = ((UIController_Maker)UIController.instance).GetSaveAndLoadPath() + '/' + _fileName;
        ((UIController_Maker)UIController.instance).tipText.text = _fileName;
        // 要求这个方法只能在加载Maker场景的时候调用。
        using (FileStream fs = new FileStream(fullPath, FileMode.Open)) {
            MakerFile mf = null;
            BinaryFormatter b = new BinaryFormatter();
            // The binder limits which types the stream may name; anything outside
            // MakerFileBinder's list stops deserialization with an exception.
            b.Binder = new MakerFileBinder();
            mf = (MakerFile)b.Deserialize(fs);
            fs.Close();
            int chapterID = mf.chapterID;
            int levelID = mf.levelID;
            string baseName = mf.basePrefab;
            // LoadGround must run before the containers are assigned, because it sets both to
            // null.
            LoadGround(chapterID, levelID, baseName);
            tempAIContainter = mf.solution;
            tempTrapContainer = mf.traps;
            for (int x = 0; x < mf.objects.Length; x++) {
                MakerObjectNode node = mf.objects[x];
                // Each stored local position is turned into world space through the newly loaded
                // cube. The node object itself is reused, so its saved distance, offset and level
                // carry over unchanged.
                AddNode(curCube.transform.TransformPoint(node.position), node);
            }
        }
    }
    public void AddIntoMulTestList(string _fileName) {
        // The full name is built from the window's folder, and the same string minus
        // PELVITIXFilePath becomes the key. A file therefore counts as already chosen only when
        // the paths match character for character.
        string fullName = curPath + "/" + _fileName;
        string filePath = fullName.Replace(PELVITIXFilePath, string.Empty);
        if (!muiltTestSelection.Contains(filePath)) {
            // 执行地图数据检查，保证添加进去的地图都是一个星球上的地图。
            using (FileStream fs = new FileStream(fullName, FileMode.Open)) {
                MakerFile saveFile = null;
                BinaryFormatter b = new BinaryFormatter();
                b.Binder = new MakerFileBinder();
                saveFile = (MakerFile)b.Deserialize(fs);
                fs.Close();
                // An empty selection accepts any chapter and fixes muiltTestChapterID; after that,
                // only files of that chapter are added. Example: with chapter 2 files chosen, a
                // chapter 3 file raises the alert and is not added.
                if(muiltTestSelection.Count == 0 || muiltTestChapterID == saveFile.chapterID) {
                    muiltTestChapterID = saveFile.chapterID;
                    muiltTestSelection.Add(filePath);
                    ((UIController_Maker)UIController.instance).AddIntoMultTestList(filePath);
                }
                else {
                    ((UIController_Maker)UIController.instance).ShowAlertWindow("已经选择了星球 " + muiltTestChapterID + " 的地面作为测试目标，不能添加一个星球 " + saveFile.chapterID + " 的地面。不支持不同星球混刷。");
                }
            }
        }
        else {
            ((UIController_Maker)UIController.instance).ShowAlertWindow("不要重复选择");
        }
    }
    public void RemoveFromMulTestList(string _fileName) {
        // Expects the same relative path that AddIntoMulTestList uses as the key.
        if (muiltTestSelection.Contains(_fileName)) {
            muiltTestSelection.Remove(_fileName);
        }
    }
    public void RemoveAllMulTestList() {
        muiltTestSelection.Clear();
        // The selection is cleared even when no UIController exists; only the UI call is skipped.
        if (UIController.instance != null) {
            ((UIController_Maker)UIController.instance).RemoveAllMultSelection();
        }
    }
    public void GoTestSingle() {
        
        if (curCube != null) {
            // The current layout is saved to @Temp.bytes under PELVITIXFilePath, only that name is
            // queued, and the go_play message carries the current chapter.
            toTestCubeFiles.Clear();
            toTestCubeFiles.Add("@Temp.bytes");
            Save(PELVITIXFilePath + "@Temp.bytes");
            MessageExchanger.SendToSystem("go_play=" + curEditingChapterID.ToString());
        }
        
    }
    public void GoMuiltTest() {
        //讲混刷加入测试队列
        toTestCubeFiles.Clear();
        // The queued entries are the relative keys, not full paths. go_play is sent only when at
        // least one file is selected, and it carries the chapter all of them share.
        foreach(string testCubeFilePath in muiltTestSelection) {
            toTestCubeFiles.Add(testCubeFilePath);
        }
        if(toTestCubeFiles.Count > 0) {
            MessageExchanger.SendToSystem("go_play=" + muiltTestChapterID.ToString());
        }
        
    }
    public void Upload(string _file, string _fileNameOnNet) {
    }
    private IEnumerator _Upload(string host, byte[] content, Dictionary<string, string> header) {
        WWW upload = new WWW(host, content, header);
        yield return upload;
        Dictionary<string, string> result = upload.responseHeaders;
        foreach (string k in result.Keys) {
            Debug.Log(k + " " + result[k]);
        }
    }
    public void Quit() {
        // Both lists are emptied before leaving. Save does nothing when no ground is loaded, but
        // go_back is sent either way.
        muiltTestSelection.Clear();
        toTestCubeFiles.Clear();
        Save(PELVITIXFilePath + "@Temp.bytes");
        MessageExchanger.SendToSystem("go_back=" + curEditingChapterID.ToString());
    }
	#endregion

    #region 编辑模式与UI面板显示状态改变
    public void ChangeEditingState_Enemy(bool _value) {
        // Only true switches the state; a false call leaves it unchanged.
        if (_value) {
            curState = MakerState.EditingEnemy;
        }
    }
    public void ChangeEditingState_Path(bool _value) {
        if (_value) {
            curState = MakerState.EditingAIProbe;
        }
    }
    public void ChangeEditingState_Trap(bool _value) {
        if (_value) {
            curState = MakerState.EditingTrap;
        }
    }
    public void ShowIcons_Enemy(bool _value) {
    }
    public void ShowIcons_Path(bool _value) {
    }
    public void ShowIcons_Trap(bool _value) {
        
    }

    #endregion
}
#region 用于存储文件的数据结构
/// <summary>
/// The object BinaryFormatter writes in Save and reads in ReadGRD and AddIntoMulTestList; as Save
/// fills it, itemCount and enemyCount equal the lengths of their id arrays.
/// </summary>
[System.Serializable]
public class MakerFile {
    public int chapterID;
    public int levelID;
    /// <summary>
    /// 数据文件集合所指向的具体Prefab
    /// </summary>
    public string basePrefab;
    /// <summary>
    /// 设计的怪物数据
    /// </summary>
    public MakerObjectNode[] objects;
    /// <summary>
    /// 设计的物件数据
    /// </summary>
    public int itemCount;
    public int[] itemRefIDs;
    /// <summary>
    /// 设计的敌人数据
    /// </summary>
    public int enemyCount;
    public int[] enemyRefID;
    /// <summary>
    /// 设计的陷阱数据
    /// </summary>
    public GroundTrap[] traps;
    /// <summary>
    /// 设计的所谓AI探针数据，其实就是方便攻略者转向的地方
    /// </summary>
    public GroundAIProbe[] solution;

    /// <summary>
    /// Arrays start empty rather than null, so a file saved before any trap or probe data exists
    /// still has every array field set.
    /// </summary>
    public MakerFile() {
        chapterID = 0;
        levelID = 0;
        basePrefab = null;
        objects = new MakerObjectNode[0];
        traps = new GroundTrap[0];
        solution = new GroundAIProbe[0];
        itemRefIDs = new int[0];
        enemyRefID = new int[0];
    }
}
[System.Serializable]
public class MakerObjectNode {
    public enum ObjectType {//数据文件中该node指代的实体类型。
        CollectiveItem,
        Enemy,
    }

    public int objectID;
    /// <summary>
    /// Vectors are kept as three floats each and the properties below copy in and out. The getters
    /// return new Vector3 values, so changing a returned vector leaves the node unchanged.
    /// </summary>
    [SerializeField]
    private float[] _offset = new float[3];
    [SerializeField]
    private float[] _position = new float[3];
    [SerializeField]
    private float[] _lookDir = new float[3];
    public string sprite;
    public string name;
    public ObjectType type;
    public float distance;
    public Vector3 offset {
        get { return new Vector3(_offset[0], _offset[1], _offset[2]); }
        set {
            _offset[0] = value.x;
            _offset[1] = value.y;
            _offset[2] = value.z;
        }
    }
    public Vector3 position {
        get { return new Vector3(_position[0], _position[1], _position[2]); }
        set {
            _position[0] = value.x;
            _position[1] = value.y;
            _position[2] = value.z;
        }
    }
    public Vector3 lookDir {
        get { return new Vector3(_lookDir[0], _lookDir[1], _lookDir[2]); }
        set {
            _lookDir[0] = value.x;
            _lookDir[1] = value.y;
            _lookDir[2] = value.z;
        }
    }
    public int level;

    /// <summary>
    /// position starts at zero and lookDir at forward.
    /// </summary>
    public MakerObjectNode(ObjectType _type, int _id, string _name, string _sprite, float _distance, Vector3 _offset, int _level) {
        type = _type;
        objectID = _id;
        name = _name;
        sprite = _sprite;
        distance = _distance;
        offset = _offset;
        level = _level;
        position = Vector3.zero;
        lookDir = Vector3.forward;
    }
    /// <summary>
    /// A zero lookDir is replaced with forward on the passed node itself before it is copied, so
    /// the caller's GroundEnemyNode changes too. Level is fixed at 1.
    /// </summary>
    public MakerObjectNode(GroundEnemyNode _node, string _sprite, string _name) {
        type = ObjectType.Enemy;
        objectID = _node.enemyId;
        distance = _node.distance;
        position = _node.position;
        if (_node.lookDir == Vector3.zero) {
            _node.lookDir = Vector3.forward;
        }
        lookDir = _node.lookDir;
        level = 1;
        sprite = _sprite;
        name = _name;
    }
    /// <summary>
    /// The item's spellParam is carried in level, and lookDir is always forward.
    /// </summary>
    public MakerObjectNode(GroundItemNode _node, string _sprite, string _name) {
        type = ObjectType.CollectiveItem;
        objectID = _node.itemId;
        distance = _node.distance;
        level = _node.spellParam;
        position = _node.position;
        lookDir = Vector3.forward;
        sprite = _sprite;
        name = _name;
    }
}
/// <summary>
/// Lets a level file name only the types that a MakerFile holds; any other type throws SerializationException.
/// </summary>
public sealed class MakerFileBinder : System.Runtime.Serialization.SerializationBinder {
    /// <summary>
    /// Keyed by FullName; assemblyName is not checked, so only the type name decides the match.
    /// </summary>
    private static readonly Dictionary<string, System.Type> allowedTypes = new Dictionary<string, System.Type>() {
        { typeof(MakerFile).FullName, typeof(MakerFile) },
        { typeof(MakerObjectNode).FullName, typeof(MakerObjectNode) },
        { typeof(MakerObjectNode.ObjectType).FullName, typeof(MakerObjectNode.ObjectType) },
        { typeof(GroundTrap).FullName, typeof(GroundTrap) },
        { typeof(GroundTrap.Action).FullName, typeof(GroundTrap.Action) },
        { typeof(GroundAIProbe).FullName, typeof(GroundAIProbe) },
        { typeof(GroundAIProbe.Action).FullName, typeof(GroundAIProbe.Action) },
    };

    public override System.Type BindToType(string assemblyName, string typeName) {
        System.Type type;
        if (typeName != null && allowedTypes.TryGetValue(typeName, out type)) {
            return type;
        }
        throw new System.Runtime.Serialization.SerializationException("Unexpected type in level file: " + typeName);
    }
}
#endregion

#region UI部分需要的一些微小组件
namespace BelteRia {
    using Incoming.UIExtension;
    using System;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    #region 可拖动UI组件
    public class UIComponent_DragEventSlider : UIComponent, IBeginDragHandler, IEndDragHandler {
        public UnityEngine.Events.UnityEvent OnDragBegin;
        public UnityEngine.Events.UnityEvent OnDragEnd;
        public void OnBeginDrag(PointerEventData data) {
            OnDragBegin.Invoke();
        }
        public void OnEndDrag(PointerEventData data) {
            OnDragEnd.Invoke();
        }
    }
    #endregion

    #region 编辑器节点修改面板
    public sealed class UIComponent_EditingWindow : UIComponent {
        [SerializeField]
        private GameObject panel;
        [SerializeField]
        private GameObject templateButton;
        [SerializeField]
        private RectTransform contentTransform;
        [SerializeField]
        private Slider distanceSlider;
        [SerializeField]
        private Slider xSlider;
        [SerializeField]
        private Slider ySlider;
        [SerializeField]
        private Text textDistance;
        [SerializeField]
        private Text textX;
        [SerializeField]
        private Text textY;
        [SerializeField]
        private InputField inputLevel;
        public bool ingnoreSliderEvents;
        /// <summary>
        /// Selection buttons keyed by name, underscore and id, the same key BeginEditNode uses to
        /// tick the matching toggle.
        /// </summary>
        private Dictionary<string, GameObject> curNodes = new Dictionary<string, GameObject>();
        /// <summary>
        /// Old buttons are destroyed before new ones are built. The first itemCount entries become
        /// item buttons and the rest enemy buttons, and the first empty sprite ends the loop.
        /// Example: itemCount 2 with five entries gives two item and three enemy buttons, or just
        /// two buttons if entry 2 has no sprite.
        /// </summary>
        public void LoadAllSprite(string[] sprites, string[] names, int[] ids, int itemCount) {
            foreach (GameObject node in curNodes.Values) {
                Destroy(node);
            }
            curNodes.Clear();
            for (int x = 0; x < sprites.Length; x++) {
                if (!string.IsNullOrEmpty(sprites[x])) {
                    GameObject go = GameObject.Instantiate(templateButton);
                    go.transform.SetParent(contentTransform, false);
                    if (x < itemCount) {
                        go.GetComponent<UIComponent_EditingWindowUnit>().SetInfo(sprites[x], names[x], ids[x], MakerObjectNode.ObjectType.CollectiveItem);
                    }
                    else {
                        go.GetComponent<UIComponent_EditingWindowUnit>().SetInfo(sprites[x], names[x], ids[x], MakerObjectNode.ObjectType.Enemy);
                    }
                    // A repeated name and id pair makes Add throw.
                    curNodes.Add(names[x] + "_" + ids[x].ToString(), go);
                    go.SetActive(true);
                }
                else {
                    break;
                }
            }
        }
        public void SetDistanceRange(int totalDistance) {
            distanceSlider.maxValue = totalDistance;
        }
        public void BeginEditNode(GameObject _toEdit) {
            MakerObjectNode _tEditing = _toEdit.GetComponent<UIComponent_IconButton>().node;
            // While the flag is set, OnOffsetSettingChanged does nothing, so setting the three
            // sliders one by one cannot write half-updated values back into the node.
            ingnoreSliderEvents = true;
            distanceSlider.value = _tEditing.distance;
            xSlider.value = _tEditing.offset.x;
            ySlider.value = _tEditing.offset.y;
            ingnoreSliderEvents = false;
            inputLevel.text = _tEditing.level.ToString();
            panel.SetActive(true);
            // When the key is missing, the catch retries after renaming the node to its enemyList
            // name; if that key is missing too, the exception is not caught.
            try {// 以防是AIProbe，它没有范围objectID属性，所以会出错，这里捕获错误是符合机制的。
                curNodes[_tEditing.name + "_" + _tEditing.objectID.ToString()].GetComponent<Toggle>().isOn = true;
            }
            catch {
                if (MakerUtility.instance.enemyList.ContainsKey(_tEditing.objectID)) {
                    _tEditing.name = MakerUtility.instance.enemyList[_tEditing.objectID].name;
                }
                curNodes[_tEditing.name + "_" + _tEditing.objectID.ToString()].GetComponent<Toggle>().isOn = true;
            }
            // Called once at the end to push all three slider values into the node and the labels
            // together.
            OnOffsetSettingChanged();
        }
        public void ChangeLevel(string _levelInput) {
            int _level;
            // Text that isn't an int is ignored, and negatives are clamped: "-3" sets level 0 and
            // "5" sets 5.
            if (int.TryParse(_levelInput, out _level)) {
                MakerUtility.instance.EditNodeInfo(Mathf.Max(_level, 0));
            }
        }
        public void OnOffsetSettingChanged() {
            if (!ingnoreSliderEvents) {
                MakerUtility.instance.EditNodeInfo(distanceSlider.value, xSlider.value, ySlider.value);
                textDistance.text = distanceSlider.value.ToString();
                textX.text = xSlider.value.ToString();
                textY.text = ySlider.value.ToString();
            }
        }
        
        /// <summary>
        /// These only move the sliders; nothing in this class writes to the node unless
        /// OnOffsetSettingChanged runs.
        /// </summary>
        public void ChangeSliderY(int y) {
            ySlider.value = y;
        }
        public void ChangeSliderX(int x) {
            xSlider.value = x;
        }
        public void ChangeSliderD(int distance) {
            distanceSlider.value = distance;
        }
    }
    #endregion

    #region 编辑器窗口列出的物品描述
    public class UIComponent_EditingWindowUnit : UIComponent {
        [SerializeField]
        private Image image;
        [SerializeField]
        private Text text;
        private int refedID;
        private MakerObjectNode.ObjectType refedType;
        /// <summary>
        /// Stores the id and type so the toggle can send them back; the sprite is looked up by key
        /// in AdvancedSpriteContainer.
        /// </summary>
        public void SetInfo(string _sprite, string _name, int _id, MakerObjectNode.ObjectType _type) {
            image.sprite = AdvancedSpriteContainer.GetSprite(_sprite);
            text.text = _name;
            refedID = _id;
            refedType = _type;
        }
        public void OnToggleValueChanged(bool _value) {
            // Only a toggle turning on sends data, passing the sprite's own name and the label
            // text to EditNodeInfo, which needs an object under edit.
            if (_value) {
                MakerUtility.instance.EditNodeInfo(image.sprite.name, text.text, refedID, refedType);
            }
        }
    }
    #endregion
}
#endregion

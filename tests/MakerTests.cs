/*
 * Drives the level maker through the input lines a player gives: clicks, taps, swipes and typed
 * text. Each test starts from Maker, which copies the two tables into a fresh first-start folder,
 * loads the Maker scene and picks the first ground piece. Results are read from the
 * MakerUtility.instance singleton, whose nodes Nodes sorts by distance, from scene objects, from
 * screen lines cut by Shown, and from level files deserialized out of the folder's PELVITIX
 * directory. Test play and quit go through scene loads that Load waits on by tapping.
 */
using System.IO;
using System.Linq;
using Incoming.Tools;
using UnityEngine;
using UnityPlayer;
using Xunit;

// The level maker, entered from the start menu: ground pieces, placing and editing objects, level files, test play, quit.
public class MakerTests
{
    // The start menu's "editor" command, the loading page's tap, then the maker with ground piece s_Start picked; the two tables the
    // maker reads from the data folder are put there first, as a designer does.
    private static StartMenuSession Maker()
    {
        StartMenuSession s = StartMenuSession.FirstStart();
        // The resource copies end in .bytes, while the copies in the data folder must carry the
        // .pelvitix name.
        foreach (string table in new string[] { "EnemyConfig", "CollectiveItemConfig" })
            File.Copy(Path.Combine(EngineHost.resourcesRoot, "PELVITIX", table + ".bytes"), Path.Combine(s.data, "PELVITIX", table + ".pelvitix"));
        s.Send("go_play=editor");
        Load(s, "Maker");
        Run(s, "click Canvas/Tools/Ground");
        // Eight frames let the ground list fill before its first button is clicked.
        s.player.Frames(8);
        Run(s, "click Canvas/LoadWindow/Grounds/GroundButton(Clone)[0]");
        return s;
    }

    private static void Load(StartMenuSession _s, string _scene)
    {
        // Taps at most 300 times and does not fail on its own, so a scene that never loads shows
        // up in the caller's later asserts.
        for (int i = 0; i < 300 && Application.loadedLevelName != _scene; i++)
            _s.player.Run("tap");
        _s.player.Frames(2);
    }

    private static void Run(StartMenuSession _s, params string[] _lines)
    {
        foreach (string line in _lines)
            _s.player.Run(line);
    }

    private static MakerObjectNode[] Nodes()
    {
        // Ordered by distance so index 0 is the nearest node, e.g. the item at 4 comes before
        // anything placed after a swipe down.
        return MakerUtility.instance.curNodes.OrderBy(n => n.distance).ToArray();
    }

    private static void Near(Vector3 _expected, Vector3 _actual)
    {
        Assert.True(Vector3.Distance(_expected, _actual) < 0.001f, _expected + " expected, " + _actual + " found");
    }

    private static string[] Shown(StartMenuSession _s, string _path)
    {
        // Screen lines read as "path: text"; for "Canvas/Tip: level1.bytes" this keeps
        // "level1.bytes". Matching is by prefix, so one path also collects the texts of its
        // children.
        return _s.player.ScreenLines().Where(l => l.StartsWith(_path)).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
    }

    [Fact]
    public void PickingAGroundPieceListsTheChapterLevelPiecesAndLoadsOne()
    {
        StartMenuSession s = Maker();
        Run(s, "click Canvas/Tools/Ground");
        s.player.Frames(8);
        // The list follows the chapter's order; index 0, the button Maker clicked, is s_Start.
        Assert.Equal(new string[] { "SunStar/Level1/s_Start", "SunStar/Level1/Road1", "SunStar/Level1/Road2", "SunStar/Level1/BossGate", "SunStar/Level1/BossRoad",
            "SunStar/Level1/Gate" }, Shown(s, "Canvas/LoadWindow/Grounds/"));
        Assert.Equal("s_Start(Clone)", MakerUtility.instance.curCube.name);
        Assert.Equal(1, MakerUtility.instance.curEditingChapterID);
    }

    [Fact]
    public void DoubleTapsPlaceAnItemThenTheKindLastPlacedWhereTheCameraLooks()
    {
        StartMenuSession s = Maker();
        Run(s, "doubletap");
        MakerObjectNode item = Assert.Single(Nodes());
        // With nothing placed yet, the first double tap gives collective item 1, Astral, at
        // distance 4, in front of the camera at (0, 0, 4).
        Assert.Equal((MakerObjectNode.ObjectType.CollectiveItem, 1, "Astral", 4f), (item.type, item.objectID, item.name, item.distance));
        Near(new Vector3(0f, 0f, 4f), GameObject.Find("WorldCanvas/Icon(Clone)").transform.position);
        // Palette index 2 turns the item into a Sand Monster and the swipe moves the rig forward.
        // The next double tap repeats that kind, so both nodes end up as Sand Monsters, which the
        // QuickSandMonster count below checks.
        Run(s, "click WorldCanvas/Icon(Clone)", "click Canvas/EditingWindow/Palette/Unit(Clone)[2]", "click Canvas/EditingWindow/Done", "swipe down", "doubletap");
        MakerObjectNode enemy = Nodes()[1];
        Assert.Equal((MakerObjectNode.ObjectType.Enemy, 1, "Sand Monster"), (enemy.type, enemy.objectID, enemy.name));
        Assert.True(GameObject.Find("MakerRig").transform.position.z > 0f);
        // The new node sits 4 ahead of the moved rig, just as the first node sits 4 ahead of the
        // origin.
        Near(GameObject.Find("MakerRig").transform.position + new Vector3(0f, 0f, 4f), enemy.position);
        Near(enemy.position, Player.Find("WorldCanvas/Icon(Clone)[1]").transform.position);
        Assert.Equal(2, EngineHost.Objects().Count(g => g.name == "QuickSandMonster"));
    }

    [Fact]
    public void EditingAnObjectChangesItsTypeLevelAndPlace()
    {
        StartMenuSession s = Maker();
        Run(s, "doubletap", "click WorldCanvas/Icon(Clone)");
        // The palette order fixes the indexes clicked in these tests: 2 is Sand Monster and 3 is
        // Mud Puddle.
        Assert.Equal(new string[] { "Astral", "Star", "Sand Monster", "Mud Puddle" }, Shown(s, "Canvas/EditingWindow/Palette/"));
        // One FastX click and one FastY click move the node from (0, 0, 4) to (6, 1, 4), as
        // asserted below.
        Run(s, "click Canvas/EditingWindow/Palette/Unit(Clone)[3]", "type Canvas/EditingWindow/LevelInput 5", "click Canvas/EditingWindow/FastX",
            "click Canvas/EditingWindow/FastY", "click Canvas/EditingWindow/Done");
        MakerObjectNode node = Assert.Single(Nodes());
        Assert.Equal((MakerObjectNode.ObjectType.Enemy, 2, "Mud Puddle", 5), (node.type, node.objectID, node.name, node.level));
        Near(new Vector3(6f, 1f, 4f), node.position);
        Assert.Equal(new string[] { "5" }, Shown(s, "WorldCanvas/Icon(Clone)/Level"));
        Near(node.position, GameObject.Find("QuickMudPuddle").transform.position);
        // Done closes the window; GameObject.Find returns null for objects that are destroyed or
        // inactive.
        Assert.Null(GameObject.Find("Canvas/EditingWindow"));
    }

    [Fact]
    public void DeletingAnObjectRemovesItAndItsIcon()
    {
        StartMenuSession s = Maker();
        // Places two Astrals at different distances; deleting the second leaves the one at 4 with
        // a single level label.
        Run(s, "doubletap", "swipe down", "doubletap", "click WorldCanvas/Icon(Clone)[1]", "click Canvas/EditingWindow/Delete");
        Assert.Equal(4f, Assert.Single(Nodes()).distance);
        Assert.Single(Shown(s, "WorldCanvas/Icon(Clone)/Level"));
    }

    [Fact]
    public void ALevelIsSavedListedAndLoadedBack()
    {
        StartMenuSession s = Maker();
        // The typed name level1.txt is stored as level1.bytes, and so is the bare name level1 in
        // the delete test.
        Run(s, "doubletap", "click Canvas/Tools/Save", "type Canvas/FileWindow/Name level1.txt", "click Canvas/FileWindow/Confirm");
        Assert.Equal(new string[] { "保存成功。" }, Shown(s, "Canvas/Alert/Message"));
        MakerFile file = Serialization.Deserialize<MakerFile>(Path.Combine(s.data, "PELVITIX", "level1.bytes"));
        // The file keeps the chapter, the level, the picked piece's path, the referenced item IDs
        // and each object's position.
        Assert.Equal((1, 1, "SunStar/Level1/s_Start"), (file.chapterID, file.levelID, file.basePrefab));
        Assert.Equal(new int[] { 1 }, file.itemRefIDs);
        Near(new Vector3(0f, 0f, 4f), Assert.Single(file.objects).position);

        // Picking a ground piece again clears the placed nodes, so only the load below can bring
        // them back.
        Run(s, "click Canvas/Alert/OK", "click Canvas/Tools/Ground");
        s.player.Frames(8);
        Run(s, "click Canvas/LoadWindow/Grounds/GroundButton(Clone)[0]");
        Assert.Empty(Nodes());
        Run(s, "click Canvas/Tools/Load");
        Assert.Equal(new string[] { "level1.bytes" }, Shown(s, "Canvas/FileWindow/Content/"));
        Run(s, "click Canvas/FileWindow/Content/File(Clone)");
        Assert.Equal((MakerObjectNode.ObjectType.CollectiveItem, 1, 4f), (Nodes()[0].type, Nodes()[0].objectID, Nodes()[0].distance));
        // After loading, the tip shows the file name and the file window is closed.
        Assert.Equal(new string[] { "level1.bytes" }, Shown(s, "Canvas/Tip"));
        Assert.Null(GameObject.Find("Canvas/FileWindow"));
    }

    [Fact]
    public void TheTickedFileAndFolderAreDeleted()
    {
        StartMenuSession s = Maker();
        // Saves level1, then reopens the save window and creates a folder, which the window then
        // enters.
        Run(s, "click Canvas/Tools/Save", "type Canvas/FileWindow/Name level1", "click Canvas/FileWindow/Confirm", "click Canvas/Tools/Save",
            "click Canvas/FileWindow/Content/NewFolder", "type Canvas/FileWindow/AskName/Input Folder", "click Canvas/FileWindow/AskName/Create");
        Assert.Equal(new string[] { "~/Folder/" }, Shown(s, "Canvas/FileWindow/Path"));
        Run(s, "click Canvas/FileWindow/Back", "click Canvas/Tools/Delete");
        Assert.Equal(new string[] { "Folder", "level1.bytes" }, Shown(s, "Canvas/FileWindow/Content/"));
        // The toggles follow the listed order, folder first and then the file; ticking both
        // removes both from disk.
        Run(s, "click Canvas/FileWindow/Content/FileToggle(Clone)[0]", "click Canvas/FileWindow/Content/FileToggle(Clone)[1]", "click Canvas/FileWindow/Confirm");
        Assert.Empty(Shown(s, "Canvas/FileWindow/Content/"));
        Assert.False(Directory.Exists(Path.Combine(s.data, "PELVITIX", "Folder")));
        Assert.False(File.Exists(Path.Combine(s.data, "PELVITIX", "level1.bytes")));
    }

    [Fact]
    public void TestPlayRunsTheLevelWithItsObjectsOnTheGroundAndComesBack()
    {
        StartMenuSession s = Maker();
        // Places two Astrals and turns the farther one into a Sand Monster, so placed[0] is the
        // item and placed[1] the enemy.
        Run(s, "doubletap", "swipe down", "doubletap", "click WorldCanvas/Icon(Clone)[1]", "click Canvas/EditingWindow/Palette/Unit(Clone)[2]",
            "click Canvas/EditingWindow/Done");
        Vector3[] placed = Nodes().Select(n => n.position).ToArray();
        Run(s, "click Canvas/Tools/Test");
        // Waits for the scene named 1, which is played in MakerTest mode.
        Load(s, "1");
        Assert.Equal(PelreVio.GameMode.MakerTest, PelreVio.PELVITIXContainer.instance.curGameMode);
        // the first pieces are laid while the objects still load; the ones laid as the hero runs on carry them
        for (int i = 0; i < 600 && Active<PelreVio.CollectiveItem>().Length == 0; i++)
            s.player.Frames(1);
        PelreVio.CollectiveItem item = Assert.Single(Active<PelreVio.CollectiveItem>());
        PelreVio.Enemy enemy = Assert.Single(Active<PelreVio.Enemy>());
        // The item's cube is the one whose start length plus the node's distance of 4 equals the
        // item's standing distance, compared exactly.
        PelreVio.GroundCube cube = Active<PelreVio.GroundCube>().Single(c => c.cubeStartLength + 4f == item.standingDistance);
        // Test play runs from the @Temp.bytes work file, the same file that quitting leaves
        // behind.
        Assert.Equal(("@Temp.bytes", 1), (cube.key, item.id));
        Assert.IsType<PelreVio.Enemies.Enemy_SandMonster>(enemy);
        // Node positions are local to their cube, so TransformPoint gives where the spawned
        // objects must stand.
        Near(cube.transform.TransformPoint(placed[0]), item.transform.position);
        Near(cube.transform.TransformPoint(placed[1]), enemy.transform.position);

        Run(s, "send back");
        Load(s, "Maker");
        // Coming back from test play leaves the maker with no nodes.
        Assert.Empty(Nodes());
    }

    private static T[] Active<T>() where T : Component
    {
        // Inactive objects are skipped, as are objects without a T component.
        return EngineHost.Objects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
    }

    [Fact]
    public void QuittingKeepsTheWorkInTheTempFileAndGoesBackToTheStartMenu()
    {
        StartMenuSession s = Maker();
        Run(s, "doubletap", "click Canvas/Tools/Quit");
        Load(s, "StartMenu");
        Assert.Equal("StartMenu", Application.loadedLevelName);
        // The object placed before quitting stays in @Temp.bytes as the file's single object.
        Assert.Single(Serialization.Deserialize<MakerFile>(Path.Combine(s.data, "PELVITIX", "@Temp.bytes")).objects);
    }
}

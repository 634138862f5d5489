using System.IO;
using Incoming.AIExtension;
using Incoming.Script;
using UnityEngine;
using PELVITIXContainer = PelreVio.PELVITIXContainer;
using UnityPlayer;
using Xunit;

public class DataRulesTests
{
    [Fact]
    public void FormulasOfOneAndOfSeveralUnknowns()
    {
        PELVITIXFormula half = new PELVITIXFormula("( x + 1 ) / 2");
        // An int argument gives integer division, (2 + 1) / 2 = 1, while a float gives 1.5. Then
        // 100 + 20 * 3 = 160 shows multiplication binds first, and a float division by zero gives
        // infinity.
        Assert.Equal(1, half.GetValue(2));
        Assert.Equal(1.5f, half.GetValue(2f));
        Assert.Equal(160, new PELVITIXFormula("100 + 20 * x").GetValue(3));
        Assert.Equal(float.PositiveInfinity, new PELVITIXFormula("1 / 0").GetValue(1f));
        // Unknowns take the values in the order they first appear.
        PELVITIXFormulaMultiUnknowns score = new PELVITIXFormulaMultiUnknowns("100 + $Weight * $Avpercentage + ( $Star * $Level / 10 )");
        // With Weight 2, Avpercentage 3, Star 4 and Level 5: 100 + 2 * 3 + 4 * 5 / 10 = 100 + 6 +
        // 2 = 108.
        Assert.Equal(108f, score.GetValue(2, 3, 4, 5));
    }

    [Fact]
    public void IndexDictionaryKeepsInsertionOrderAndIndexQueueWorksBothEnds()
    {
        IndexDictionary<int, string> heroes = new IndexDictionary<int, string>();
        heroes.Add(14, "Bella");
        heroes.Add(1, "Allen");
        // Index follows insertion, not key order: Bella, added first under key 14, sits at 0 and
        // key 1 at 1. An absent key gives index -1 and a null value.
        Assert.Equal("Bella", heroes.GetValueWithIndex(0));
        Assert.Equal(1, heroes.GetIndexOfKey(1));
        Assert.Equal(-1, heroes.GetIndexOfKey(7));
        Assert.Null(heroes.GetValueWithKey(7));

        IndexQueue<int> grounds = new IndexQueue<int>(2);
        grounds.Enqueue(1);
        grounds.Enqueue(2);
        grounds.Enqueue(3);
        grounds.EnqueueReversed(0);
        // After the four calls the queue holds 0, 1, 2, 3. Taking from the back gives 3 and from
        // the front 0, which leaves 1, 2.
        Assert.Equal(3, grounds.DequeueReversed());
        Assert.Equal(0, grounds.Dequeue());
        Assert.Equal(1, grounds.Peek());
        Assert.Equal(2, grounds[1]);
        Assert.Equal(2, grounds.count);
    }

    [Fact]
    public void AINodeTakesTheFirstTransitionWhoseConditionsAllHold()
    {
        BasicAINode fighting = new BasicAINode();
        BasicAINode dead = new BasicAINode();
        BasicAINode boss = new BasicAINode();
        bool hpGone = false;
        int bossChecks = 0;
        string acted = null;
        fighting.targets = new BasicAINode[] { dead, boss };
        fighting.conditions = new Predicate[][]
        {
            new Predicate[] { () => true, () => hpGone },
            new Predicate[] { () => { bossChecks++; return bossChecks > 1; } }
        };
        fighting.actions = new System.Action[] { () => acted = "dead", null };

        // On the first call transition 0 fails on hpGone and the boss counter reaches only 1, so
        // the node returns itself. On the second the counter reaches 2 and boss wins, but its
        // action slot is null, so nothing runs.
        Assert.Same(fighting, fighting.Check());
        Assert.Same(boss, fighting.Check());
        Assert.Null(acted);
        hpGone = true;
        // Once both conditions of transition 0 hold it wins and runs its action. The boss
        // predicate is then not evaluated, so the counter stays at 2.
        Assert.Same(dead, fighting.Check());
        Assert.Equal("dead", acted);
        Assert.Equal(2, bossChecks);

        dead.targets = new BasicAINode[0];
        dead.conditions = new Predicate[0][];
        dead.actions = new System.Action[0];
        Assert.Same(dead, dead.Check());
    }

    [Fact]
    public void PoolHandsOutItsInactiveCopiesInTurn()
    {
        Player player = Player.Boot(Path.Combine(Path.GetTempPath(), "pool-" + Path.GetRandomFileName()));
        GameObject prefab = new GameObject("Spark");
        GameObjectPool<Transform> pool = new GameObjectPool<Transform>(prefab, 2);
        Transform first;
        GameObject a = pool.GetObject(out first);
        Assert.False(a.activeSelf);
        Assert.Same(a.transform, first);
        a.SetActive(true);
        GameObject b = pool.GetObject();
        Assert.NotSame(a, b);
        b.SetActive(true);
        // With every copy out the next one in turn comes back, still active.
        Assert.Same(a, pool.GetObject());
        b.SetActive(false);
        Assert.Same(b, pool.GetObject());

        pool.ExpandPool(1);
        // Expanding by one takes the capacity from 2 to 3 and clearing drops it to 0. A frame
        // passes before the copy is checked through the engine's null equality.
        Assert.Equal(3, pool.capacity);
        pool.ClearAndDispose();
        Assert.Equal(0, pool.capacity);
        player.Frames(1);
        Assert.True(a == null);
    }

    [Fact]
    public void ReaderReadsBackTheSaveFileTheGameWroteAndTheShippedTables()
    {
        Player.Boot(Path.Combine(Path.GetTempPath(), "reader-" + Path.GetRandomFileName()));
        PELVITIXContainer.Init();
        Directory.CreateDirectory(PELVITIXContainer.PELVITIXFolderPath);
        string saveFile = PELVITIXContainer.PELVITIXFolderPath + "SaveFile.pelvitix";
        // Deleting first leaves only what this test flushes. The second flush leaves Gold at 150
        // rather than adding a line, and Crystal comes back under the name Supergold.
        File.Delete(saveFile);
        PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Gold, 120);
        PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Crystal, 7);
        PELVITIXContainer.instance.Flush();
        // A later flush merges its lines into the file, read back through the reader too.
        PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Gold, 150);
        PELVITIXContainer.instance.Flush();

        Assert.Equal(new string[] { "COMMAND:VALUES", "Gold:150", "Supergold:7" }, PELVITIXReader.readPELVITIXFile(saveFile));
        Assert.Equal("TARGET:NAME:VALUE", PELVITIXReader.readPELVITIXFileInResources("PELVITIX/AttributeConfig", true)[0]);
    }
}

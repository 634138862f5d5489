// Scene "1" as the program joins it: the start menu sends go_play, the loading page is tapped through, and the run is
// played with typed swipes, taps, clicks and sends. The level pieces (src/Resources/Grounds/Files): the start piece (120
// long) is empty; each road (80) has a sand monster in the middle lane at 40, astrals in the middle lane at 10 and 20,
// astrals and a star in the left lane.
using System;
using System.Linq;
using PelreVio;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Player = UnityPlayer.Player;

/// <summary>
/// Each test starts its own session from a save, enters scene "1" through the static helpers at the
/// end, and reads the game's singletons between frames.
/// </summary>
public class MainGameTests
{
    // where the first road's monster stands; running into it kills a hero who stays in the middle lane
    private const float firstMonster = 160f;

    /// <summary>
    /// Read anew on each call, so after Next or Restart it gives the newly loaded hero; TapInto
    /// waits while it is still null.
    /// </summary>
    private static PelreVio.Player Hero { get { return PelreVio.Player.instance; } }

    [Fact]
    public void RunGoesOverTheGroundsWithLanesJumpAttackAndPickups()
    {
        StartMenuSession menu = StartMenuSession.FirstStart();
        Player p = Play(menu, "story", "1_1");
        // At 90 the hero is still on the empty 120-long start piece, so the swipes and jump meet
        // nothing.
        RunTo(p, 90f);
        p.Run("swipe left");
        p.Wait(0.3f);
        // A lane is 6 wide; 0.3 s lets the move finish, compared to two decimals.
        Assert.Equal(-6f, Hero.transform.position.x, 2);
        p.Run("swipe right");
        p.Wait(0.3f);
        Assert.Equal(0f, Hero.transform.position.x, 2);
        p.Run("swipe up");
        // Checked with no wait, so the rise must already show when Run returns; 1.2 s later the
        // jump must have landed.
        Assert.True(Hero.transform.position.y > 0.5f);
        p.Wait(1.2f);
        Assert.Equal(PlayerState_Grounding.Ground, Hero.curState_Grounding);

        // At 150, ten short of the monster, its object must already be active.
        RunTo(p, firstMonster - 10f);
        Assert.Contains(EngineHost.Objects(), o => o.activeInHierarchy && o.GetComponent<PelreVio.Enemies.Enemy_SandMonster>() != null);
        RunTo(p, firstMonster - 5f);
        // At 155 the monster is 5 ahead, within the punch's reach.
        p.Run("tap");
        p.Wait(0.5f);
        Assert.Equal(1, StatisticsController.instance.enemyKilled);
        Assert.True(Hero.curHp > 0 && Hero.DistanceHasRan > firstMonster);
        // The track runs along z, so z matches the distance run to one decimal.
        Assert.Equal(Hero.DistanceHasRan, Hero.transform.position.z, 1);
        Assert.Equal("1", menu.Text("Canvas/HUD/Score/textScore"));
    }

    [Fact]
    public void PauseStopsTheRunAndResumeGoesOn()
    {
        StartMenuSession menu = StartMenuSession.FirstStart();
        Player p = Play(menu, "story", "1_1");
        // Paused at 30, still on the empty start piece.
        RunTo(p, 30f);
        p.Run("click Canvas/HUD/Pause");
        // Taken after the click, so one second later the distance must not have moved.
        float at = Hero.DistanceHasRan;
        p.Wait(1f);
        Assert.Equal(at, Hero.DistanceHasRan);
        Assert.Equal("PAUSE", menu.Text("Canvas/Report/TextTitle"));
        p.Run("click Canvas/Report/Continue");
        p.Wait(1f);
        // More than 20 in the second after Continue shows the run went on.
        Assert.True(Hero.DistanceHasRan > at + 20f);
        // Text gives null once the report panel is gone.
        Assert.Null(menu.Text("Canvas/Report/TextTitle"));
    }

    [Fact]
    public void SpellButtonHitsTheEnemyAndShopItemIsUsedUp()
    {
        // Goods 0 is bought twice, so one use during the run leaves x1 and the save Goods:101_1.
        StartMenuSession menu = StartMenuSession.WithSave("Gold:1000").Send("buy_armor=0", "change_armor=0_201", "buy_goods=0", "buy_goods=0");
        Player p = Play(menu, "story", "1_1");
        // Six short of the monster, where the spell reaches it.
        RunTo(p, firstMonster - 6f);
        p.Run("click Canvas/HUD/Spell0");
        p.Wait(0.5f);
        Assert.Equal(1, StatisticsController.instance.enemyKilled);
        // A cover filled above 0 shows the spell went on cooldown after the cast.
        Assert.True(GameObject.Find("Canvas/HUD/Spell0/Cover").GetComponent<Image>().fillAmount > 0f);
        p.Run("click Canvas/HUD/Shop/Bag");
        p.Run("click Canvas/HUD/Shop/Items/List/Content/101");
        p.Run("click Canvas/HUD/Shop/Bag");
        Assert.Equal("x1", menu.Text("Canvas/HUD/Shop/Items/List/Content/101/remainCountText"));
        p.Run("click Canvas/HUD/Pause");
        // Leaving through the pause menu's Back writes the goods used back to the save.
        p.Run("click Canvas/Report/Back");
        WaitScene(p, "StartMenu");
        Assert.Equal("Goods:101_1", menu.SaveLine("Goods:"));
    }

    [Fact]
    public void DeathThenResurrectionByCrystalsThenRefusedWhenShortOrTheAdIsNotFinished()
    {
        // 15 crystals: the first crystal resurrection leaves 5, too few for the second, which
        // costs 20.
        StartMenuSession menu = StartMenuSession.WithSave("Supergold:15");
        Player p = Play(menu, "story", "1_1");
        RunTo(p, firstMonster);
        // RunTo stops at death, and two frames let the state switch to PlayerDead.
        p.Frames(2);
        Assert.Equal(0, Hero.curHp);
        Assert.Equal(GameState.PlayerDead, GameStateController.instance.currentGameState);
        p.Run("send resurrect=crystal");
        p.Wait(7f);
        Assert.Equal(Hero.hp, Hero.curHp);
        Assert.Equal(GameState.DefaultCombating, GameStateController.instance.currentGameState);
        Assert.Equal(5, PELVITIXContainer.instance.crystal);

        // back in the middle lane, the hero runs into the monster again; the next resurrection costs 20
        RunTo(p, firstMonster);
        WaitFor(menu, "Canvas/Report/TextTitle", "FAILED");
        p.Run("click Canvas/Report/End/Tips/Resurrect/Crystal");
        // With 5 crystals and no ad ready, both clicks do nothing: health stays 0 and no message
        // opens.
        p.Run("click Canvas/Report/End/Tips/Resurrect/Ads");
        p.Wait(0.5f);
        Assert.Equal(0, Hero.curHp);
        Assert.Null(menu.Text("Canvas/Window/Message"));
        // adReady must be set again before each click; a skipped ad shows the message and leaves
        // the hero dead.
        Advertisement.adReady = true;
        p.Run("click Canvas/Report/End/Tips/Resurrect/Ads");
        Advertisement.EndShow(ShowResult.Skipped);
        p.Wait(0.5f);
        Assert.Equal("您并没有完整观看该广告", menu.Text("Canvas/Window/Message"));
        Assert.Equal(0, Hero.curHp);
        Advertisement.adReady = true;
        p.Run("click Canvas/Report/End/Tips/Resurrect/Ads");
        Advertisement.EndShow(ShowResult.Finished);
        p.Wait(7f);
        Assert.Equal(Hero.hp, Hero.curHp);
        Assert.Equal(GameState.DefaultCombating, GameStateController.instance.currentGameState);
        Assert.Equal(2, PELVITIXContainer.instance.curResurrectCount);
        // The save still holds 5 crystals, so the ad resurrection cost none.
        Assert.Contains("Supergold:5", menu.Save());
    }

    [Fact]
    public void StoryLevelWonByItsPlotPaysAndOpensTheNextLevel()
    {
        StartMenuSession menu = StartMenuSession.FirstStart();
        Player p = Play(menu, "story", "1_1");
        // The left lane keeps the hero clear of each road's middle-lane monster until the plot
        // ends the level.
        p.Run("swipe left");
        WaitFor(menu, "Canvas/Report/TextTitle", "VICTORY");
        // the distance part of the score is measured against the plot's distance, 200 + 50
        Assert.Equal(250, StatisticsController.instance.unclearTargetDistance);
        Assert.DoesNotContain(EngineHost.Objects(), o => o.activeInHierarchy && o.GetComponent<BelteRia.UIComponent_ResurrectionPanel>() != null);
        // The run's totals are read first; WaitFor then polls until the report's gold text shows
        // them.
        string gold = StatisticsController.instance.goldCollected.ToString(), crystals = StatisticsController.instance.crystalCollected.ToString();
        WaitFor(menu, "Canvas/Report/textGold", gold);
        Assert.Equal(crystals, menu.Text("Canvas/Report/textCrystal"));
        Assert.Equal("NOT BAD", menu.Text("Canvas/Report/textEvaluation"));
        p.Run("click Canvas/Report/Back");
        WaitScene(p, "StartMenu");
        // On a first start the save's balances equal exactly what this run collected.
        Assert.Equal("Gold:" + gold, menu.SaveLine("Gold:"));
        Assert.Equal("Supergold:" + crystals, menu.SaveLine("Supergold:"));
        // Split on '_', field 1 becomes 2 (the next level opened) and field 3 is 1.
        string[] chapter = menu.SaveLine("Chapter:1_").Split('_');
        Assert.Equal("2", chapter[1]);
        Assert.Equal("1", chapter[3]);
    }

    [Fact]
    public void LostRunReportsAndPaysTheAstrals()
    {
        StartMenuSession menu = StartMenuSession.FirstStart();
        Player p = Play(menu, "story", "1_1");
        RunTo(p, firstMonster);
        WaitFor(menu, "Canvas/Report/TextTitle", "FAILED");
        Assert.Equal("DEAD", menu.Text("Canvas/Report/textEvaluation"));
        // Gold 2 is the two middle-lane astrals at 130 and 140, picked up before dying at 160.
        Assert.Equal("2", menu.Text("Canvas/Report/textGold"));
        p.Run("click Canvas/Report/Back");
        WaitScene(p, "StartMenu");
        Assert.Equal("Gold:2", menu.SaveLine("Gold:"));
        // Still 1_1_: a lost run opens no level.
        Assert.StartsWith("Chapter:1_1_", menu.SaveLine("Chapter:1_"));
    }

    [Fact]
    public void NextRestartAndBackTakeTheirEnergy()
    {
        // 18 energy, 6 per play: go_play leaves 12, Next 6, the first Restart 0, and the second
        // Restart is refused.
        StartMenuSession menu = StartMenuSession.WithSave(StartMenuSession.PlayTime(DateTime.Now, 18, 0f));
        Player p = Play(menu, "story", "1_1");
        p.Run("swipe left");
        WaitFor(menu, "Canvas/Report/TextTitle", "VICTORY");
        p.Run("click Canvas/Report/Next");
        TapInto(p);
        Assert.Equal(2, PELVITIXContainer.instance.curLevelID);
        Assert.Equal(6, PELVITIXContainer.instance.playTime);
        RunTo(p, firstMonster);
        WaitFor(menu, "Canvas/Report/TextTitle", "FAILED");
        p.Run("click Canvas/Report/Restart");
        WaitScene(p, "LoadingPage");
        WaitScene(p, "1");
        Assert.Equal(2, PELVITIXContainer.instance.curLevelID);
        Assert.Equal(0, PELVITIXContainer.instance.playTime);
        RunTo(p, firstMonster);
        WaitFor(menu, "Canvas/Report/TextTitle", "FAILED");
        p.Run("click Canvas/Report/Restart");
        Assert.StartsWith("Energy is insufficient.", menu.Text("Canvas/Window/Message"));
        // Yes offers crystals in place of energy; a first start has too few, so the second message
        // follows and Yes returns to the start menu.
        p.Run("click Canvas/Window/TwoButtons/Yes");
        Assert.StartsWith("Star Crystals are insufficient.", menu.Text("Canvas/Window/Message"));
        p.Run("click Canvas/Window/OneButton/Yes");
        WaitScene(p, "StartMenu");
        // The saved play time's second field shows the energy at 0.
        Assert.Contains(menu.Save(), l => l.StartsWith("PlayTime:") && l.Split('_')[1] == "0");
    }

    [Fact]
    public void EndlessBossComesOutOnceTheDistanceIsRun()
    {
        StartMenuSession menu = StartMenuSession.FirstStart();
        Player p = Play(menu, "endless", "1_1");
        p.Run("swipe left");
        // Up to 3600 frames; the left lane keeps the hero alive until the boss state begins.
        for (int i = 0; i < 3600 && GameStateController.instance.currentGameState != GameState.BossCombating; i++)
            p.Frames(1);
        Assert.Equal(GameState.BossCombating, GameStateController.instance.currentGameState);
        Assert.True(Hero.DistanceHasRan > 2500f);
        Assert.Equal("Sand King", menu.Text("Canvas/HUD/BossHead/textName"));
    }

    // From the start menu: the mode, the level, and taps through the loading page into the run.
    private static Player Play(StartMenuSession _menu, string _mode, string _level)
    {
        _menu.Send("switchmode=" + _mode, "go_play=" + _level);
        TapInto(_menu.player);
        return _menu.player;
    }

    private static void TapInto(Player _p)
    {
        // Taps every half second, at most 20 times, until scene "1" is loaded and a hero exists;
        // otherwise the assert fails.
        WaitScene(_p, "LoadingPage");
        for (int i = 0; i < 20 && (Application.loadedLevelName != "1" || Hero == null); i++)
        {
            _p.Run("tap");
            _p.Wait(0.5f);
        }
        Assert.NotNull(Hero);
    }

    // Runs frames until the hero has run that far or is dead.
    private static void RunTo(Player _p, float _distance)
    {
        // Capped at 3000 frames; stopping at death lets a test run into the monster and land on a
        // dead hero.
        for (int i = 0; i < 3000 && Hero.DistanceHasRan < _distance && Hero.curHp > 0; i++)
            _p.Frames(1);
    }

    private static void WaitScene(Player _p, string _scene)
    {
        // At most 40 × 0.2 = 8 s of waiting.
        for (int i = 0; i < 40 && Application.loadedLevelName != _scene; i++)
            _p.Wait(0.2f);
        Assert.Equal(_scene, Application.loadedLevelName);
    }

    private static void WaitFor(StartMenuSession _menu, string _path, string _text)
    {
        // At most 60 × 0.5 = 30 s; Text is null while the path has no text.
        for (int i = 0; i < 60 && _menu.Text(_path) != _text; i++)
            _menu.player.Wait(0.5f);
        Assert.Equal(_text, _menu.Text(_path));
    }
}

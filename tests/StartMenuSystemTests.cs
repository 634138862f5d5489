/*
 * Drives the start menu through StartMenuSession. Sessions begin from a first start or a given
 * save, Send issues menu commands, player.Run types input, and Restart starts again on the kept
 * save, so most tests check both what shows at once and what survives the next start. Phone
 * services are checked through console output captured during the session.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The start menu's settings, tutorials, phone services, quitting and tester commands.
public class StartMenuSystemTests
{
    [Fact]
    public void SettingSlidersChangeTheSettingsAndTheyAreKeptForTheNextStart()
    {
        StartMenuSession s = StartMenuSession.FirstStart();
        s.player.Run("type Canvas/Setting/Music/Slider 40");
        s.player.Run("type Canvas/Setting/Frame Rate/Slider 30");
        // Slider 40 gives 0.4, shown in "p2" format for the current culture.
        Assert.Equal(0.4f.ToString("p2"), s.Text("Canvas/Setting/Music/Value"));
        Assert.Equal(0.4f, DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume);
        Assert.Equal(30, Application.targetFrameRate);
        // The new session must read the values kept by the old one.
        s = s.Restart();
        Assert.Equal(0.4f.ToString("p2"), s.Text("Canvas/Setting/Music/Value"));
        Assert.Equal("30FPS", s.Text("Canvas/Setting/Frame Rate/Value"));
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void FirstStartTeachesPlayGameAndATutorialBeginsOnRequest()
    {
        StartMenuSession s = StartMenuSession.FirstStart();
        s.player.Wait(1f);
        Assert.Equal("Welcome, runner! Swipe to dodge, tap to punch.", s.Text("Canvas/Education/Dialogue"));
        s.player.Run("click Canvas/Education/Dialogue");
        s.player.Wait(0.2f);
        Assert.Equal("Your level missions are listed here.", s.Text("Canvas/Education/Simple"));
        // The Simple step sets an input focus area; the Missions window clears it.
        Assert.True(PelreVio.InputController.instance.focusArea.width > 0f);
        s.Send("window_yes", "begin_education=Missions").player.Wait(0.2f);
        Assert.Null(s.Text("Canvas/Education/Simple"));
        Assert.Equal("Missions", s.Text("Canvas/Window/textTitle"));
        // the window's step has no focus area: the old outline and input focus go
        Assert.Equal(0f, PelreVio.InputController.instance.focusArea.width);
        Assert.False(Vectrosity.VectorLine.canvas.enabled);
        Assert.Equal("Missions pay out astrals and star crystals.", s.Text("Canvas/Window/IconMessage"));
        s.player.Run("click Canvas/Window/OneButton/Yes");
        s.player.Wait(0.2f);
        Assert.Equal("Achievements are listed here.", s.Text("Canvas/Education/Simple"));
    }

    [Fact]
    public void RatingSharingAndTheWebPageGoThroughThePhone()
    {
        // Console output is swapped in and restored in finally, so a failing assert still gives
        // the console back.
        StringWriter phone = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(phone);
        try
        {
            StartMenuSession s = StartMenuSession.WithSave();
            s.Send("comment=ask");
            // Answers the rating alert with its first button; CanComment then reads 0, not the
            // default 1.
            s.player.Run("alert 0");
            s.Send("share=record", "openweb=http://www.game-studio.example/news?id=7&lang=en");
            s.player.Wait(0.5f);
            Assert.Equal(0, PlayerPrefs.GetInt("CanComment", 1));
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("[Alert] Rate this game", phone.ToString());
        Assert.Contains("[Store] product page", phone.ToString());
        Assert.Contains("[Share] This is my record in ASTRAL", phone.ToString());
        Assert.Contains("[OpenURL] http://www.game-studio.example/news?id=7&lang=en", phone.ToString());
    }

    [Fact]
    public void GoingBackAsksAndQuitsAndAQuitKeepsTheSession()
    {
        StartMenuSession s = StartMenuSession.WithSave("Gold:70");
        s.Send("go_back");
        Assert.Equal("Quit Game?", s.Text("Canvas/Window/Message"));
        s.player.Run("click Canvas/Window/TwoButtons/Yes");
        Assert.True(s.player.HasQuit);
        // Buying goods 0 takes 50 of the 70 gold, leaving the 20 shown as 0000020 after quit and
        // restart.
        s = s.Restart().Send("buy_goods=0");
        s.player.Run("quit");
        s = s.Restart();
        Assert.Equal("0000020", s.Text("Canvas/Top/Gold"));
        Assert.Equal("1", s.Text("Canvas/Shop/GoodsList/Content/101/textCount"));
    }

    [Fact]
    public void TesterCheatAndResetRewriteTheSaveAndQuit()
    {
        StartMenuSession s = StartMenuSession.WithSave("Gold:70");
        // The cheat rewrites the save and quits, so a restart is needed to see it.
        s.Send("tester=cheat");
        Assert.True(s.player.HasQuit);
        s = s.Restart();
        Assert.Equal("0799999", s.Text("Canvas/Top/Gold"));
        Assert.Contains("Supergold:7999", s.Save());
        s.player.Run("click Canvas/Main/Chapters");
        s.player.Run("wait 1");
        Assert.Equal("Castle Star", s.Text("Canvas/Chapters/ChapterInfo/textName"));
        // Dragging the list 300 to the right moves to the next chapter.
        s.player.Run("drag Canvas/Chapters/ChapterList 300 0");
        Assert.Equal("Sun Star", s.Text("Canvas/Chapters/ChapterInfo/textName"));
        // Reset clears the gold, goods and daily tasks just gained, leaves the first-level chapter
        // line, and quits.
        s.Send("get_reward_dailytask=0", "buy_goods=0", "tester=reset");
        Assert.True(s.player.HasQuit);
        Assert.Contains("Gold:0", s.Save());
        Assert.DoesNotContain(s.Save(), l => l.StartsWith("Goods:") || l.StartsWith("DailyTask:"));
        Assert.Contains("Chapter:1_1_1_0_0_0_0_0_0", s.Save());
    }
}

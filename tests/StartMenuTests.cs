/*
 * Boots sessions on a first start or on a prepared save. The tests check the money and energy
 * counters, task reward claims, energy purchase and recovery, and the game mode switch. The energy
 * tests build the PlayTime line with StartMenuSession.PlayTime from a save time, an energy count
 * and a carried fraction, and read that line back from the save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PelreVio;
using Xunit;

// The start menu's money, energy, tasks and game modes.
public class StartMenuTests
{
    [Fact]
    public void FirstStartWritesTheDefaultSaveAndShowsItsMoneyAndEnergy()
    {
        StartMenuSession s = StartMenuSession.FirstStart();
        Assert.Equal("0000000", s.Text("Canvas/Top/Gold"));
        Assert.Equal("0000000", s.Text("Canvas/Top/Crystals"));
        // A first start shows 360 energy against the 120 after the slash.
        Assert.Equal("360/120", s.Text("Canvas/Top/Energy"));
        Assert.Subset(new HashSet<string>(s.Save()),
            new HashSet<string> { "Gold:0", "Supergold:0", "Chapter:1_1_1_0_0_0_0_0_0", "Hero:1_1_0_0", "SelectedHero:1" });
    }

    [Fact]
    public void OnADecimalCommaLocaleTheTablesReadAsWritten()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // CurrentCulture is set for this thread and restored in finally, so later tests parse as
        // before.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            StartMenuSession s = StartMenuSession.FirstStart();
            // the first tutorial waits 0.5 s, and the VIP pass is 0.2 off
            s.player.Wait(1f);
            Assert.Equal("Welcome, runner! Swipe to dodge, tap to punch.", s.Text("Canvas/Education/Dialogue"));
            // The 0.2 discount has to read as 20 % under the comma locale.
            Assert.Equal("20 % Off", s.Text("Canvas/Bank/BankList/Content/302/textSales"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void RewardsOfFinishedDailyLevelAchievementAndEventTasksAreClaimed()
    {
        StartMenuSession s = StartMenuSession.WithSave("LevelTask:13_1", "Achievement:1_10", "Achievement:2_500");
        // Together the rewards bring gold from 0 to 600; each claimed task is saved with @ in
        // place of its progress.
        s.Send("get_reward_dailytask=0", "get_reward_leveltask=0", "get_reward_achievement=0", "get_reward_eventtask=1");
        Assert.Equal("COMPLETED", s.Text("Canvas/Tasks/DailyTaskList/Content/1/Button"));
        Assert.Equal("0000600", s.Text("Canvas/Top/Gold"));
        Assert.Equal("ACCEPT", s.Text("Canvas/Achievements/AchievementList/Content/2/Button"));
        // Achievement 2 is claimed through its button, which shows ACCEPT before the click and
        // COMPLETED after it.
        s.player.Run("click Canvas/Achievements/AchievementList/Content/2/Button");
        Assert.Equal("COMPLETED", s.Text("Canvas/Achievements/AchievementList/Content/2/Button"));
        // The claims raise energy from the default save's 100 to 130.
        Assert.Equal("130/120", s.Text("Canvas/Top/Energy"));
        Assert.Subset(new HashSet<string>(s.Save()), new HashSet<string> {
            "Gold:600", "Supergold:20", "DailyTask:1_@", "LevelTask:13_@", "Achievement:1_@", "Achievement:2_@", "EventTask:2_@", "Armor:201_1_1_1" });
    }

    [Fact]
    public void EnergyIsBoughtWithCrystalsUntilTheyRunShort()
    {
        StartMenuSession s = StartMenuSession.WithSave("Supergold:70", StartMenuSession.PlayTime(DateTime.Now, 10, 0f));
        // Sixty crystals buy 60 energy here: crystals go from 70 to 10 and energy from 10 to 70.
        s.Send("buyplaytime=");
        Assert.Equal("70/120", s.Text("Canvas/Top/Energy"));
        Assert.Contains("Supergold:10", s.Save());
        // With 10 crystals left, the second buy is refused and the saved energy stays at 70.
        s.Send("buyplaytime=");
        Assert.Equal("Star Crystals are insufficient.", s.Text("Canvas/Window/Message"));
        Assert.Contains("_70_", s.SaveLine("PlayTime:"));
    }

    [Fact]
    public void EnergyComesBackWhileAwayAndWhileTheMenuIsOpen()
    {
        // Ten minutes away raise energy from 10 to 20; with 0.9 of a point already carried, a 7 s
        // wait completes one more point.
        StartMenuSession s = StartMenuSession.WithSave(StartMenuSession.PlayTime(DateTime.Now.AddMinutes(-10), 10, 0.9f));
        Assert.Equal("20/120", s.Text("Canvas/Top/Energy"));
        s.player.Wait(7f);
        Assert.Equal("21/120", s.Text("Canvas/Top/Energy"));
        Assert.Contains("_21_", s.SaveLine("PlayTime:"));
    }

    [Fact]
    public void EpicModeIsRefusedUntilTheLastLevelMissionIsDone()
    {
        StartMenuSession s = StartMenuSession.FirstStart();
        s.Send("switchmode=endless");
        Assert.Equal(GameMode.Endless, PELVITIXContainer.instance.curGameMode);
        // Epic is refused with the default save, which leaves the mode on Story from the switch
        // just before.
        s.Send("switchmode=story", "switchmode=epic");
        Assert.Equal("Must complete all the normal missions before trying hero mode.", s.Text("Canvas/Window/Message"));
        Assert.Equal(GameMode.Story, PELVITIXContainer.instance.curGameMode);
        // LevelTask:14_1 in the save lets the switch to Epic go through.
        s = StartMenuSession.WithSave("LevelTask:14_1");
        s.Send("switchmode=epic");
        Assert.Equal(GameMode.Epic, PELVITIXContainer.instance.curGameMode);
    }
}

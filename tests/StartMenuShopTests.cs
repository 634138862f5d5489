/*
 * Each test boots on a save given through WithSave, whose lines override the defaults. It then
 * sends the commands that the shop and hero page buttons send, and checks the shown texts and the
 * lines of the save written out by Save. Prices are checked only through the totals left
 * afterwards.
 */
using UnityEngine;
using Xunit;

// The start menu's shop and hero page, driven by the commands their buttons send.
public class StartMenuShopTests
{
    [Fact]
    public void ArmorIsBoughtUpgradedWithItsSpellAndRefusedWhenAstralsRunShort()
    {
        StartMenuSession s = StartMenuSession.WithSave("Gold:400", "Supergold:10");
        s.Send("buy_armor=0", "upgrade_armor=0", "upgrade_armor_spell=0");
        // Buying the armor and making both upgrades takes 400 gold down to 50, shown padded to
        // seven digits, and takes crystals from 10 to 5.
        Assert.Equal("0000050", s.Text("Canvas/Top/Gold"));
        // A second armor upgrade is refused, so the spell level stays at 2 of 5 and the save stays
        // at 201_1_2_2.
        s.Send("upgrade_armor=0");
        Assert.Equal("Astrals are insufficient.", s.Text("Canvas/Window/Message"));
        Assert.Equal("LEVEL 2/5", s.Text("Canvas/Armor/ArmorList/Content/201/textSpellLevel"));
        Assert.Contains("Armor:201_1_2_2", s.Save());
        Assert.Contains("Gold:50", s.Save());
        Assert.Contains("Supergold:5", s.Save());
    }

    [Fact]
    public void GoodsAreBoughtUpToTheCarryLimit()
    {
        StartMenuSession s = StartMenuSession.WithSave("Gold:200");
        // Two buys take 200 gold down to 100, 50 each; the third buy is refused by the carry limit
        // of 2, not by lack of money.
        s.Send("buy_goods=0", "buy_goods=0", "buy_goods=0");
        Assert.Equal("You can’t carry any more this kind of items.", s.Text("Canvas/Window/Message"));
        Assert.Equal("2", s.Text("Canvas/Shop/GoodsList/Content/101/textCount"));
        Assert.Contains("Goods:101_2", s.Save());
        Assert.Contains("Gold:100", s.Save());
    }

    [Fact]
    public void HeroPutsOnAnOwnedArmorFromTheArmorWindow()
    {
        StartMenuSession s = StartMenuSession.WithSave("Armor:201_1_1_1");
        s.player.Run("click Canvas/Hero/HeroInfo/Armor");
        s.player.Run("click Canvas/Hero/ArmorWindow/ArmorIconList/Content/ArmorLeaf");
        // Once the armor is worn, the hero line's last field holds the armor id 201.
        Assert.Contains("Hero:1_1_0_201", s.Save());
    }

    [Fact]
    public void DraggedToLockedHeroIsRefusedUntilUnlockedAndPaidThenBoughtAndSelected()
    {
        StartMenuSession s = StartMenuSession.WithSave("Supergold:60");
        // Hero 1 is shown first and shows no Buy text; the list has to be dragged left to reach
        // hero 2.
        Assert.Null(s.Text("Canvas/Hero/HeroInfo/Locked/Buy"));
        s.player.Run("drag Canvas/Hero/HeroList -100 0");
        Assert.Equal("LOCKED", s.Text("Canvas/Hero/HeroInfo/Locked/Buy"));
        s.player.Run("click Canvas/Hero/HeroInfo/Locked/Buy");
        Assert.EndsWith("Monster Hunter", s.Text("Canvas/Window/IconMessage"));
        // A new session with achievement 1 at 10 shows BUY instead of LOCKED, yet 30 crystals
        // still fall short.
        s = StartMenuSession.WithSave("Supergold:30", "Achievement:1_10");
        s.player.Run("drag Canvas/Hero/HeroList -100 0");
        s.player.Run("click Canvas/Hero/HeroInfo/Locked/Buy");
        Assert.Equal("Star Crystals are insufficient.", s.Text("Canvas/Window/Message"));
        Assert.Equal("BUY", s.Text("Canvas/Hero/HeroInfo/Locked/Buy"));
        // Claiming achievement 1 pays enough crystals for the hero purchase to leave exactly 0.
        s.Send("get_reward_achievement=0");
        s.player.Run("click Canvas/Hero/HeroInfo/Locked/Buy");
        Assert.Null(s.Text("Canvas/Hero/HeroInfo/Locked/Buy"));
        Assert.NotNull(GameObject.Find("Canvas/Hero/Doll1"));
        Assert.Contains("Hero:2_1_0_0", s.Save());
        Assert.Contains("SelectedHero:2", s.Save());
        Assert.Contains("Supergold:0", s.Save());
        // Selecting index 0 switches back to hero 1.
        s.Send("select_hero=0");
        Assert.Contains("SelectedHero:1", s.Save());
    }
}

// Stands in for the Unity scene "StartMenu": the landing page with its pages, lists, windows, settings and tutorial.
using System.Collections.Generic;
using System.Linq;
using BelteRia;
using BelteRia.Effect;
using Incoming.UIExtension;
using PelreVio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UnityPlayer.Build;

namespace UnityPlayer
{
    internal static class StartMenuScene
    {
        // Navigation edges "from>to": the button on page "from" that opens page "to".
        private static readonly string[] links = { "Hero>Main", "Armor>Main", "Levels>Chapters", "Chapters>Main", "Main>Shop", "Main>Tasks",
            "Main>Setting", "Main>Hero", "Main>Chapters", "Shop>Armor", "Shop>Bank", "Tasks>LevelTasks", "Setting>Achievements" };
        private static readonly string[] settingKeys = { "Music", "Shadow", "Resolution", "Screen Effect", "Frame Rate", "Swipe Angle" };

        [Scene("StartMenu")]
        private static void Setup()
        {
            Set(new GameObject("GameSetting").AddComponent<GameSetting>(), "settingKeys", settingKeys, "defaultValues", new int[] { 100, 1, 1, 1, 60, 45 });
            new GameObject("InputController").AddComponent<InputController>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Canvas canvas = Add<Canvas>("Canvas", null);
            canvas.tag = "MainCanvas";
            Transform root = canvas.transform;
            UIController_LandingPage ui = canvas.gameObject.AddComponent<UIController_LandingPage>();
            ui.rayCaster = canvas.gameObject.AddComponent<BaseRaycaster>();
            Set(Add<EducationInfo>("EducationInfo", null), "rayCaster", ui.rayCaster);

            Dictionary<string, UINavigatePage> pages = new Dictionary<string, UINavigatePage>();
            foreach (string name in links.SelectMany(l => l.Split('>')).Distinct())
                (pages[name] = Add<UINavigatePage>(name, root)).pageName = name;
            foreach (UINavigatePage page in pages.Values)
                page.neighborPages = links.Where(l => l.StartsWith(page.pageName + ">")).Select(l => l.Split('>')[1])
                    .Select(to => new UINavigateMethod { clickButton = Add<Button>(to, page.transform), page = pages[to] }).ToArray();
            canvas.gameObject.AddComponent<UINavigateBook>().allPages = pages.Values.ToArray();

            Transform top = Node("Top", root).transform;
            Set(ui, "textGoldCount", Number("Gold", top), "textSuperGoldCount", Number("Crystals", top), "textPlayTime", Add<Text>("Energy", top),
                "imagePlayTimeProgress", Add<Image>("EnergyBar", top));
            Sender("Back", pages["Main"].transform, "go_back").gameObject.AddComponent<UiBackspaceKey>();
            Tasks(ui, pages);
            Shop(ui, pages);
            Chapters(ui, pages);
            Heroes(ui, pages["Hero"].transform);
            Settings(ui, pages["Setting"].transform);
            Windows(ui, canvas);
            Set(Tag("NewTags", Tag("Shop", Tag("Armor")), Tag("Hero"), Tag("Task", Tag("DailyTasks"), Tag("LevelTasks"), Tag("EventTasks")),
                Tag("Setting", Tag("Achievements"))), "isRoot", true).transform.SetParent(root, false);
        }

        // Daily, event and level tasks and achievements; the last two are found by name (UIComponentSearcher).
        private static void Tasks(UIController _ui, Dictionary<string, UINavigatePage> _pages)
        {

            AdvancedScrollLayout daily = Add<AdvancedScrollLayout>("DailyTaskList", _pages["Tasks"].transform);
            UIComponent_DailyTask dailyRow = Row<UIComponent_DailyTask>(daily);
            TaskRow(dailyRow, dailyRow.OnClick);
            AdvancedScrollLayout events = Add<AdvancedScrollLayout>("EventTaskList", _pages["Tasks"].transform);
            UIComponent_EventTask eventRow = Row<UIComponent_EventTask>(events);
            TaskRow(eventRow, eventRow.OnClick);
            AdvancedScrollLayout levelTasks = Add<AdvancedScrollLayout>("LevelTaskList", _pages["LevelTasks"].transform);
            UIComponent_LevelTask levelTaskRow = Row<UIComponent_LevelTask>(levelTasks);
            TaskRow(levelTaskRow, levelTaskRow.OnClick);
            AdvancedScrollLayout achievements = Add<AdvancedScrollLayout>("AchievementList", _pages["Achievements"].transform);
            UIComponent_Achievement achievementRow = Row<UIComponent_Achievement>(achievements);
            TaskRow(achievementRow, achievementRow.OnClick);
            Set(_ui.gameObject.AddComponent<UIComponentSearcher>(), "toAdd", new UIComponent[] { Searchable(levelTasks, "LEVELTASKLIST"), Searchable(achievements, "ACHIEVEMENTLIST") });
            Set(_ui, "layoutDailyTask", daily, "layoutEventTask", events, "layoutLevelTask", levelTasks, "layoutAchievement", achievements);
        }

        // Armors, goods and the bank.
        private static void Shop(UIController _ui, Dictionary<string, UINavigatePage> _pages)
        {
            AdvancedScrollLayout armors = Add<AdvancedScrollLayout>("ArmorList", _pages["Armor"].transform);
            UIComponent_Armor armorRow = Row<UIComponent_Armor>(armors);
            Button buy = Button("Buy", armorRow.transform, armorRow.OnBuyClick), spellBuy = Button("SpellBuy", armorRow.transform, armorRow.OnSpellBuyClick);
            Set(armorRow, "buttonBuy", buy, "textButtonBuy", buy.gameObject.AddComponent<Text>(), "textPrice", Number("Price", armorRow.transform),
                "buttonSpellBuy", spellBuy, "textButtonSpellBuy", spellBuy.gameObject.AddComponent<Text>(), "imageStars", Enumerable.Range(1, 5).Select(i => Add<Image>("Star" + i, armorRow.transform)).ToArray());
            AdvancedScrollLayout goods = Add<AdvancedScrollLayout>("GoodsList", _pages["Shop"].transform);
            UIComponent_Goods goodsRow = Row<UIComponent_Goods>(goods);
            goodsRow.gameObject.AddComponent<Button>().onClick.AddListener(goodsRow.OnClick);
            Set(goodsRow, "textPrice", Number("Price", goodsRow.transform));
            AdvancedScrollLayout bank = Add<AdvancedScrollLayout>("BankList", _pages["Bank"].transform);
            UIComponent_Bank bankRow = Row<UIComponent_Bank>(bank);
            Set(bankRow, "objButton", Button("Buy", bankRow.transform, bankRow.OnClick));
            Set(_ui, "layoutArmorList", armors, "layoutGoodsList", goods, "layoutBankList", bank);
        }

        // Chapters and the level panel of the chapter picked, story or epic.
        private static void Chapters(UIController _ui, Dictionary<string, UINavigatePage> _pages)
        {
            AdvancedScrollLayoutWithFading chapters = Add<AdvancedScrollLayoutWithFading>("ChapterList", _pages["Chapters"].transform);
            UIComponent_Chapter chapterRow = Row<UIComponent_Chapter>(chapters);
            chapterRow.gameObject.AddComponent<Button>().onClick.AddListener(chapterRow.OnClick);
            chapters.fadingPanels = Add<UIFadingPanel_Chapter>("ChapterInfo", _pages["Chapters"].transform);
            Scroll(chapters);
            Sender("Endless", _pages["Chapters"].transform, "switchmode=endless");
            UIComponent_LevelPanel levelPanel = _pages["Levels"].gameObject.AddComponent<UIComponent_LevelPanel>();
            _pages["Levels"].gameObject.SetActive(false);
            Toggle mode = Add<Toggle>("Mode", levelPanel.transform);
            mode.onValueChanged.AddListener(levelPanel.OnModeToggleChanged);
            UIComponent_Level[] levels = Enumerable.Range(1, 9).Select(i => Add<UIComponent_Level>("Level" + i, levelPanel.transform)).ToArray();
            foreach (UIComponent_Level level in levels)
                level.gameObject.AddComponent<Button>().onClick.AddListener(level.OnClick);
            Set(levelPanel, "cacheObject", levelPanel.gameObject, "modeToggle", mode, "levels", levels);
            Set(_ui, "layoutChapterList", chapters, "panelLevel", levelPanel);
        }

        // Heroes (a drag centres one), the centred hero's panel (price and Buy for a locked one), the armor window and the dolls of bought heroes.
        private static void Heroes(UIController _ui, Transform _page)
        {
            AdvancedScrollLayoutWithFading heroes = Add<AdvancedScrollLayoutWithFading>("HeroList", _page);
            UIComponent_Hero heroRow = Row<UIComponent_Hero>(heroes);
            Toggle heroToggle = heroRow.gameObject.AddComponent<Toggle>();
            heroToggle.group = heroes.gameObject.AddComponent<ToggleGroup>();
            heroToggle.onValueChanged.AddListener(heroRow.OnClickSelection);
            Scroll(heroes);
            UIFadingPanel_Hero heroInfo = Add<UIFadingPanel_Hero>("HeroInfo", _page);
            GameObject locked = Node("Locked", heroInfo.transform);
            Set(heroInfo, "objectLockedInfo", locked, "textPrice", Number("Price", locked.transform),
                "textBuyButton", Button("Buy", locked.transform, () => heroes.CommandObjectToDo("buy")).gameObject.AddComponent<Text>());
            Button("Armor", heroInfo.transform, () => heroes.CommandObjectToDo("show_armorwindow"));
            Button("Spell", heroInfo.transform, () => heroes.CommandObjectToDo("show_spell"));
            heroes.fadingPanels = heroInfo;
            heroes.onCenteredObjChanged = new UnityEventInt();
            SelectWhenCenter select = heroes.gameObject.AddComponent<SelectWhenCenter>();
            select.heroIconsLayout = heroes;
            heroes.onCenteredObjChanged.AddListener(select.OnCenterChanged);
            UIComponent_ArmorWindow armorWindow = Add<UIComponent_ArmorWindow>("ArmorWindow", _page, false);
            AdvancedScrollLayout armorIcons = Add<AdvancedScrollLayout>("ArmorIconList", armorWindow.transform);
            armorIcons.defaultCopy = 4;
            UIComponent_ArmorWindowNode armorIcon = Row<UIComponent_ArmorWindowNode>(armorIcons);
            Toggle armorToggle = armorIcon.gameObject.AddComponent<Toggle>();
            armorToggle.group = armorIcons.gameObject.AddComponent<ToggleGroup>();
            armorToggle.group.allowSwitchOff = true;
            armorToggle.onValueChanged.AddListener(armorIcon.OnActive);
            Set(armorIcon, "toggle", armorToggle, "cachedObject", armorIcon.gameObject);
            Set(armorWindow, "cacheObject", armorWindow.gameObject, "toggleGroup", armorToggle.group, "layoutArmorIconList", armorIcons);
            Set(_ui, "layoutHeroList", heroes, "panelArmorWindow", armorWindow, "dolls", new GameObject[] { Node("Doll0", _page, false), Node("Doll1", _page, false) });
        }

        // The GameSetting sliders, the record and the buttons that send the commands without a sender in the code.
        private static void Settings(UIController _ui, Transform _page)
        {
            for (int i = 0; i < settingKeys.Length; i++)
            {
                GameSettingSlider s = Add<GameSettingSlider>(settingKeys[i], _page);
                s.referencedKey = settingKeys[i];
                s.slider = Add<Slider>("Slider", s.transform);
                s.slider.maxValue = new int[] { 100, 1, 3, 1, 60, 90 }[i];
                s.slider.wholeNumbers = true;
                s.value = Add<Text>("Value", s.transform);
            }
            Sender("Tutorial", _page, "begin_education=Missions");
            Sender("Rate", _page, "comment=ask");
            Sender("Share", _page, "share=record");
            Sender("Website", _page, "openweb=http://www.game-studio.example");
            Sender("Restore", _page, "restore");
            Sender("Reset", _page, "tester=reset");
            Sender("Cheat", _page, "tester=cheat");
            Set(_ui, "panelRecord", Add<UIComponent_Record>("Record", _page));
        }

        // The message window, the tutorial (a tap on its dialogue answers yes), the overlays and the energy window.
        private static void Windows(UIController _ui, Canvas _canvas)
        {
            Transform root = _canvas.transform;
            UIComponent_Window window = Window(root);

            UIComponent_Education education = Add<UIComponent_Education>("Education", root, false);
            Text must = Add<Text>("Must", education.transform, false), simple = Add<Text>("Simple", education.transform, false);
            Text dialogue = Add<Text>("Dialogue", education.transform, false);
            dialogue.gameObject.AddComponent<Button>().onClick.AddListener(window.OnClickYes);
            Set(education, "rootCanvas", _canvas, "objTextMust", must.gameObject, "textDiscMust", must, "objTextSimple", simple.gameObject, "textDiscSimple", simple,
                "objTextDialogue", dialogue.gameObject, "textDiscDialogue", dialogue);
            UIComponent_FocusBackGround focus = Add<UIComponent_FocusBackGround>("FocusBG", root, false);
            Set(focus, "cachedObject", focus.gameObject, "root", _canvas, "rootTrans", root);
            UIComponent_LoadingBG loading = Add<UIComponent_LoadingBG>("LoadingBG", root, false);
            UIEffect_Alpha fade = loading.gameObject.AddComponent<UIEffect_Alpha>();
            fade.connectedObj = loading.gameObject;
            fade.group = loading.gameObject.AddComponent<CanvasGroup>();
            Set(loading, "refresh", fade);
            UIComponent_ChargeWindow charge = Add<UIComponent_ChargeWindow>("ChargeWindow", root, false);
            Button("Yes", charge.transform, charge.OnClickYes);
            Button("No", charge.transform, charge.OnClickNo);

            Set(_ui, "panelWindow", window, "education", education, "focusBG", focus, "loadingBG", loading, "chargeWindow", charge,
                "adsBar", Add<UIComponent_AdsBar>("AdsBar", root), "syncingView", Add<UIComponent>("SyncingView", root, false),
                "promotionWindow", Add<UIComponent_PromotionWindow>("PromotionWindow", root), "dangerView", Add<UIComponent_DangerView>("DangerView", root));
        }

        // The list's Content and its inactive row template carrying the component the list takes from it.
        private static T Row<T>(AdvancedScrollLayout _list) where T : Component
        {
            _list.content = Node("Content", _list.transform);
            _list.template = Node("Template", _list.transform, false);
            return _list.template.AddComponent<T>();
        }

        // A horizontal ScrollRect on the list's Content: a drag moves the content and the list centres what ends in the middle.
        private static void Scroll(AdvancedScrollLayout _list)
        {
            ScrollRect scroll = _list.gameObject.AddComponent<ScrollRect>();
            scroll.content = _list.content.GetComponent<RectTransform>();
            scroll.vertical = false;
        }

        // A task row: its claim button (with its label) and its progress text, each shown in turn.
        private static void TaskRow(UIComponent _row, UnityAction _onClick)
        {
            Button b = Button("Button", _row.transform, _onClick);
            Text progress = Add<Text>("Progress", _row.transform);
            Set(_row, "objButton", b.gameObject, "textButton", b.gameObject.AddComponent<Text>(), "objProgress", progress.gameObject, "textProgress", progress,
                "textReward", Number("Reward", _row.transform));
        }

        // A zero-padded counter whose padding is greyed out.
        private static UITextNumber Number(string _name, Transform _parent)
        {
            UITextNumber n = Add<UITextNumber>(_name, _parent);
            n.diabledColorHelx = "<color=#ffffff40>$</color>";
            return n;
        }

        // A UIComponentSearcher entry: the list found by that name.
        private static UIComponent Searchable(AdvancedScrollLayout _list, string _name)
        {
            UIComponent c = _list.gameObject.AddComponent<UIComponent_Simple>();
            c.specificName = _name;
            return c;
        }

        private static UINewTag Tag(string _name, params UINewTag[] _children)
        {
            UINewTag tag = Add<UINewTag>(_name, null);
            foreach (UINewTag c in _children)
                c.transform.SetParent(tag.transform, false);
            return Set(tag, "tagName", _name, "childNewTag", _children);
        }
    }
}

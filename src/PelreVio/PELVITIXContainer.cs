/*
 * Keeps one persistent object that runs the game flow across scenes. It loads the colon-separated
 * config tables, reads and writes the encrypted save file, tracks gold, crystal and energy, and
 * routes UI command strings to per-scene handlers. Init must run first to create the object; Start
 * then creates or upgrades the save and calls OnLevelWasLoaded for the first scene. Each scene
 * change goes through OnLevelAboutToLoad, which unloads the old scene's state and flushes buffered
 * saves, and then OnLevelWasLoaded, which picks the handler that ReceiveThisCommand forwards to
 * and runs that scene's setup. Save calls are buffered in toWrite and merged into the file by
 * WriteSaveFile. During a run it also drives the plot node sequence and the resurrection
 * coroutines.
 */
using BelteRia;
using DarkTonic.MasterAudio;
using Incoming.Net;
using Incoming.Script;
using Incoming.SDK;
using Incoming.Tools;
using Incoming.UIExtension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;

namespace PelreVio
{
    public sealed class PELVITIXContainer: MonoBehaviour
    {
  

        /// <summary>
        /// Column separator of the config and save lines; the Handle*Config methods and
        /// HandleSaveFiles split on this same ':' character.
        /// </summary>
        public const char tableSpliter = ':';
        /// <summary>
        /// Energy cap. Stored energy regenerates one point per elapsed minute up to this value (see
        /// the PlayTime case of HandleSaveFiles), and OnApplicationFocus uses the gap to it as the
        /// number of minutes until energy is full.
        /// </summary>
        public const int maxPlayTime = 120;
        /// <summary>
        /// Energy charged for starting or continuing a run. All three mode costs are 6, so the mode
        /// only decides whether any cost applies, not how much.
        /// </summary>
        public const int playCost_Epic = 6;
        public const int playCost_Normal = 6;
        public const int playCost_Endless = 6;
        /// <summary>
        /// Energy granted by one paid recharge, which costs quickchargeCount * energyChargePrice
        /// crystals. The PlayTime case of HandleSaveFiles also divides elapsed seconds by this
        /// value to get whole minutes.
        /// </summary>
        public const int quickchargeCount = 60;

        /// <summary>
        /// Number of distinct pending save tags at which Save writes the file on its own; it is
        /// also the starting capacity of toWrite and the argument given to spell 0's Regist in
        /// Init_MainGame.
        /// </summary>
        const int toWriteCount = 10;


        /// <summary>
        /// Single instance created by Init. The static CastSpell overloads and
        /// TriggerEvent_OnGameEnd dereference it without a null check, so they need Init to have
        /// run.
        /// </summary>
        public static PELVITIXContainer instance;
        /// <summary>
        /// Folder under persistentDataPath that holds the writable .pelvitix files. It is set only
        /// in Init, so it is null before Init runs.
        /// </summary>
        private static string path;
        public static string PELVITIXFolderPath
        {
            get
            {
                return path;
            }
        }

        /// <summary>
        /// True when Start found no save file. OnLevelAboutToLoad clears it when the player first
        /// leaves the start menu, and while it is true the daily-reset windows are not shown.
        /// </summary>
        public static bool isFirstTimeInitGame { get; private set; }
        /// <summary>
        /// Set by OnLevelWasLoaded and true only in scene '1'. Focus handling and the daily-task
        /// redraw skip their work while it is true.
        /// </summary>
        public static bool isAtMainGame { get; private set; }
        /// <summary>
        /// True when a 'Grounds/Files' folder exists under the data folder; it is checked once, in
        /// Start.
        /// </summary>
        public static bool useMakerFile { get; private set; }
        /// <summary>
        /// UTC time of the last PlayTime save entry, parsed in HandleSaveFiles and compared with
        /// today's 05:00 reset point.
        /// </summary>
        public static DateTime lastSaveDate { get; private set; }



        /// <summary>
        /// Static hooks for listeners. OnGameEnd fires from TriggerEvent_OnGameEnd; OnAstralChanged
        /// and OnCrystalChanged get the signed amount from ChangeMoney; OnCharge gets 1 per product
        /// bought or restored in HandleBuy; OnNewStarCollected gets the number of stars gained and
        /// OnRanDistance the whole distance run, both from Handle_GameEnd.
        /// </summary>
        public static event Action OnGameEnd;
        public static event Action<int> OnAstralChanged;
        public static event Action<int> OnCrystalChanged;
        public static event Action<int> OnCharge;
        public static event Action<int> OnNewStarCollected;
        public static event Action<int> OnRanDistance;


        /// <summary>
        /// Selection that survives scene loads: the hero id, the star id used as the chapter key,
        /// and the level id read by Init_MainGame; curGameMode is set by the 'switchmode' command.
        /// </summary>
        public int curSelectedHeroID;
        public int curStarID;
        public int curLevelID;
        /// <summary>
        /// Backing value for the read-only music property; it starts at 1.
        /// </summary>
        private float settingMusic = 1;
        public GameMode curGameMode;
        /// <summary>
        /// Recomputed on each start menu entry by Init_StartMenu; the 'switchmode=epic' command is
        /// refused while it is false.
        /// </summary>
        public bool canPlayEpicMode = false;

        public int rareObjectAppearPercentage;
        /// <summary>
        /// Set by Handle_GameRestart and Handle_NextLevel just before scene '1' reloads, and
        /// cleared at the end of OnLevelWasLoaded. While it is set, Unload_MainGame keeps the
        /// 'armoricon' temp sprite for the reloaded run.
        /// </summary>
        [NonSerialized]
        public bool isToReload = false;

        /// <summary>
        /// Command router for the current scene, chosen in OnLevelWasLoaded. It is null in scenes
        /// without one, and then ReceiveThisCommand drops every command.
        /// </summary>
        private Action<string> ReceiveCommandHandler;

        /// <summary>
        /// Remembered logins, each an account and its password hash, loaded from
        /// AccountCache.pelvitix in Init_Login and written back by FlushAccountCache.
        /// curSelectedAccountCacheIndex is a position in this list.
        /// </summary>
        private List<AccountCache> accountCaches = new List<AccountCache>();
        private int curSelectedAccountCacheIndex;
        /// <summary>
        /// Filled from AttributeConfig rows with id 0 by HandleStaticSystemAttributes: the spells
        /// cast at the start and the end of a revive, the price formula evaluated with
        /// curResurrectCount, and the crystal price of one energy point.
        /// </summary>
        private int resurrectionSpellID, resurrectionEndSpellID;
        private PELVITIXFormula resurrectPriceFormula;
        private int energyChargePrice;

        /// <summary>
        /// Revives used in the current run. Init_MainGame resets it and Resurrect increments it, so
        /// curResurrectPrice can grow with each revive.
        /// </summary>
        [NonSerialized]
        public int curResurrectCount = 0;

        private GameObject playerObject;
        /// <summary>
        /// Plot nodes of the current level in file order, built by LoadPlot and cleared by
        /// StopPlot; the plot index fields below are positions in this array.
        /// </summary>
        private PlotNode[] curUsingPlotNodes;
        [NonSerialized]
        public int plotTargetIndexShouldJump = -1;
        [NonSerialized]
        public int plotTargetIndexJumpTo = -1;
        /// <summary>
        /// When the node at this index runs, OnPlotEnd counts one more block passed and saves it to
        /// the chapter; -1 means no save is pending.
        /// </summary>
        [NonSerialized]
        public int plotNextBlockSaveIndex = -1;
        /// <summary>
        /// Number of plot blocks already passed on this level, loaded from the chapter in LoadPlot;
        /// ShouldSkipThisPlotBlock skips blocks with a lower id.
        /// </summary>
        private int blockLastTime;
        /// <summary>
        /// Index of the next plot node OnPlotEnd will schedule.
        /// </summary>
        [NonSerialized]
        public int curPlotNodeIndex = 0;

        /// <summary>
        /// Trigger waits found by ScanAllRequiredTriggers, queued in node order; LoadPlot empties
        /// the queue.
        /// </summary>
        public Queue<RequiredGroundTrap> allRequiredTriggers = new Queue<RequiredGroundTrap>();

        /// <summary>
        /// Tip lines grouped by key, built by HandleTipsConfig and sampled at random by GetTips.
        /// </summary>
        private Dictionary<string, string[]> tips;

        /// <summary>
        /// Pending save entries keyed by tag, for example 'Gold:' or 'Hero:1'. A repeated tag keeps
        /// only its latest value until WriteSaveFile merges the entries into the file.
        /// </summary>
        private Dictionary<string, string> toWrite = new Dictionary<string, string>(toWriteCount);


        public static bool HasInstance()
        {
            if (instance == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the persistent container once; later calls do nothing. It sets the save folder
        /// path before anything reads it, hooks the instance's store handlers to the native SDK
        /// events, and starts the batch and share helpers. Unity calls Start on the new component
        /// afterwards, and Start does the save-file work.
        /// </summary>
        public static void Init()
        {
            if (instance == null)
            {
                path = Application.persistentDataPath + "/PELVITIX/";
                GameObject container = new GameObject("PELVITIXContainer");
                instance = container.AddComponent<PELVITIXContainer>();
                // The in-run mission list is created here once and only cleared afterwards, by
                // UnloadCurListeningTasks.
                instance.gameMission = new List<PELVITIXNode_TempTask>();
                // The container has to survive every scene load, because OnLevelAboutToLoad and
                // OnLevelWasLoaded do the routing between scenes.
                GameObject.DontDestroyOnLoad(container);

                Incoming.SDK.Native.Init();
                Incoming.SDK.Native.OnShopRefreshed += instance.HandleRefreshShop;
                Incoming.SDK.Native.OnBuy += instance.HandleBuy;

                BatchController.Init();

                Share.Init();
       
            }
        }

        #region 对象
        //任务
        public IndexDictionary<int, PELVITIXNode_DailyTask> dailyTasks { get; private set; }
        /// <summary>
        /// The four task tables are always created together in Init_StartMenu, which is why
        /// UnloadCurListeningTasks checks only dailyTasks for null. UI commands address entries by
        /// position through GetValueWithIndex, while save lines address them by id.
        /// </summary>
        public IndexDictionary<int, PELVITIXNode_EventTask> eventTasks { get; private set; }
        public IndexDictionary<int, PELVITIXNode_LevelTask> levelTasks { get; private set; }
        public IndexDictionary<int, PELVITIXNode_Achievement> achievements { get; private set; }
        //物品与商店
        public IndexDictionary<int, PELVITIXNode_Goods> goodsList { get; private set; }
        /// <summary>
        /// Item tables filled from ItemConfig: goods and goods packages, armors, and bank products
        /// that map to store product ids.
        /// </summary>
        public IndexDictionary<int, PELVITIXNode_Armor> armorList { get; private set; }
        public IndexDictionary<int, PELVITIXNode_Bank> bankList { get; private set; }
        //游戏进度
        public IndexDictionary<int, PELVITIXNode_Chapter> chapterList { get; private set; }
        /// <summary>
        /// Chapters are keyed by star id and heroes by hero id. Both get their saved progress
        /// applied by HandleSaveFiles after the config rows are loaded.
        /// </summary>
        public IndexDictionary<int, PELVITIXNode_Hero> heroList { get; private set; }
        //技能与buff
        public Dictionary<int, PELVITIXNode_Spell> spellList { get; private set; }
        /// <summary>
        /// Spells and buffs keyed by id. They are loaded once from SpellConfig and BuffConfig and
        /// kept for the whole session.
        /// </summary>
        public Dictionary<int, PELVITIXNode_Buff> buffList { get; private set; }
        //实物
        public Dictionary<string, PELVITIXNode_Ground> groundList { get; private set; }
        /// <summary>
        /// Per-run tables loaded by Init_MainGame and set back to null by Unload_MainGame, so every
        /// run reads them again.
        /// </summary>
        public Dictionary<int, PELVITIXNode_Enemy> enemyList { get; private set; }
        public List<PELVITIXNode_Collection> collectionList { get; private set; }
        public List<PELVITIXNode_FootSteps> footstepsList { get; private set; }

        //教程
        public Dictionary<string, PELVITIXNode_Education> educationList { get; private set; }

        //存留任务
        public List<PELVITIXNode_TempTask> gameMission { get; private set; }

        #endregion

        #region 数据
        /// <summary>
        /// Currencies. Only ChangeMoney and the save parser change them, and ChangeMoney also
        /// redraws the UI and buffers the new total for saving.
        /// </summary>
        public int gold { get; private set; }
        public int crystal { get; private set; }
        /// <summary>
        /// Current energy. A loaded value above maxPlayTime is kept as it is, not clamped, and the
        /// energy commands add or subtract directly.
        /// </summary>
        public int playTime { get; private set; }

        public float music
        {
            get
            {
                return settingMusic;
            }
        }
        /// <summary>
        /// Running speed of the chapter keyed by curStarID, which needs chapterList loaded and
        /// holding that id.
        /// </summary>
        public float playerSpeed
        {
            get
            {
                return chapterList.GetValueWithKey(curStarID).normalRunningSpeed;
            }
        }

        /// <summary>
        /// Goal distance of the current plot, computed by LoadPlot from its distance nodes.
        /// </summary>
        public float targetDistance { get; private set; }

        #endregion

        #region 常规函数
        // Use this for initialization
       void Start()
        {
            // A missing save file means a first run: a default save is written and the first-run
            // flag set. Otherwise the stored app version is compared with the current one, and the
            // updater migrates the save when they differ.
            if (!File.Exists(path + "SaveFile.pelvitix"))
            {
                CrateDefaultSaveFile(false);

                isFirstTimeInitGame = true;
                isFirstTimeInitGame = true;
            }
            else
            {
                isFirstTimeInitGame = false;
                //软件更新检查
                try
                {
                    // The version lookup and the migration are wrapped so that a failure is only
                    // logged and the game still starts.
                    string preVersion = PELVITIXUpdater.CheckPreVersion();
                    // This if has no braces; the inner if is its only statement, so the migration
                    // needs both a different stored version and the test-build check to pass.
                    if (preVersion != "1.0.3")

                        if (!preVersion.Contains("b")) //测试版（开发中）的版本之间没有更新处理
                        {
                            // The new version is stored before Update runs, so a migration that
                            // throws is not tried again on the next start.
                            PlayerPrefs.SetString("APPVersion", "1.0.3");
                            PlayerPrefs.Save();
                            PELVITIXUpdater.Update(preVersion, "1.0.3");
                        }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log(ex.Message);
                }
            }


            // Checked once per session, after the save work.
            useMakerFile = Directory.Exists(path + "Grounds/Files");
            
            // Start runs in the scene the container was created in, and Unity sends
            // OnLevelWasLoaded only for later loads, so it is called directly here to set up the
            // first scene.
            OnLevelWasLoaded();
        }
        /// <summary>
        /// Clears PlayerPrefs and writes a fresh set of save entries: the normal starting state, or
        /// with _cheat a state with large currency totals and three chapter entries. Every entry
        /// goes through Save and then Flush. WriteSaveFile keeps any old line that a new entry does
        /// not replace, which is why the tester commands delete the file before calling this.
        /// </summary>
        public void CrateDefaultSaveFile(bool _cheat = false)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("APPVersion", "1.0.3");
            PlayerPrefs.Save();

            if (!_cheat)
            {
                // Normal start: no gold or crystal, chapter 1 progress, hero 1 at level 1 and
                // selected, and energy 360 stamped with the current time. 360 is above
                // maxPlayTime, so HandleSaveFiles keeps it as it is instead of clamping it.
                Save(SavingCommand.Gold, 0);
                Save(SavingCommand.Crystal, 0);
                Save(SavingCommand.Chapter, 1, "1_1_0_0_0_0_0_0");
                Save(SavingCommand.Hero, 1, 1, 0, 0);
                Save(SavingCommand.SelectHero, 1);
                Save(SavingCommand.PlayTime, DateTime.Now, 360, 0.0f);
                Flush();
            }
            else
            {
                Save(SavingCommand.Gold, 799999);
                Save(SavingCommand.Crystal, 7999);
                // One chapter node is saved under ids 1, 2 and 3 in turn, so all three chapters
                // get the same progress.
                PELVITIXNode_Chapter t1 = new PELVITIXNode_Chapter(1, 9, true);
                t1.Save();
                t1.id = 2;
                t1.Save();
                t1.id = 3;
                t1.Save();
                Save(SavingCommand.Hero, 1, 1, 0, 0);
                Save(SavingCommand.SelectHero, 1);
                // The cheat state stores 20 energy, inside the cap, so it regenerates like normal
                // energy.
                Save(SavingCommand.PlayTime, DateTime.Now, 20, 0.0f);
                Flush();
            }
        }

        /// <summary>
        /// Mobile only. Losing focus outside a run saves energy stamped with the current time and
        /// schedules two local notifications. Regaining focus clears them, reloads the save so
        /// energy regenerates for the time away, and runs the daily-task reset check.
        /// </summary>
        public void OnApplicationFocus(bool focus)
        {
            if (UnityEngine.Application.isMobilePlatform)
            {
                if (focus == false)
                {
                    Debug.Log("暂停游戏");
                    // Nothing is saved or scheduled while a run is in progress.
                    if (!isAtMainGame)
                    {
                        DateTime time = DateTime.Now;
                        // Stamps the current energy with now and a zero fraction, so
                        // HandleSaveFiles counts the elapsed minutes from this moment on return.
                        Save(SavingCommand.PlayTime, time, playTime, 0);
                        Flush();

                        if (Incoming.SDK.Native.instance != null)
                        {
                            Incoming.SDK.Native.instance.CancelShare();
                            // Minutes until energy is full, at one point per minute. Example:
                            // energy 20 at 23:30 gives 100 minutes, ending at 01:10, which the
                            // hour check below moves to 07:00 of that day.
                            int waitMinutes = maxPlayTime - playTime;
                            waitMinutes = Mathf.Max(0, waitMinutes);
                            DateTime endTime;
                            // With fewer than two minutes left, no energy notification is
                            // scheduled.
                            if (waitMinutes >= 2)
                            {
                                endTime = time.AddMinutes(waitMinutes);
                                if (endTime.Hour < 7)
                                {
                                    //补偿电池发放时间
                                    endTime = new DateTime(endTime.Year, endTime.Month, endTime.Day, 7, 0, 0);
                                }
                                Incoming.SDK.Native.instance.ShowNotification(endTime, "Energy Recovered", "Energy has been fully recovered.");
                            }

                            // The reset notice fires at 07:00 today, or at 07:00 tomorrow once the
                            // hour is 5 or later. Example: leaving at 04:30 schedules 07:00 today;
                            // leaving at 06:00 schedules 07:00 tomorrow.
                            endTime = new DateTime(time.Year, time.Month, time.Day, 7, 0, 0);
                            if (time.Hour >= 5)
                            {
                                endTime = endTime.AddDays(1);
                            }
                            Incoming.SDK.Native.instance.ShowNotification(endTime, "Reset Missions", "Daily missions has been reset.");
                        }
                    }
                }
                else
                {
                    Debug.Log("恢复游戏");

                    //清空预定好的信息与消息
                    if (Incoming.SDK.Native.instance != null) Incoming.SDK.Native.instance.ClearNotifications();

                    if (!isAtMainGame)
                    {
                        // Rereads the whole save, which applies regenerated energy and all saved
                        // progress again.
                        LoadConfig(path + "SaveFile.pelvitix", HandleSaveFiles, true);
                        // The save reload sent the numeric energy to the UI, so the
                        // unlimited-energy display is sent again on top of it.
                        if (endlessEnergy)
                        {
                            MessageExchanger.SendToUI("redraw_playtime=-1_" + maxPlayTime);
                            MessageExchanger.SendToUI("redraw_playtimeprogress=0_0");
                        }

                        DateTime lastSave = lastSaveDate.ToLocalTime();
                        DateTime now = DateTime.Now;
                        // The daily reset point is today's 05:00. A reset happens only when the
                        // last save was before it and now is after it. Example: last save
                        // yesterday at 23:00 and now 08:00 gives a reset; a last save today at
                        // 06:00 gives none.
                        DateTime lastRefresh = DateTime.Today.AddHours(5);
                        //对每日任务的检查和刷新
                        if (lastSave < lastRefresh && now > lastRefresh)
                        {
                            RefreshDailyTasks(true);

                            if (!isFirstTimeInitGame)
                            {
                                MessageExchanger.SendToUI("show_window=title:Reset Missions;message:Daily missions has been reset.;yes:OK");
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region 功能模块
        /// <summary>
        /// Returns the configured spell, or null for an id that is not in spellList.
        /// </summary>
        public PELVITIXNode_Spell GetSpellNode(int _id)
        {
            if (spellList.ContainsKey(_id))
            {
                return spellList[_id];
            }
            return null;
        }

        /// <summary>
        /// The four CastSpell overloads differ only in the caster type and in whether a target is
        /// given. Each looks up the spell, spawns its cast particle at the caster (a character's
        /// centre or an object's position) and its hit particle, then hands them to the spell node
        /// to cast. An unknown id is ignored without a message.
        /// </summary>
        public static void CastSpell(int _id, GameCharacter _caster, int _param, object _enhance = null)
        {
            if (instance.spellList.ContainsKey(_id))
            {
                GameObject particle = instance.spellList[_id].GetParticle(_caster.GetCurrentCenterPosition());
                GameObject hitParticle = instance.spellList[_id].GetHitParticle();
                instance.spellList[_id].spellNode.CastThisNode(_caster, _param, _enhance, particle, hitParticle);
            }
        }
        public static void CastSpell(int _id, GameCharacter _caster, GameCharacter _target, int _param, object _enhance = null)
        {
            if (instance.spellList.ContainsKey(_id))
            {
                GameObject particle = instance.spellList[_id].GetParticle(_caster.GetCurrentCenterPosition());
                GameObject hitParticle = instance.spellList[_id].GetHitParticle();
                instance.spellList[_id].spellNode.CastThisNode(_caster, _target, _param, _enhance, particle, hitParticle);
            }
        }
        public static void CastSpell(int _id, GameObject _caster, int _param, object _enhance = null)
        {
            if (instance.spellList.ContainsKey(_id))
            {
                GameObject particle = instance.spellList[_id].GetParticle(_caster.transform.position);
                GameObject hitParticle = instance.spellList[_id].GetHitParticle();
                instance.spellList[_id].spellNode.CastThisNode(_caster, _param, _enhance, particle, hitParticle);
            }
        }
        public static void CastSpell(int _id, GameObject _caster, GameCharacter _target, int _param, object _enhance = null)
        {
            if (instance.spellList.ContainsKey(_id))
            {
                GameObject particle = instance.spellList[_id].GetParticle(_caster.transform.position);
                GameObject hitParticle = instance.spellList[_id].GetHitParticle();
                instance.spellList[_id].spellNode.CastThisNode(_caster, _target, _param, _enhance, particle, hitParticle);
            }
        }

        /// <summary>
        /// Looks in goods first and then in armor, so an id present in both returns the goods icon;
        /// null when neither table has it.
        /// </summary>
        public string GetItemIcon(int _id)
        {
            PELVITIXNode_Item node = goodsList.GetValueWithKey(_id);
            if (node != null)
            {
                return node.icon;
            }
            node = armorList.GetValueWithKey(_id);
            if (node != null)
            {
                return node.icon;
            }
            return null;
        }

        /// <summary>
        /// Builds 'id:icon' pairs for every unlocked armor joined by ';', then '_' and the position
        /// of _armorID among the unlocked armors, or -1 when armorList lacks that id. Example:
        /// unlocked armors at indices 0, 2 and 3, with _armorID at index 3, give three pairs
        /// followed by '_2'.
        /// </summary>
        public string GetArmorStringsOfHero (int _armorID)
        {
            int index = armorList.GetIndexOfKey(_armorID);

            int totalCount = armorList.Count;
            int unlockCount = 0;

            StringBuilder sb = new StringBuilder(totalCount + 16);

            // needSpace is true until the first pair is written, so ';' only ever goes between
            // pairs.
            bool needSpace = true;
            for (int i = 0; i < totalCount; i++)
            {
                PELVITIXNode_Armor node = armorList.GetValueWithIndex(i);
                if (node.isUnlocked)
                {
                    if (needSpace == false)
                    {
                        sb.Append(";");
                    }
                    else
                    {
                        needSpace = false;
                    }
                    sb.Append(node.id.ToString());
                    sb.Append(":");
                    sb.Append(node.icon);

                    // Counting unlocked armors before the target's index gives the target's
                    // position in the unlocked list.
                    if (i < index) unlockCount++;
                }
            }
            sb.Append("_");
            if (index == -1)
            {
                sb.Append("-1");
            }
            else
            {
                sb.Append(unlockCount.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Only gold and crystal (supergold) are checked; any other currency, playtime included,
        /// reports false.
        /// </summary>
        public bool CheckMoney(Currency _currency, int _price)
        {
            switch (_currency)
            {
                case Currency.gold:
                    if (_price <= gold)
                    {
                        return true;
                    }
                    break;
                case Currency.supergold:
                    if (_price <= crystal)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }
        /// <summary>
        /// Adds a signed amount, so a negative value spends. Zero returns at once with no sound,
        /// redraw, save or event. Gold and crystal are updated, redrawn, buffered for saving and
        /// announced with the signed amount; playtime is passed on as an 'addplaytime' system
        /// command, and the start menu handler applies it.
        /// </summary>
        public void ChangeMoney(Currency _currency, int _price)
        {
            if (_price == 0)
            {
                return;
            }

            switch (_currency)
            {
                case Currency.gold:
                    this.gold = this.gold + _price;
                    MasterAudio.PlaySound("GoldChanged");
                    MessageExchanger.SendToUI("redraw_gold=" + gold.ToString());
                    Save(SavingCommand.Gold, gold);
                    if (OnAstralChanged != null)
                    {
                        OnAstralChanged.Invoke(_price);
                    }
                    break;
                case Currency.supergold:
                    this.crystal = this.crystal + _price;
                    MasterAudio.PlaySound("GoldChanged");
                    MessageExchanger.SendToUI("redraw_supergold=" + crystal.ToString());
                    Save(SavingCommand.Crystal, crystal);
                    if (OnCrystalChanged != null)
                    {
                        OnCrystalChanged.Invoke(_price);
                    }
                    break;
                case Currency.playtime:
                    // The '_false' flag tells the addplaytime handler not to redraw the
                    // regeneration progress bar.
                    MessageExchanger.SendToSystem("addplaytime=" + _price + "_false");
                    break;
            }
        }
        #endregion


        #region UI信息传递

        /// <summary>
        /// Callbacks for the next dialog answer. The command handlers call the matching one and
        /// clear all three, so each callback applies to one answer only.
        /// </summary>
        public Action WindowClickedYesHandler { private get;set; }
        public Action WindowClickedNoHandler { private get; set; }
        public Action<int> WindowClickedIndexHandler { private get; set; }

        /// <summary>
        /// Entry point for UI commands. It forwards to the current scene's handler, or drops the
        /// command when none is set.
        /// </summary>
        public void ReceiveThisCommand(string _command)
        {
            if (ReceiveCommandHandler != null)
            {
                ReceiveCommandHandler(_command);
            }
        }

        public void ClearWindowDelegates()
        {
            WindowClickedYesHandler = null;
            WindowClickedNoHandler = null;
            WindowClickedIndexHandler = null;
        }

        /// <summary>
        /// Passes every line after the first line of a .pelvitix file to _handler. If reading the
        /// file throws, it reads the bundled resource 'PELVITIX/&lt;name&gt;' instead, where the
        /// name is the path relative to the data folder without its extension, and again skips the
        /// first line. _fileName must start with path for that name to come out right. _incrypted
        /// only reaches the resource reader.
        /// </summary>
        private void LoadConfig(string _fileName, Action<string> _handler, bool _incrypted = true)
        {
            try
            {
                using (StreamReader sr = PELVITIXReader.GetPELVITIXFile(_fileName))
                {
                    sr.ReadLine();
                    while (sr.Peek() != -1)
                    {
                        _handler(sr.ReadLine());
                    }
                }
            }
            catch
            {
                string resName = "PELVITIX/" + _fileName.Remove(0, path.Length).Replace(".pelvitix", string.Empty);
                string[] allConfigs = PELVITIXReader.readPELVITIXFileInResources(resName, _incrypted);
                for (int i = 1; i < allConfigs.Length; i++)
                {
                    _handler(allConfigs[i]);
                }
                allConfigs = null;
            }
        }

        /// <summary>
        /// Stops every task listener and empties the in-run mission list. OnLevelAboutToLoad calls
        /// it on every scene change.
        /// </summary>
        private void UnloadCurListeningTasks()
        {
            // the tasks load with the StartMenu, and leaving the Login page comes before it
            if (dailyTasks == null)
            {
                return;
            }
            {
                Dictionary<int, PELVITIXNode_DailyTask>.Enumerator e = dailyTasks.GetDictionaryEnumerator();
                while (e.MoveNext())
                {
                    e.Current.Value.StopListen();
                }
               
            }
            {
                Dictionary<int, PELVITIXNode_LevelTask>.Enumerator e = levelTasks.GetDictionaryEnumerator();
                while (e.MoveNext())
                {
                    e.Current.Value.StopListen();
                }
            }
            {
                Dictionary<int, PELVITIXNode_Achievement>.Enumerator e = achievements.GetDictionaryEnumerator();
                while (e.MoveNext())
                {
                    e.Current.Value.StopListen();
                }
               
            }
            {
                Dictionary<int, PELVITIXNode_EventTask>.Enumerator e = eventTasks.GetDictionaryEnumerator();
                while (e.MoveNext())
                {
                    e.Current.Value.StopListen();
                }
            }
            // In-run missions are removed, not only stopped, so each run starts with an empty
            // list.
            if (gameMission != null)
            {
                for (int i = 0; i < gameMission.Count; i++)
                {
                    if (gameMission[i].isListening)
                    {
                        gameMission[i].StopListen();
                    }
                }
                gameMission.Clear();
            }
        }
        /// <summary>
        /// Starts listening only for tasks whose CheckIfShouldListen returns true. It runs after
        /// Init_StartMenu and Init_MainGame and needs the task tables that the start menu creates.
        /// </summary>
        private void LoadListeningTasks()
        {
            {
       
                Dictionary<int, PELVITIXNode_DailyTask>.Enumerator e = dailyTasks.GetDictionaryEnumerator();
                while (e.MoveNext())
                {
                    if (e.Current.Value.CheckIfShouldListen())
                    {
                        e.Current.Value.BeginListen();
                    }
                }
            }
            {
                Dictionary<int, PELVITIXNode_LevelTask>.Enumerator e = levelTasks.GetDictionaryEnumerator();
                while (e.MoveNext())
                {
                    if (e.Current.Value.CheckIfShouldListen())
                    {
                        e.Current.Value.BeginListen();
                    }
                }
            }
            {
                Dictionary<int, PELVITIXNode_Achievement>.Enumerator e = achievements.GetDictionaryEnumerator();
                while (e.MoveNext())
                {
                    if (e.Current.Value.CheckIfShouldListen())
                    {
                        e.Current.Value.BeginListen();
                    }
                }
            }
            {
                Dictionary<int, PELVITIXNode_EventTask>.Enumerator e = eventTasks.GetDictionaryEnumerator();
                while (e.MoveNext())
                {
                    if (e.Current.Value.CheckIfShouldListen())
                    {
                        e.Current.Value.BeginListen();
                    }
                }
            }
        }

        #region 登录 Login

        void Init_FileCheck()
        {
        }

        /// <summary>
        /// Raises OnGameEnd for listeners and then runs HandleGameEnd, which unlocks chapter
        /// progress; the report and the rewards come from the separate 'end' command handled by
        /// Handle_GameEnd.
        /// </summary>
        public static void TriggerEvent_OnGameEnd()
        {
            if(OnGameEnd != null)
            {
                OnGameEnd();
            }

            instance.HandleGameEnd();
        }

        /// <summary>
        /// Connects to the game server, whose host and port come from environment variables with
        /// defaults, and starts receiving. It then reloads the account cache and tells the login
        /// panel whether to show remembered accounts and which one is selected.
        /// </summary>
        void Init_Login()
        {
            //在线连接
            AdvancedNetworking.Connect(Environment.GetEnvironmentVariable("GAME_SERVER") ?? "203.0.113.10", int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "4116"));
            AdvancedNetworking.BeginRecieve();

            //添加账户
            accountCaches.Clear();
            // The list was cleared just above, so reloading the login scene does not duplicate
            // entries.
            string fileName = path + "AccountCache.pelvitix";
            if (File.Exists(fileName))
            {
                LoadConfig(fileName, HandleAccountCache);
            }

            //绘制登录成功过的账户
            if (accountCaches.Count == 0)
            {
                MessageExchanger.SendToUI("redraw_loginpanel=false");
            }
            else
            {
                MessageExchanger.SendToUI("redraw_loginpanel=true");
                for (int i = 0; i < accountCaches.Count; i++)
                {
                    MessageExchanger.SendToUI("add_accountcache=" + accountCaches[i].account);
                }
                MessageExchanger.SendToUI("select_accountcache=" + accountCaches[curSelectedAccountCacheIndex].account);
            }
        }

        /// <summary>
        /// Writes the cache back; FlushAccountCache also empties the in-memory list.
        /// </summary>
        void Unload_Login()
        {
            FlushAccountCache();
        }

        /// <summary>
        /// _param is 'account_password', and only the password hash is sent and kept. The new cache
        /// entry is added before the reply arrives, so Handle_Login_CallBack can treat the last
        /// entry as this attempt.
        /// </summary>
        void Handle_Login(string _param)
        {
            string[] cmds = _param.Split('_');
            cmds[1] = Cryption.EncodingMD5(cmds[1]);

            AdvancedNetworking.OnReceived += Handle_Login_CallBack;
            AdvancedNetworking.Send("Login=" + cmds[0] + ";" + cmds[1]);

            accountCaches.Add(new AccountCache(cmds[0], cmds[1]));
        }
        /// <summary>
        /// One-shot reply handler that unsubscribes itself first. On failure the last cache entry
        /// is removed. On success that entry is removed only when the same account is already
        /// cached earlier in the list, so each account appears once, and then the start menu loads.
        /// </summary>
        private void Handle_Login_CallBack(string obj)
        {
            AdvancedNetworking.OnReceived -= Handle_Login_CallBack;
            if (obj == "PasswordCheckFailed")
            {
                accountCaches.RemoveAt(accountCaches.Count - 1);
                MessageExchanger.SendToUI("show_window=title:NO!;message:Login failed.");
            }
            else
            {
                int currentIndex = accountCaches.Count - 1;
                string account = accountCaches[currentIndex].account;
                for (int i = 0; i < currentIndex; i++)
                {
                    if (accountCaches[i].account == account)
                    {
                        accountCaches.RemoveAt(currentIndex);
                        break;
                    }
                }
                OnLevelAboutToLoad();
                Application.LoadLevel("StartMenu");
            }
        }

        /// <summary>
        /// Takes the same 'account_password' form as login; registering adds nothing to the account
        /// cache.
        /// </summary>
        void Handle_Register(string _param)
        {
            string[] cmds = _param.Split('_');
            cmds[1] = Cryption.EncodingMD5(cmds[1]);

            AdvancedNetworking.OnReceived += Handle_Register_CallBack;
            AdvancedNetworking.Send("Register=" + cmds[0] + ';' + cmds[1]);
        }

        private void Handle_Register_CallBack(string obj)
        {
            //此时处理“回调”。记得要“注销”
            AdvancedNetworking.OnReceived -= Handle_Register_CallBack;

            // Any reply other than 'OK' is shown to the player as the failure text.
            if (obj == "OK")
            {
                MessageExchanger.SendToUI("show_window=title:Yeah!;message:Register OK.");
            }
            else
            {
                MessageExchanger.SendToUI("show_window=title:No!;message:Register Failed \r\n" + obj);
            }
        }

        /// <summary>
        /// '@' enters the start menu without logging in, loading it synchronously when offline and
        /// asynchronously when connected. '~' logs in again with the selected cached account and
        /// its stored hash, and the reply goes to Handle_Login_CallBack.
        /// </summary>
        void Handle_QucikLogin(string _command)
        {
            if (_command == "@")
            {
                if (!AdvancedNetworking.IsConnected())
                {
                    OnLevelAboutToLoad();
                    Application.LoadLevel("StartMenu");
                }
                else
                {
                    OnLevelAboutToLoad();
                    Application.LoadLevelAsync("StartMenu");
                }
            }
            else if (_command == "~")
            {
                AdvancedNetworking.OnReceived += Handle_Login_CallBack;
                AdvancedNetworking.Send("Login=" + accountCaches[curSelectedAccountCacheIndex].account + ";" + accountCaches[curSelectedAccountCacheIndex].passwordMD5);
            }
        }
        private void Handle_QuickLogin_CallBack(string _obj)
        {
            AdvancedNetworking.OnReceived -= Handle_QuickLogin_CallBack;
            OnLevelAboutToLoad();
            Application.LoadLevel("StartMenu");
        }

        /// <summary>
        /// Writes the cache as a header line, a 'Selected:&lt;index&gt;' line and one
        /// 'account:hash' line per entry, DES-encodes it with the same call WriteSaveFile uses and
        /// replaces the file; HandleAccountCache reads this layout back. With no entries the file
        /// is deleted instead. The in-memory list is cleared after writing.
        /// </summary>
        void FlushAccountCache()
        {
            if (accountCaches.Count > 0)
            {
                StringBuilder sb = new StringBuilder(4 * accountCaches.Count + 4);
                sb.Append("Account:PasswordMD5\r\n");
                sb.Append("Selected:");
                sb.Append(curSelectedAccountCacheIndex);
                sb.Append("\r\n");
                for (int i = 0; i < accountCaches.Count; i++)
                {
                    sb.Append(accountCaches[i].account);
                    sb.Append(":");
                    sb.Append(accountCaches[i].passwordMD5);
                    sb.Append("\r\n");
                }

                string content = sb.ToString();

                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content);
                Cryption.EncodingDES(ref bytes, 2);
                using (FileStream fs = new FileStream(path + "AccountCache.pelvitix", FileMode.Create))
                {
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Flush();
                    fs.Close();
                }
                accountCaches.Clear();
            }
            else
            {
                if (File.Exists(path + "AccountCache.pelvitix"))
                {
                    File.Delete(path + "AccountCache.pelvitix");
                }
            }
        }

        /// <summary>
        /// Splits login UI commands of the form 'name=argument' and dispatches them. Here each
        /// window callback runs before the delegates are cleared.
        /// </summary>
        public void HandleCommand_LoginPage(string _command)
        {
            string[] commandList = _command.Split('=');
            switch (commandList[0])
            {
                case "abouttoload":
                    OnLevelAboutToLoad();
                    break;
                case "login":
                    Handle_Login(commandList[1]);
                    break;
                case "register":
                    Handle_Register(commandList[1]);
                    break;
                case "quicklogin":
                    Handle_QucikLogin(commandList[1]);
                    break;
                case "addcache":
                    // 'addcache=account_hash' adds an entry with the hash exactly as given.
                    string[] cmds = commandList[1].Split('_');
                    accountCaches.Add(new AccountCache(cmds[0], cmds[1]));
                    break;
                case "removecache":
                    // 'removecache=<index>' tells the UI first, then removes the list entry and
                    // fixes the selection. Example: four accounts with the one at 3 selected;
                    // removing 1 leaves three accounts and moves the selection to 1.
                    MessageExchanger.SendToUI("remove_accountcache=" + commandList[1]);
                    int index = int.Parse(commandList[1]);
                    Incoming.Tools.Math.FastRemoveFormList(index, accountCaches);
                    if (accountCaches.Count == 0)
                    {
                        curSelectedAccountCacheIndex = 0;
                        MessageExchanger.SendToUI("redraw_loginpanel=no");
                    }
                    else if (index == curSelectedAccountCacheIndex)
                    {
                        curSelectedAccountCacheIndex = 0;
                        MessageExchanger.SendToUI("select_accountcache=" + accountCaches[curSelectedAccountCacheIndex].account);
                    }
                    else if (curSelectedAccountCacheIndex == accountCaches.Count)
                    {
                        // the selected account was the last one, which the removal moved into the freed place
                        curSelectedAccountCacheIndex = index;
                    }
                    break;
                case "selectcache":
                    // 'selectcache=<index>' selects an account by its list position and shows it.
                    curSelectedAccountCacheIndex = int.Parse(commandList[1]);
                    MessageExchanger.SendToUI("select_accountcache=" + accountCaches[curSelectedAccountCacheIndex].account);
                    break;
                case "window_yes":
                    if (WindowClickedYesHandler != null)
                    {
                        WindowClickedYesHandler();
                    }
                    ClearWindowDelegates();
                    break;
                case "window_no":
                    if (WindowClickedNoHandler != null)
                    {
                        WindowClickedNoHandler();
                    }
                    ClearWindowDelegates();
                    break;
                case "window_clicked":
                    if (WindowClickedIndexHandler != null)
                    {
                        WindowClickedIndexHandler(int.Parse(commandList[1]));
                    }
                    ClearWindowDelegates();
                    break;
            }
        }


        #endregion

        #region 主菜单 StartMenu 
        /// <summary>
        /// Builds the start menu. It disconnects from the server, loads config tables not yet
        /// loaded, reads the save, runs the daily reset check, registers sprite sheets, sends every
        /// table entry to the UI as 'add_*' commands, works out store product ids and epic-mode
        /// access, and asks the store for prices. Saved progress must be applied before the tables
        /// are sent, and AttributeConfig needs the hero table loaded first.
        /// </summary>
        void Init_StartMenu()
        {
            DateTime now = DateTime.Now;

            AdvancedNetworking.Disconnect();

            // The flag starts true and nothing here sets it false, so the save is read on every
            // entry to the start menu.
            bool shouldLoadSave = true;

            //加载语言
            if (strings == null)
            {
                LoadStrings();
            }

            //初始化对象
            if (spellList == null)
            {
                spellList = new Dictionary<int, PELVITIXNode_Spell>();
                LoadConfig(path + "SpellConfig.pelvitix", HandleSpellConfig);
            }
            if (buffList == null)
            {
                buffList = new Dictionary<int, PELVITIXNode_Buff>();
                LoadConfig(path + "BuffConfig.pelvitix", HandleBuffConfig);
            }
            // All four task tables are rebuilt together from one file whenever any of them is
            // missing.
            if (dailyTasks == null || eventTasks == null || achievements == null || levelTasks == null)
            {
                dailyTasks = new IndexDictionary<int, PELVITIXNode_DailyTask>();
                eventTasks = new IndexDictionary<int, PELVITIXNode_EventTask>();
                levelTasks = new IndexDictionary<int, PELVITIXNode_LevelTask>();
                achievements = new IndexDictionary<int, PELVITIXNode_Achievement>();
                LoadConfig(path + "TaskConfig.pelvitix", HandleTaskConfig);
                shouldLoadSave = true;
            }
            if (armorList == null || goodsList == null || bankList == null)
            {
                armorList = new IndexDictionary<int, PELVITIXNode_Armor>();
                goodsList = new IndexDictionary<int, PELVITIXNode_Goods>();
                bankList = new IndexDictionary<int, PELVITIXNode_Bank>();
                LoadConfig(path + "ItemConfig.pelvitix", HandleItemConfig);
                shouldLoadSave = true;
            }
            if (chapterList == null)
            {
                chapterList = new IndexDictionary<int, PELVITIXNode_Chapter>();
                LoadConfig(path + "ChapterConfig.pelvitix", HandleChapterConfig);
                shouldLoadSave = true;
            }
            if (heroList == null)
            {
                heroList = new IndexDictionary<int, PELVITIXNode_Hero>();
                LoadConfig(path + "HeroConfig.pelvitix", HandleHeroConfig);
                // Attribute rows attach to heroes, so they load right after HeroConfig.
                LoadConfig(path + "AttributeConfig.pelvitix", HandleAttributeConfig);
                shouldLoadSave = true;
            }
            if (educationList == null)
            {
                educationList = new Dictionary<string, PELVITIXNode_Education>();
                LoadConfig(path + "EducationConfig.pelvitix", HandleEducationConfig);
            }

            //读取存档
            if (shouldLoadSave)
            {
                LoadConfig(path + "SaveFile.pelvitix", HandleSaveFiles);
            }


            // Same 05:00 reset test as in OnApplicationFocus. No redraw is asked for, because the
            // 'add_dailytask' commands below send the refreshed tasks.
            DateTime lastSave = lastSaveDate.ToLocalTime();
            DateTime timeNow = DateTime.Now;
            DateTime lastRefresh = DateTime.Today.AddHours(5);
            //对每日任务的检查和刷新
            if (lastSave < lastRefresh && timeNow > lastRefresh)
            {
                RefreshDailyTasks(false);

                if (!isFirstTimeInitGame)
                {
                    MessageExchanger.SendToUI("show_window=title:Reset Mission;message:Daily missions has been reset.;yes:OK");
                }
            }


            //注册图集
            AdvancedSpriteContainer.RegistSprite("Sprites/Icons");
            AdvancedSpriteContainer.RegistSprite("Sprites/HeroHeads");
            AdvancedSpriteContainer.RegistSprite("Sprites/ItemIcons");
            AdvancedSpriteContainer.RegistSprite("Sprites/ArmorIcons");
            AdvancedSpriteContainer.RegistSprite("Sprites/TaskIcons");
            AdvancedSpriteContainer.RegistSprite("Sprites/PlanetIcons");

            //发送数据
            int totalCount = 0;
            totalCount = dailyTasks.Count;
            for (int i = 0; i < totalCount; i++)
            {
                UIController.instance.RecieveThisCommand("add_dailytask=" + dailyTasks.GetValueWithIndex(i).fullUICommand);
            }
            totalCount = levelTasks.Count;
            for (int i = 0; i < totalCount; i++)
            {
                UIController.instance.RecieveThisCommand("add_leveltask=" + levelTasks.GetValueWithIndex(i).fullUICommand);
            }
            totalCount = eventTasks.Count;
            // Only events available now are sent, and they get consecutive realIndex values, so
            // the UI's event list leaves out unavailable ones. An unavailable event that was
            // finished has its progress reset to 0.
            int realCount = 0;
            for (int i = 0; i < totalCount; i++)
            {
                PELVITIXNode_EventTask eventTask = eventTasks.GetValueWithIndex(i);
                if (eventTask.isAvalible(DateTime.Now))
                {
                    eventTask.realIndex = realCount;
                    realCount++;
                    UIController.instance.RecieveThisCommand("add_eventtask=" + eventTasks.GetValueWithIndex(i).fullUICommand);
                }
                else
                {
                    eventTask.realIndex = -1;
                    if (eventTask.isFinished)
                    {
                        eventTask.curProgressCount = 0;
                    }
                }
            }
            totalCount = achievements.Count;
            for (int i = 0; i < totalCount; i++)
            {
                UIController.instance.RecieveThisCommand("add_achievement=" + achievements.GetValueWithIndex(i).fullUICommand);
            }

            totalCount = goodsList.Count;
            for (int i = 0; i < totalCount; i++)
            {
                UIController.instance.RecieveThisCommand("add_goods=" + goodsList.GetValueWithIndex(i).fullUICommand);
            }
            totalCount = armorList.Count;
            for (int i = 0; i < totalCount; i++)
            {
                UIController.instance.RecieveThisCommand("add_armor=" + armorList.GetValueWithIndex(i).fullUICommand);
            }

            // Reset before the bank scan, which sets it again when the unlimited-energy product is
            // owned.
            endlessEnergy = false;
            List<string> productsIDs = new List<string>(bankList.Count);
            totalCount = bankList.Count;
            for (int i = 0; i < totalCount; i++)
            {
                PELVITIXNode_Bank node = bankList.GetValueWithIndex(i);
                UIController.instance.RecieveThisCommand("add_bank=" + node.fullUICommand);

                // Product ids starting with '@' are never sent to the store, and a leading '*' is
                // stripped before an id is sent. Only a '*' product can turn endlessEnergy on,
                // through one specific id with a count above 0.
                if (node.productID[0] != '@')
                {
                    if (node.productID[0] == '*')
                    {
                        productsIDs.Add(node.productID.Remove(0, 1));

                        if(node.productID == "*com.Incoming.FaithRush.vip1" && node.count > 0)
                        {
                            endlessEnergy = true;
                        }
                    }
                    else
                    {
                        productsIDs.Add(node.productID);
                    }
                }
            }

            totalCount = chapterList.Count;
            for (int i = 0; i < totalCount; i++)
            {
                UIController.instance.RecieveThisCommand("add_chapter=" + chapterList.GetValueWithIndex(i).fullUICommand);
            }
            totalCount = heroList.Count;
            for (int i = 0; i < totalCount; i++)
            {
                UIController.instance.RecieveThisCommand("add_hero=" + heroList.GetValueWithIndex(i).fullUICommand);
            }
            // If finding the saved hero's position throws, hero 1's position is selected instead.
            try
            {
                MessageExchanger.SendToUI("select_hero=" + (heroList.GetIndexOfKey(curSelectedHeroID)).ToString());
            }
            catch
            {
                Debug.LogWarning("英雄编号错误，重新强行选择allen, ID=" + curSelectedHeroID);
                MessageExchanger.SendToUI("select_hero=" + (heroList.GetIndexOfKey(1)).ToString());
            }

            // Epic access starts allowed; the first chapter still locked in Story mode turns it
            // off and selects the chapter before it, or chapter 0 when the first one is locked.
            // Example: chapters 0 to 2 with chapter 2 locked selects chapter 1.
            canPlayEpicMode = true;
            for (int i = 0; i < chapterList.Count; i++)
            {
                if(chapterList.GetValueWithIndex(i).isThisChapterLocked(GameMode.Story))
                {
                    MessageExchanger.SendToUI("select_chapter=" + Mathf.Clamp(i -1, 0, chapterList.Count));
                    canPlayEpicMode = false;
                    break;
                }
            }
            // A finished level task 14 allows epic mode regardless. Otherwise, if no chapter was
            // locked, the last chapter is selected and epic mode stays off.
            if (levelTasks.GetValueWithKey(14).isFinished)
            {
                canPlayEpicMode = true;
            }
            else
            {
                if (canPlayEpicMode)
                {
                    MessageExchanger.SendToUI("select_chapter=" + (chapterList.Count - 1));
                    canPlayEpicMode = false;
                }
            }
            // Each visit to the start menu sets the mode back to story through a system command.
            MessageExchanger.SendToSystem("switchmode=story");

            // The store is asked once per session until a refresh succeeds; HandleRefreshShop
            // records the outcome in HasShopRefreshed.
            if (Native.instance != null)
            {
                if (!Native.instance.HasShopRefreshed)
                {
                    Native.instance.RefreshShop(productsIDs.ToArray());
                }
            }

            if (endlessEnergy)
            {
                MessageExchanger.SendToUI("redraw_playtime=-1_" + maxPlayTime);
                MessageExchanger.SendToUI("redraw_playtimeprogress=0_0");
            }

            if (BatchController.instance != null)
            {
                BatchController.instance.HandleRedeems();
            }

            GiftizMissionListener.instance.CheckState();


            Debug.Log("耗时 " + (DateTime.Now - now).Milliseconds);
        }
        /// <summary>
        /// Cancels pending redeems, saves PlayerPrefs and copies the selected hero's armor icon
        /// into the temporary 'armoricon' sprite. Init_MainGame shows that sprite on the armor
        /// spell button, and Unload_MainGame releases it unless the run is reloading.
        /// </summary>
        void Unload_StartMenu()
        {
            if (BatchController.instance != null)
            {
                BatchController.instance.CancelRedeems();
            }

            PlayerPrefs.Save();

            PELVITIXNode_Hero h = instance.heroList.GetValueWithKey(curSelectedHeroID);
            if(h.armorID != 0)
            {
                PELVITIXNode_Armor a = armorList.GetValueWithKey(h.armorID);
                if(a != null)
                {
                    AdvancedSpriteContainer.CrateTempSprite("armoricon", AdvancedSpriteContainer.GetSprite(a.icon));
                }
            }
        }
        /// <summary>
        /// Asks for confirmation; only the yes answer runs the scene unload, which flushes the
        /// save, and then quits.
        /// </summary>
        void Handle_GoBack()
        {
            MessageExchanger.SendToUI("show_window=title:Confirm;message:Quit Game?;yes:Yes;no:No");
            MessageExchanger.AttachWindowDelegateYes(() =>
            {
                OnLevelAboutToLoad();
                Application.Quit();
            });


        }

        /// <summary>
        /// _param is the armor's position in armorList. The node does the purchase itself, and the
        /// UI row is redrawn as 'redraw_armor=&lt;index&gt;_&lt;state&gt;'. The upgrade,
        /// spell-upgrade, goods and reward handlers below work the same way on their own tables.
        /// </summary>
        void Handle_BuyArmor(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_Armor node = armorList.GetValueWithIndex(index);

            node.Buy();
            StringBuilder sb = new StringBuilder(4);
            sb.Append("redraw_armor=");
            sb.Append(_param);
            sb.Append("_");
            sb.Append(node.updateUICommand);

            MessageExchanger.SendToUI(sb.ToString());
        }
        void Handle_UpgradeArmor(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_Armor node = armorList.GetValueWithIndex(index);

            node.Upgrade();
            StringBuilder sb = new StringBuilder(4);
            sb.Append("redraw_armor=");
            sb.Append(_param);
            sb.Append("_");
            sb.Append(node.updateUICommand);

            MessageExchanger.SendToUI(sb.ToString());
        }
        void Handle_UpgradeArmorSpell(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_Armor node = armorList.GetValueWithIndex(index);

            node.UpgradeSpell();
            StringBuilder sb = new StringBuilder(4);
            sb.Append("redraw_armor=");
            sb.Append(_param);
            sb.Append("_");
            sb.Append(node.updateUICommand);

            MessageExchanger.SendToUI(sb.ToString());
        }
        void Handle_BuyGoods(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_Goods node = goodsList.GetValueWithIndex(index);

            node.Buy();
            StringBuilder sb = new StringBuilder(4);
            sb.Append("redraw_goods=");
            sb.Append(_param);
            sb.Append("_");
            sb.Append(node.updateUICommand);

            MessageExchanger.SendToUI(sb.ToString());
        }
        /// <summary>
        /// Starts a bank purchase and sends no redraw; HandleBuy redraws bought products when the
        /// store reports the result.
        /// </summary>
        void Handle_BuyBank(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_Bank node = bankList.GetValueWithIndex(index);

            node.Buy();
        }
        void Handle_GetRewardDailyTask(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_DailyTask node = dailyTasks.GetValueWithIndex(index);

            node.GetReward();
            StringBuilder sb = new StringBuilder(32);
            sb.Append("redraw_dailytask=");
            sb.Append(_param);
            sb.Append("_");
            sb.Append(node.updateUICommand);

            MessageExchanger.SendToUI(sb.ToString());
        }
        void Handle_GetRewardLevelTask(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_LevelTask node = levelTasks.GetValueWithIndex(index);

            node.GetReward();
            StringBuilder sb = new StringBuilder(32);
            sb.Append("redraw_leveltask=");
            sb.Append(_param);
            sb.Append("_");
            sb.Append(node.updateUICommand);

            MessageExchanger.SendToUI(sb.ToString());
        }
        void Handle_GetRewardAchievement(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_Achievement node = achievements.GetValueWithIndex(index);

            node.GetReward();
            StringBuilder sb = new StringBuilder(32);
            sb.Append("redraw_achievement=");
            sb.Append(_param);
            sb.Append("_");
            sb.Append(node.updateUICommand);

            MessageExchanger.SendToUI(sb.ToString());
        }
        void Handle_GetRewardEventTask(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_EventTask node = eventTasks.GetValueWithIndex(index);

            node.GetReward();
            StringBuilder sb = new StringBuilder(32);
            sb.Append("redraw_eventtask=");
            sb.Append(_param);
            sb.Append("_");
            sb.Append(node.updateUICommand);

            MessageExchanger.SendToUI(sb.ToString());
        }
        void Handle_ArmorWindow(string _param)
        {
            MessageExchanger.SendToUI(_param);
        }
        /// <summary>
        /// _param is 'heroIndex_armorID'. Choosing the armor the hero already wears does nothing:
        /// no sound, save or redraw.
        /// </summary>
        void Handle_ChangeArmor(string _param)
        {
            string[] commands = _param.Split('_');
            int heroIndex = int.Parse(commands[0]);
            int armorID = int.Parse(commands[1]);

            PELVITIXNode_Hero hero = heroList.GetValueWithIndex(heroIndex);
            if (hero.armorID == armorID)
            {
                return;
            }

            hero.ChangeArmor(armorID);
            MasterAudio.PlaySound("ToggleOn");
            StringBuilder sb = new StringBuilder(256);
            sb.Append("redraw_hero=");
            sb.Append(heroIndex.ToString());
            sb.Append("_");
            sb.Append(hero.updateUICommand);

            MessageExchanger.SendToUI(sb.ToString());
        }
        /// <summary>
        /// Buys only when CanBuy(false) passes, then redraws the hero and makes it the selected
        /// one.
        /// </summary>
        void Handle_BuyHero(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_Hero hero = heroList.GetValueWithIndex(index);

            if (hero.CanBuy(false))
            {
                hero.Buy();
                StringBuilder sb = new StringBuilder(256);
                sb.Append("redraw_hero=");
                sb.Append(index.ToString());
                sb.Append("_");
                sb.Append(hero.updateUICommand);

                MessageExchanger.SendToUI(sb.ToString());
                Handle_SelectHero(index.ToString());
                MessageExchanger.SendToUI("select_hero=" + index.ToString());
            }
        }
        /// <summary>
        /// 'editor' opens the level maker. Otherwise _param is 'starID_levelID'. The run costs 6
        /// energy in any mode and 0 with endless energy, and epic mode raises enemy levels by the
        /// chapter's epicLevel. Short of energy, the recharge view is shown; otherwise the cost is
        /// deducted through an 'addplaytime' command and scene '1' loads after half a second.
        /// </summary>
        void Handle_GoPlay(string _param)
        {
            if (_param == "editor")
            {
                OnLevelAboutToLoad();
                LoadingController.LoadSence("Maker", true);
            }
            else
            {
                string[] param = _param.Split('_');

                curStarID = int.Parse(param[0]);
                curLevelID = int.Parse(param[1]);

                int ecost = 0;
                if (curGameMode == GameMode.Epic)
                {
                    Enemy.levelPlus = chapterList.GetValueWithKey(curStarID).epicLevel;
                    ecost = playCost_Epic;
                }
                else
                {
                    Enemy.levelPlus = 0;
                    ecost = playCost_Normal;
                }

                if (endlessEnergy)
                {
                    ecost = 0;
                }

                if (ecost > playTime)
                {
                    // Example: an energy price of 2 offers 60 energy for 120 crystals.
                    int price = quickchargeCount * energyChargePrice;
                    MessageExchanger.SendToUI("redraw_chargeview=enable:true;title:Energy;describe:No enught energy. Purchase <color=#FB6362FF>" + quickchargeCount + "</color> play times for;price:" + price.ToString());
                }
                else
                {
                    MessageExchanger.SendToSystem("addplaytime=" + (-ecost) + "_false");
                    MessageExchanger.SendToUI("loading=any");
                    InvokeController.Call("goplay", 0.5f, () =>
                    {
                        OnLevelAboutToLoad();
                        // While level 2 of the chapter is still locked in story mode, starting
                        // level 1 of star 1, 2 or 3 loads that star's intro movie together with
                        // the scene.
                        if (curLevelID == 1 && instance.chapterList.GetValueWithKey(curStarID).isLevelLocked(2, GameMode.Story))
                        {
                            switch (curStarID)
                            {
                                case 1:
                                    LoadingController.LoadScene("1", "Movie/movie_1_1.mp4", true);
                                    break;
                                case 2:
                                    LoadingController.LoadScene("1", "Movie/movie_2_1.mp4", true);
                                    break;
                                case 3:
                                    LoadingController.LoadScene("1", "Movie/movie_3_1.mp4", true);
                                    break;
                                default:
                                    LoadingController.LoadSence("1", true);
                                    break;
                            }
                            
                        }
                        else
                        {
                            LoadingController.LoadSence("1", true);
                        }
                        
                    });
                }
            }
        }
        /// <summary>
        /// The selection is saved for any hero at that position. curSelectedHeroID only changes,
        /// with a sound, when the hero's level is above 0 and it differs from the current hero.
        /// </summary>
        void Handle_SelectHero(string _param)
        {
            int index = int.Parse(_param);
            PELVITIXNode_Hero hero = heroList.GetValueWithIndex(index);

            Save(SavingCommand.SelectHero, hero.id);
            if (hero.level > 0 && hero.id != curSelectedHeroID)
            {
                MasterAudio.PlaySound("ToggleOn");
                curSelectedHeroID = hero.id;
            }
        }
        void Handle_Education(string _param)
        {
            if (EducationInfo.instance != null)
            {
                EducationInfo.instance.BeginEducation(_param);
            }
        }
        /// <summary>
        /// Spends quickchargeCount * energyChargePrice crystals for quickchargeCount energy. Short
        /// of crystals, it offers to open the bank page.
        /// </summary>
        void Handle_BuyPlayTime()
        {
            int price = quickchargeCount * energyChargePrice;
            if (CheckMoney(Currency.supergold, price))
            {
                ChangeMoney(Currency.supergold, -price);
                ChangeMoney(Currency.playtime, quickchargeCount);
            }
            else
            {
                MessageExchanger.SendToUI("show_window=title:Error;message:Star Crystals are insufficient.;yes:Purchase;no:Close");
                MessageExchanger.AttachWindowDelegateYes(() =>
                {
                    UINavigatePage page = UINavigateBook.GetPage("Levels");
                    page.Navigate("Chapters/Main/Shop/Bank");
                });
            }
        }
        /// <summary>
        /// 'ask' shows a rating prompt whose answer goes to CallBack_HandleComment; 'direct' opens
        /// the store page at once.
        /// </summary>
        void Handle_Comment(string _type)
        {
            if (Native.instance != null)
            {
                if (_type == "ask")
                {
                    Native.OnAlertViewClicked += CallBack_HandleComment;
                    Native.instance.ShowAlert("Rate this game", "Would you mind taking a minute to rate this game?", "All right", "Another time", null);
                }
                else if (_type == "direct")
                {
                    Native.instance.GotoShop();
                }
            }
        }

        /// <summary>
        /// One-shot handler that unsubscribes itself. Button 0 opens the store page and sets
        /// 'CanComment' to 0; other buttons do nothing.
        /// </summary>
        void CallBack_HandleComment(int _index)
        {
            Native.OnAlertViewClicked -= CallBack_HandleComment;
            switch (_index)
            {
                case 0:
                    Native.instance.GotoShop();
                    PlayerPrefs.SetInt("CanComment", 0);
                    break;
            }
        }
        /// <summary>
        /// Takes a screenshot that includes the UI and shares it. The main canvas is switched to
        /// overlay mode for the capture and switched back afterwards. The coroutine then polls
        /// every frame until the screenshot file exists, because the capture is written after the
        /// call returns, and shows a syncing view while it waits.
        /// </summary>
        IEnumerator HandleShare(string _command)
        {
            if (Native.instance != null)
            {
                Camera cam = null;
                Canvas c = GameObject.FindWithTag("MainCanvas").GetComponent<Canvas>();
                cam = c.worldCamera;
                c.renderMode = RenderMode.ScreenSpaceOverlay;

                //分享的截图
                string targetFile = Application.persistentDataPath + "/astralsharing.jpg";
                // The old file is deleted first, so the polling loop cannot finish on the previous
                // screenshot.
                if (File.Exists(targetFile))
                {
                    File.Delete(targetFile);
                }
                // A frame passes between the mode switch and the capture, so the capture sees the
                // canvas in overlay mode.
                yield return null;
                Application.CaptureScreenshot("astralsharing.jpg");
                yield return null;
                c.renderMode = RenderMode.ScreenSpaceCamera;
                c.worldCamera = cam;

                MessageExchanger.SendToUI("redraw_syncingview=enable:true");
                while (!File.Exists(targetFile))
                {
                    yield return null;
                }
                MessageExchanger.SendToUI("redraw_syncingview=enable:false");
                Native.instance.Share("This is my record in ASTRAL, check this game out.", "http://www.game-studio.example", "astralsharing.jpg");
            }
        }


        #endregion

        #region 进入游戏内环节
        /// <summary>
        /// Sets up a run in scene '1'. It reloads the per-run tables, loads the level for the
        /// current mode, starts the music and sky, preloads what the level needs, spawns the
        /// selected hero, registers the spells it can cast, applies quality settings, draws the HUD
        /// and starts the plot for story and epic runs.
        /// </summary>
        void Init_MainGame()
        {
            //初始化对象
            if (groundList == null)
            {
                groundList = new Dictionary<string, PELVITIXNode_Ground>();
                LoadConfig(path + "GroundConfig.pelvitix", HandlerGroundConfig);
            }
            if (enemyList == null)
            {
                enemyList = new Dictionary<int, PELVITIXNode_Enemy>();
                LoadConfig(path + "EnemyConfig.pelvitix", HandlerEnemyConfig);
            }
            if (collectionList == null)
            {
                collectionList = new List<PELVITIXNode_Collection>();
                LoadConfig(path + "CollectiveItemConfig.pelvitix", HandlerCollectionConfig);
            }
            if (footstepsList == null)
            {
                footstepsList = new List<PELVITIXNode_FootSteps>();
                LoadConfig(path + "FootStepsConfig.pelvitix", HandlerFootStepsConfig);
            }

            switch (curGameMode)
            {
                case GameMode.Endless:
                    // Endless mode picks star 1, 2 or 3 at random, since the int form of
                    // Random.Range leaves out its maximum, and always uses level 0.
                    curStarID = UnityEngine.Random.Range(1, 4);
                    curLevelID = 0;
                    GroundController.instance.Load(curStarID, curLevelID, curGameMode);
                    break;
                case GameMode.MakerTest:
                    GroundController.instance.LoadFromMaker();
                    break;
                case GameMode.Epic:
                    // Plot files are bundled resources named by mode, star and level, for example
                    // 'Plots/Story_2_3'.
                    LoadPlot("Plots/Epic_" + curStarID.ToString() + "_" + curLevelID.ToString());
                    GroundController.instance.Load(curStarID, curLevelID, curGameMode);
                    break;
                case GameMode.Story:
                    LoadPlot("Plots/Story_" + curStarID.ToString() + "_"  + curLevelID.ToString());
                    GroundController.instance.Load(curStarID, curLevelID, curGameMode);
                    break;
            }


            ResourcesRegister.Regist<GameObject>("MusicPrefab", "AudioPrefab/Music_" + curStarID);
            GameObject music = GameObject.Instantiate((ResourcesRegister.GetOrigin("MusicPrefab")) as GameObject) as GameObject;
            music.tag = "Music";

            SkyController.instance.ChangeSky(GroundController.instance.curStarID, "Skys/Sky_" + GroundController.instance.curStarID.ToString(), "Skys/Cloud_" + GroundController.instance.curStarID.ToString());
            SkyController.instance.ChangeCloudSpeed(2);

            // The level load fills these id lists, and only the listed enemies, items and
            // footsteps are preloaded.
            if(GroundController.instance.requiredEnemyIds != null)
            {
                EnemyContainer.instance.LoadEnemiesIntoMemory(GroundController.instance.requiredEnemyIds);
            }
            if (GroundController.instance.requiredItemIds != null)
            {
                CollectiveItemContainer.instance.LoadItemsIntoMemory(GroundController.instance.requiredItemIds);
            }
            if(GroundController.instance.requiredFootstepIds != null)
            {
                FootStepContainer.instance.LoadFootStepsIntoMemory(GroundController.instance.requiredFootstepIds);
            }

            GroundController.instance.PlaceSomeGroundForBegining();

            AdvancedSpriteContainer.RegistSprite("Sprites/BuffIcons");

            PELVITIXNode_Hero hero = instance.heroList.GetValueWithKey(curSelectedHeroID);
            Player.selectedPlayerID = hero.id;
            ResourcesRegister.Regist<GameObject>("Player", "Players/" + hero.prefab);
            playerObject = (ResourcesRegister.GetCopy("Player")) as GameObject;

            AdvancedSpriteContainer.RegistSprite("Sprites/SingleHeads/face_" + hero.icon);

            // An armor id of 0 means no armor: no armor spell is registered and the spell button
            // is disabled further down.
            int targetArmorID = hero.armorID;
            if (targetArmorID != 0)
            {
                PELVITIXNode_Armor inser = armorList.GetValueWithKey(hero.armorID);
                spellList[inser.spellID].Regist();
            }
            // The revive spells are always registered, so a resurrection can cast them during the
            // run.
            RegistPublicSpells();

            spellList[0].Regist(toWriteCount);
            CameraController.instance.CurrentStatesIndex = CameraController.GetStatesIndex(0, GroundController.instance.curStarID);

            // Shadows are possible only on star 1 and only with the 'Shadow' setting at 1; the
            // shader LOD cap follows the same choice, 600 with shadows and 300 without.
            bool shadow = curStarID == 1 ? true : false;

            Light c_sun = GameObject.FindWithTag("Light").GetComponent<Light>();
            if (shadow && GameSetting.GetValue("Shadow") == 1)
            {
                c_sun.enabled = true;
                Shader.globalMaximumLOD = 600;
            }
            else
            {
                c_sun.enabled = false;
                Shader.globalMaximumLOD = 300;
            }

            if (GameSetting.GetValue("Screen Effect") == 1)
            {
                Incoming.PostEffect.MobileGrayScale.AttachToMainCamera();
            }
            if (EasyTouch.instance != null)
            {
                // The swipe tolerance is the cosine of the configured angle. Example: 30 degrees
                // gives about 0.87.
                float scale = Mathf.Cos(GameSetting.GetValue("Swipe Angle") * Mathf.Deg2Rad);
                EasyTouch.SetSwipeTolerance(scale);
            }

            MessageExchanger.SendToUI("redraw_head=0_name:" + hero.name + ";face:face_" + hero.icon);
            MessageExchanger.SendToUI("redraw_head=1_face:@;shield:0;curshield:0;health:0;curhealth:0");
            if (hero.armorID == 0)
            {
                MessageExchanger.SendToUI("redraw_spellbutton=0_enable:false");
            }
            else
            {
                MessageExchanger.SendToUI("redraw_spellbutton=0_enable:true;sprite:armoricon");
            }
            MessageExchanger.SendToUI("redraw_spellbutton=1_enable:false");

            //加载道具和飞行器
            {
                // Each goods item the player owns registers its attached spell and appears as an
                // in-run shop item with its count.
                Dictionary<int, PELVITIXNode_Goods>.Enumerator e = goodsList.GetDictionaryEnumerator();
                while (e.MoveNext())
                {
                    PELVITIXNode_Goods node = e.Current.Value;
                    if(node.curCount > 0)
                    {
                        spellList[node.attachedSpell].Regist();
                        MessageExchanger.SendToUI("add_shopitem=sprite:" + node.icon + ";count:" + node.curCount + ";id:" + node.id);
                    }
                }
            }

            // Only story and epic runs have a plot; LoadPlot ran for them above.
            if (curGameMode == GameMode.Epic || curGameMode == GameMode.Story)
            {
                BeginPlot();
            }
            // Revive prices start over for each run.
            curResurrectCount = 0;

            
            Player.canMove = true;
            //任务的检查
            GiftizMissionListener.instance.BeginListen();
        }

        /// <summary>
        /// Tears the run down before the scene changes: mission listening, music, screen effects
        /// and the plot stop; the per-run containers are emptied and their statics nulled; the
        /// hero's level and experience are copied from the player and saved; friendly AIs, ground
        /// and every spell registration are removed; and the per-run tables are set to null so the
        /// next run reloads them.
        /// </summary>
        void Unload_MainGame()
        {
            GiftizMissionListener.instance.StopListen();

            GameObject musicObject = GameObject.FindWithTag("Music");
            MasterAudio.RemoveCustomEventReceiver(musicObject.GetComponent<EventSounds>());
            MasterAudio.StopAllPlaylists();
            GameObject.DestroyImmediate(musicObject);
            ResourcesRegister.UnRegist("MusicPrefab");

            Incoming.PostEffect.MobileGrayScale.Dettach();
            StopPlot();

            // On a restart or next level the armor icon is kept for the reloaded run.
            if (!isToReload)
            {
                AdvancedSpriteContainer.UnloadTempSprite("armoricon");
            }

            InputController.instance.LockAll();
            EnemyContainer.instance.UnloadEnemiesFormMemory();
            EnemyContainer.instance = null;
            CollectiveItemContainer.instance.UnloadAll();
            CollectiveItemContainer.instance = null;
            FootStepContainer.instance.UnRegistAll();
            FootStepContainer.instance = null;

            Player.instance.RemoveBuff();
            // Progress is copied from Player before the player object is destroyed further down.
            PELVITIXNode_Hero hero = heroList.GetValueWithKey(Player.selectedPlayerID);
            hero.curExp = Player.instance.curExp;
            hero.level = Player.instance.Level;
            instance.Save(SavingCommand.Hero, Player.selectedPlayerID, hero.level, hero.curExp, hero.armorID);
            Destroy(playerObject);
            ResourcesRegister.UnRegist("Player");

            if (FriendlyAI.curAIs != null && FriendlyAI.curAIs.Count > 0)
            {
                // The keys are copied first because removing entries while enumerating the
                // dictionary would throw.
                string[] aiKeys = new string[FriendlyAI.curAIs.Count];
                FriendlyAI.curAIs.Keys.CopyTo(aiKeys, 0);
                for (int i = 0; i < aiKeys.Length; i++)
                {
                    FriendlyAI.curAIs[aiKeys[i]].DeleteThisAI();
                    FriendlyAI.curAIs.Remove(aiKeys[i]);
                }
            }

            GroundController.instance.UnloadWhenGameEnd();
            GroundController.instance = null;

            foreach (PELVITIXNode_Spell spell in spellList.Values)
            {
                spell.UnRegist(true);
            }

            playerObject = null;
            enemyList.Clear();
            enemyList = null;
            groundList.Clear();
            groundList = null;
            collectionList.Clear();
            collectionList = null;
            footstepsList.Clear();
            footstepsList = null;
        }

        /// <summary>
        /// Freezes time through TimeController and shows the pause report; Handle_GameResume undoes
        /// both.
        /// </summary>
        void Handle_GamePause()
        {
            TimeController.instance.ChangeTimeScale(0);
            MessageExchanger.SendToUI("redraw_report=pause");
            MessageExchanger.SendToUI("redraw_report=enable");
        }
        void Handle_GameResume()
        {
            TimeController.instance.ChangeTimeScale(1);
            MessageExchanger.SendToUI("redraw_report=disable");
        }
        /// <summary>
        /// A story or epic run is charged only once it has ended in victory or defeat, an endless
        /// run only while it has not, and endless energy makes any restart free. Short of energy, a
        /// recharge is offered that adds energy and tries again. Otherwise the energy save is
        /// updated, the player is stopped and made invincible, and scene '1' reloads after one
        /// second with isToReload set.
        /// </summary>
        void Handle_GameRestart()
        {
            int ecost = 0;
            if (GameStateController.instance.currentGameState == GameState.Victory || GameStateController.instance.currentGameState == GameState.Defeated)
            {
                if (curGameMode == GameMode.Story)
                {
                    ecost = playCost_Normal;
                }
                else if (curGameMode == GameMode.Epic)
                {
                    ecost = playCost_Epic;
                }
            }
            else if (curGameMode == GameMode.Endless)
            {
                ecost = playCost_Endless;
            }

            if (endlessEnergy)
            {
                ecost = 0;
            }

            if (ecost > playTime)
            {
                int price = quickchargeCount * energyChargePrice;
                MessageExchanger.SendToUI("show_window=title:Error;message:Energy is insufficient. You can either take some reset or spend <color=#FB6362FF>" + price + "</color> star crystals for <color=#FB6362FF>" + quickchargeCount + "</color> energy.;yes:Purchase;no:Go back");
                MessageExchanger.AttachWindowDelegateYes(() =>
                {
                    if (CheckMoney(Currency.supergold, price))
                    {
                        MasterAudio.PlaySoundAndForget("CrystalCosume");
                        ChangeMoney(Currency.supergold, -price);
                        // Energy is added straight to playTime here, not through an 'addplaytime'
                        // command, and the recursive call runs the cost check again.
                        playTime += quickchargeCount;
                        Handle_GameRestart();
                    }
                    else
                    {
                        MessageExchanger.SendToUI("show_window=title:Error;message:Star Crystals are insufficient. You only have <color=#FB6362FF>" + crystal + "</color> star crystals.;yes:Go back");
                        MessageExchanger.AttachWindowDelegateYes(Handle_BackToStartMenu);
                    }
                });
                MessageExchanger.AttachWindowDelegateNo(Handle_BackToStartMenu);
            }
            else
            {
                playTime -= ecost;
                Save(SavingCommand.PlayTime, DateTime.Now, playTime, 0);
                isToReload = true;

                MessageExchanger.SendToUI("loading=any");
                TimeController.instance.ChangeTimeScale(1);
                Player.instance.speed = 0;
                Player.instance.isInvincibleFromWall = true;
                Player.instance.isInvincible = true;
                Player.instance.PauseJump();

                InvokeController.Call("goplay", 1f, () =>
                {
                    OnLevelAboutToLoad();

                    LoadingController.LoadSence("1", false);
                });
            }
        }
        /// <summary>
        /// Handles the 'end' command. It reports the distance run and multiplies collected gold by
        /// the player's gold multiplier, truncating, so 201 gold at 1.5 becomes 301. It then shows
        /// the result report and, for story and epic runs, pays out gold and crystal, keeps the
        /// best score and star count for the level and saves the chapter.
        /// </summary>
        void Handle_GameEnd()
        {
            //游戏在结束时触发任务的检查
            if (OnRanDistance != null)
            {
                OnRanDistance((int)Player.instance.AtDistance);
            }

            //金币的变化

            StatisticsController.instance.goldCollected = (int)(StatisticsController.instance.goldCollected * Player.instance.goldMult);

            switch (curGameMode)
            {
                case GameMode.Endless:
                case GameMode.MakerTest:
                    // Endless and maker test runs only show a report; nothing is paid out or saved
                    // here.
                    MessageExchanger.SendToUI("redraw_report=endless_score:" + StatisticsController.instance.score
                        + ";record:" + 900000
                          + ";gold:" + StatisticsController.instance.goldCollected
                        + ";crystal:" + StatisticsController.instance.crystalCollected
                        + ";stars:" + StatisticsController.instance.starCount
                        + ";evaluation:TEST");
                    MessageExchanger.SendToUI("redraw_report=enable");
                    break;
                case GameMode.Story:
                case GameMode.Epic:
                    PELVITIXNode_Chapter chapter = chapterList.GetValueWithKey(curStarID);
                    // A run counts as lost when the player's HP is at or below 0. The goldmult
                    // field shows the bonus above 1 as a percentage, for example 0.25 as 25.0 %.
                    if (Player.instance.curHp <= 0) //Loose!
                    {
                        MessageExchanger.SendToUI("redraw_report=loose_score:" + StatisticsController.instance.score
                        + ";record:" + chapter.GetRecord(curLevelID, curGameMode)
                        + ";gold:" + StatisticsController.instance.goldCollected
                           + ";crystal:" + StatisticsController.instance.crystalCollected
                        + ";stars:" + StatisticsController.instance.starCount
                        + ";evaluation:DEAD"
                        + ";goldmult:" + (Player.instance.goldMult - 1).ToString("p1")
                        );
                        MessageExchanger.SendToUI("redraw_report=enable");
                    }
                    else //Win!
                    {
                        // Star counts 1, 2 and 3 have their own labels; 0 or any other count falls
                        // to the default label.
                        string eva;
                        switch (StatisticsController.instance.starCount)
                        {
                            case 1:
                                eva = "NOT BAD";
                                break;
                            case 2:
                                eva = "COOL";
                                break;
                            case 3:
                                eva = "EXCELLENT";
                                break;
                            default:
                                eva = "POOL";
                                break;
                        }
                        MessageExchanger.SendToUI("redraw_report=win_score:" + StatisticsController.instance.score
                        + ";record:" + chapter.GetRecord(curLevelID, curGameMode)
                        + ";gold:" + StatisticsController.instance.goldCollected
                        + ";originalgold:" + (StatisticsController.instance.goldCollected - StatisticsController.instance.goldRewarded)
                          + ";crystal:" +StatisticsController.instance.crystalCollected
                        + ";originalcrystal:" + (StatisticsController.instance.crystalCollected - StatisticsController.instance.crystalRewarded)
                        + ";stars:" + StatisticsController.instance.starCount
                        + ";evaluation:" + eva
                        + ";goldmult:" + (Player.instance.goldMult - 1).ToString("p1"));

                        MessageExchanger.SendToUI("redraw_report=animation");
                        if (chapter.isLastLevel(curLevelID))
                        {
                            MessageExchanger.SendToUI("redraw_report=_lastlevel:true");
                        }
                    }
                    // Payouts go through ChangeMoney, which redraws, buffers the save and raises
                    // the currency events; won and lost runs are both paid.
                    if (StatisticsController.instance.goldCollected > 0)
                    {
                        ChangeMoney(Currency.gold, StatisticsController.instance.goldCollected);
                    }
                    if (StatisticsController.instance.crystalCollected > 0)
                    {
                        ChangeMoney(Currency.supergold, StatisticsController.instance.crystalCollected);
                    }

                    // The score record is updated on any end, won or lost; stars only on a win.
                    if (chapter.GetRecord(curLevelID, curGameMode) < StatisticsController.instance.score)
                    {
                        chapter.ChangeRecord(curLevelID, curGameMode, StatisticsController.instance.score);
                    }
                    if (StatisticsController.instance.starCount > 0 && Player.instance.curHp > 0)
                    {
                        // Example: a level saved with 1 star and finished with 3 raises
                        // OnNewStarCollected with 2 and stores 3.
                        int originalStarCount = chapter.GetStar(curLevelID, curGameMode);
                        if (originalStarCount < StatisticsController.instance.starCount)
                        {
                            if(OnNewStarCollected != null)
                            {
                                OnNewStarCollected(StatisticsController.instance.starCount - originalStarCount);
                            }

                            chapter.ChangeStar(curLevelID, curGameMode, StatisticsController.instance.starCount);
                        }
                    }

                    
                    chapterList.GetValueWithKey(curStarID).Save();
                    break;
            }
        }
        /// <summary>
        /// Saves the chapter, stops the player and makes it invincible, and after one second
        /// returns to the maker when testing a maker level, otherwise to the start menu.
        /// </summary>
        void Handle_BackToStartMenu()
        {
            PELVITIXNode_Chapter chapter = chapterList.GetValueWithKey(curStarID);

            chapter.Save();

            MessageExchanger.SendToUI("loading=any");
            TimeController.instance.ChangeTimeScale(1);
            Player.instance.speed = 0;
            Player.instance.isInvincibleFromWall = true;
            Player.instance.isInvincible = true;
            Player.instance.PauseJump();

            InvokeController.Call("goback", 1f, () =>
            {
                OnLevelAboutToLoad();
                if (curGameMode == GameMode.MakerTest)
                {
                    LoadingController.LoadSence("Maker", false);
                }
                else
                {
                    LoadingController.LoadSence("StartMenu", false);
                }
            });
        }
        /// <summary>
        /// Charges as for starting a story or epic level, then advances: past the chapter's last
        /// level it moves to level 1 of the next star. Example: at level 5 of star 2, which has 5
        /// levels, it goes on with star 3 level 1.
        /// </summary>
        void Handle_NextLevel()
        {
            int ecost = 0;
            if (curGameMode == GameMode.Story)
            {
                ecost = playCost_Normal;
            }
            else if (curGameMode == GameMode.Epic)
            {
                ecost = playCost_Epic;
            }

            if (endlessEnergy)
            {
                ecost = 0;
            }

            if (ecost > playTime)
            {
                int price = quickchargeCount * energyChargePrice;
                MessageExchanger.SendToUI("show_window=title:Error;message:Energy is insufficient. You can either take some reset or spend <color=#FB6362FF>" + price + "</color> star crystals for <color=#FB6362FF>" + quickchargeCount + "</color> energy.;yes:Purchase;no:Go back");
                MessageExchanger.AttachWindowDelegateYes(() =>
                {
                    if (CheckMoney(Currency.supergold, price))
                    {
                        MasterAudio.PlaySoundAndForget("CrystalCosume");
                        ChangeMoney(Currency.supergold, -price);
                        playTime += quickchargeCount;
                        Handle_NextLevel();
                    }
                    else
                    {
                        MessageExchanger.SendToUI("show_window=title:Error;message:Star Crystals are insufficient. You only have <color=#FB6362FF>" + crystal + "</color> star crystals.;yes:Go back");
                        MessageExchanger.AttachWindowDelegateYes(Handle_BackToStartMenu);
                    }
                });
                MessageExchanger.AttachWindowDelegateNo(Handle_BackToStartMenu);
            }
            else
            {
                playTime -= ecost;
                Save(SavingCommand.PlayTime, DateTime.Now, playTime, 0);
                isToReload = true;

                PELVITIXNode_Chapter chapter = chapterList.GetValueWithKey(curStarID);
                if (curLevelID == chapter.LevelCount)
                {
                    curStarID++;
                    curLevelID = 1;
                }
                else
                {
                    curLevelID++;
                }
                MessageExchanger.SendToUI("loading=any");
                InvokeController.Call("goplay", 1f, () =>
                {
                    OnLevelAboutToLoad();

                    LoadingController.LoadSence("1", true);
                }, true);

            }
        }
        /// <summary>
        /// Uses one owned item: its count drops by one and is saved, the player casts its attached
        /// spell at level 0, and the item bar is hidden.
        /// </summary>
        void Handle_ShopClick(int _goodsID)
        {
            PELVITIXNode_Goods node = goodsList.GetValueWithKey(_goodsID);
            node.curCount--;

            Save(SavingCommand.Goods, node.id, node.curCount);

            Player.instance.CastSpell(node.attachedSpell, 0);

            MessageExchanger.SendToUI("redraw_shopitem=hide");
        }
        /// <summary>
        /// A crystal revive charges curResurrectPrice, read before Resurrect raises the count, so
        /// the first revive costs the formula's value at 0; the save is flushed at once. An ad
        /// revive shows a rewarded video when one is ready and revives in HandleShowResult. Without
        /// enough crystals, or with no ad ready, nothing happens.
        /// </summary>
        void Handle_Resurrect(bool _isbyCrystal)
        {
            if (_isbyCrystal)
            {
                int price = curResurrectPrice;
                if (CheckMoney(Currency.supergold, price))
                {
                    ChangeMoney(Currency.supergold, -price);
                    MasterAudio.PlaySound("CrystalCosume");
                    instance.Flush();
                    MessageExchanger.SendToUI("redraw_resurrectpanel=enable:false");
                    MessageExchanger.SendToSystem("resume");
                    GoResurrect();
                }
            }
            else
            {
                //赚钱的广告
                if(Advertisement.IsReady("rewardedVideo"))
                {
                    ShowOptions options = new ShowOptions();
                    options.resultCallback = HandleShowResult;
                    Advertisement.Show("rewardedVideo",options );
                    MessageExchanger.SendToUI("redraw_syncingview=enable:true");
                } 

            }

         
        }

        /// <summary>
        /// Only a fully watched ad revives; a skipped or failed ad shows the same dialog and leaves
        /// the player dead.
        /// </summary>
        void HandleShowResult(ShowResult result)
        {
            MessageExchanger.SendToUI("redraw_syncingview=enable:false");
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    MessageExchanger.SendToSystem("resume");
                    MessageExchanger.SendToUI("redraw_resurrectpanel=enable:false");
                    GoResurrect();
                    break;
                case ShowResult.Skipped:
                    //广告被跳过
                    Debug.Log("The ad was skipped before reaching the end.");
                    MessageExchanger.SendToUI("show_window=title:无法复活;message:您并没有完整观看该广告;yes:OK");
                    break;
                case ShowResult.Failed:
                    //广告播出失败
                    Debug.LogError("The ad failed to be shown.");
                    MessageExchanger.SendToUI("show_window=title:无法复活;message:您并没有完整观看该广告;yes:OK");
                    break;
            }
        }

        /// <summary>
        /// Rolls back unless a boss exists and is still alive, in which case the boss's
        /// resurrectMethod decides.
        /// </summary>
        private void GoResurrect()
        {
            if (!Enemy.doesBossExist || Enemy.isBossDead)
            {
                Resurrect(ResurrectMethod.RollBack, 0);
            }
            else
            {
                Resurrect(((Boss)EnemyContainer.instance.curBoss).resurrectMethod, 0);
            }
        }

        /// <summary>
        /// The argument is 'key:value' pairs separated by ';', so splitting on both characters
        /// gives alternating keys and values. Only 'state:pause' is handled, and it stops the plot.
        /// </summary>
        void HandlePlot(string _command)
        {
            Debug.Log("Stop Plot");
            string[] cmds = _command.Split(';', ':');
            for (int i = 0; i < cmds.Length; i += 2)
            {
                switch (cmds[i])
                {
                    case "state":
                        if (cmds[i + 1] == "pause")
                        {
                            instance.StopPlot();
                        }
                        break;
                }
            }
        }

        #endregion

        #region 制作器内模块
        void Init_Maker()
        {

        }

        void Unload_Maker()
        {

        }

        /// <summary>
        /// Starts a maker test run of the given star id in MakerTest mode, which Init_MainGame
        /// loads from the maker.
        /// </summary>
        public void Handle_GoTest(string commands)
        {
            OnLevelAboutToLoad();
            curStarID = int.Parse(commands);
            curGameMode = GameMode.MakerTest;
            LoadingController.LoadSence("1", true);

        }

        public void Handle_QuitMaker()
        {
            OnLevelAboutToLoad();
            LoadingController.LoadSence("StartMenu", true);
        }

        #endregion
        #endregion



        #region 函数句柄路由

        /// <summary>
        /// Must run before every scene load. It cancels every pending delayed call, stops task
        /// listeners, runs the unload for the scene being left, releases resources and sprites,
        /// drops the UI controller reference and flushes buffered save entries, so no state of the
        /// old scene reaches the new one and no buffered save is lost.
        /// </summary>
        void OnLevelAboutToLoad()
        {
            InvokeController.RemoveAll();

            UnloadCurListeningTasks();

            // The scene being left is still the loaded one at this point, so its name picks the
            // unload step.
            string levelName = Application.loadedLevelName;
            switch (levelName)
            {
                case "FileCheck":
                    break;
                case "Login":
                    Unload_Login();
                    break;
                case "StartMenu":
                    Unload_StartMenu();
                    // The first-run flag lasts until the player leaves the start menu for the
                    // first time.
                    if (isFirstTimeInitGame)
                    {
                        isFirstTimeInitGame = false;
                    }
                    break;
                case "1":
                    Unload_MainGame();
                    break;
                case "Maker":
                    Unload_Maker();
                    break;
            }
            ResourcesRegister.AutoRelease();
            AdvancedSpriteContainer.UnRegistAll();
            UIController.instance = null;
            UiBackspaceKey.Clear();
            // Flushing comes last so that entries buffered by the unload steps above, such as the
            // hero save in Unload_MainGame, reach the file.
            Flush();
        }

        /// <summary>
        /// Called by Unity after each scene load, and by Start for the first scene. It picks the
        /// command handler for the scene and runs its setup; task listening starts again only in
        /// the start menu and the run scene. isToReload is cleared last, after Init_MainGame has
        /// run.
        /// </summary>
        void OnLevelWasLoaded()
        {
            string levelName = Application.loadedLevelName;
            
            switch (levelName)
            {
                case "FileCheck":
                    ReceiveCommandHandler = null;
                    isAtMainGame = false;
                    Init_FileCheck();
                    break;
                case "Login":
                    isAtMainGame = false;
                    ReceiveCommandHandler = HandleCommand_LoginPage;
                    Init_Login();
                    break;
                case "StartMenu":
                    isAtMainGame = false;
                    ReceiveCommandHandler = HandleCommand_StartMenu;
                    Init_StartMenu();
                    LoadListeningTasks();
                    break;
                case "1":
                    isAtMainGame = true;
                    ReceiveCommandHandler = HandleCommand_MainGame;
                    Init_MainGame();
                    LoadListeningTasks();
                    break;
                case "Maker":
                    ReceiveCommandHandler = HandleCommand_Maker; 
                    isAtMainGame = false;
                    Init_Maker();
                    break;
                default:
                    ReceiveCommandHandler = null;
                    break;
            }

            isToReload = false;
        }
        /// <summary>
        /// Dispatches run commands of the form 'name=argument'.
        /// </summary>
        public void HandleCommand_MainGame(string _command)
        {
            string[] commandList = _command.Split('=');
            switch (commandList[0])
            {
                case "abouttoload":
                    OnLevelAboutToLoad();
                    break;
                case "pause":
                    Handle_GamePause();
                    break;
                case "resume":
                    Handle_GameResume();
                    break;
                case "end":
                    Handle_GameEnd();
                    break;
                case "restart":
                    Handle_GameRestart();
                    break;
                case "back":
                    Handle_BackToStartMenu();
                    break;
                case "next":
                    Handle_NextLevel();
                    break;
                case "window_yes":
                    // The yes handler is copied and the delegates cleared before it runs, so it
                    // can attach a new yes handler for a follow-up window, as the purchase prompts
                    // in Handle_GameRestart and Handle_NextLevel do, without that handler being
                    // wiped afterwards.
                    Action yesHandler = WindowClickedYesHandler;
                    ClearWindowDelegates();
                    if (yesHandler != null)
                    {
                        yesHandler();
                    }
                    break;
                case "window_no":
                    if (WindowClickedNoHandler != null)
                    {
                        WindowClickedNoHandler();
                    }
                    ClearWindowDelegates();
                    break;
                case "window_clicked":
                    if (WindowClickedIndexHandler != null)
                    {
                        WindowClickedIndexHandler(int.Parse(commandList[1]));
                    }
                    ClearWindowDelegates();
                    break;
                case "spell_click":
                    // Spell and shop clicks are ignored without a player, or once the run is lost,
                    // the player is dead or the run is won.
                    if (Player.instance != null && GameStateController.instance.currentGameState != GameState.Defeated && GameStateController.instance.currentGameState != GameState.PlayerDead && GameStateController.instance.currentGameState != GameState.Victory)
                    {
                        int _index = int.Parse(commandList[1]);
                        // Button 0 is the armor spell; any other button casts the hero's extra
                        // spell at that position, at the player's level.
                        if (_index == 0)
                        {
                            Player.instance.CastArmorSpell();
                        }
                        else
                        {
                            int spellID = Player.instance.extraSpellList[_index];
                            PELVITIXNode_Spell node = spellList[spellID];
                            if (node.valueType == SpellNode.ValueType.Summon)
                            {
                                // The summon listener is attached only around this cast, so only
                                // summons made by this cast are routed to the player.
                                SpellNode.OnEnemyWasSummonedBySpell += Player.instance.OnPlayerSummon;
                                Player.instance.CastSpell(spellID, Player.instance.Level);
                                SpellNode.OnEnemyWasSummonedBySpell -= Player.instance.OnPlayerSummon;
                            }
                            else
                            {
                                Player.instance.CastSpell(spellID, Player.instance.Level);
                            }

                            // State spells mark the button active; other spells with a cooldown
                            // formula show its value at the player's level.
                            if (node.valueType == SpellNode.ValueType.State)
                            {
                                MessageExchanger.SendToUI("redraw_spellbutton=" + _index + "_" + "active: true");
                            }
                            else if(node.cdTime != null)
                            {
                                MessageExchanger.SendToUI("redraw_spellbutton=" + _index + "_" + "cd:" + node.cdTime.GetValue(Player.instance.Level));
                            }

                            break;
                        }
                    }
                    break;
                case "shop_click":
                    if (Player.instance != null && GameStateController.instance.currentGameState != GameState.Defeated && GameStateController.instance.currentGameState != GameState.PlayerDead && GameStateController.instance.currentGameState != GameState.Victory)
                    {
                        int itemId = int.Parse(commandList[1]);
                        Handle_ShopClick(itemId);
                    }
                    break;
                case "resurrect":
                    // 'resurrect=crystal' pays with crystals; any other argument uses an ad.
                    if(commandList[1] == "crystal")
                    {
                        Handle_Resurrect(true);
                    }
                    else
                    {
                        Handle_Resurrect(false);
                    }
                    break;
                case "plot":
                    HandlePlot(commandList[1]);
                    break;
            }
        }

        public void HandleCommand_Maker(string _command)
        {
            string[] commandList = _command.Split('=');
            switch (commandList[0])
            {
                case "abouttoload":
                    OnLevelAboutToLoad();
                    break;
                case "go_play":
                    Handle_GoTest(commandList[1]);
                    break;
                case "go_back":
                    Handle_QuitMaker();
                    break;
            }
        }

        /// <summary>
        /// Dispatches start menu commands of the form 'name=argument'. Most arguments are list
        /// positions handed to the Handle_ methods.
        /// </summary>
        public void HandleCommand_StartMenu(string _command)
        {
            string[] commands = _command.Split('=');
            switch (commands[0])
            {
                case "abouttoload":
                    OnLevelAboutToLoad();
                    break;
                case "buy_armor":
                    Handle_BuyArmor(commands[1]);
                    break;
                case "upgrade_armor":
                    Handle_UpgradeArmor(commands[1]);
                    break;
                case "upgrade_armor_spell":
                    Handle_UpgradeArmorSpell(commands[1]);
                    break;
                case "buy_goods":
                    Handle_BuyGoods(commands[1]);
                    break;
                case "buy_bank":
                    Handle_BuyBank(commands[1]);
                    break;
                case "get_reward_dailytask":
                    Handle_GetRewardDailyTask(commands[1]);
                    break;
                case "get_reward_leveltask":
                    Handle_GetRewardLevelTask(commands[1]);
                    break;
                case "get_reward_eventtask":
                    Handle_GetRewardEventTask(commands[1]);
                    break;
                case "get_reward_achievement":
                    Handle_GetRewardAchievement(commands[1]);
                    break;
                case "change_armor":
                    Handle_ChangeArmor(commands[1]);
                    break;
                case "buy_hero":
                    Handle_BuyHero(commands[1]);
                    break;
                case "select_hero":
                    Handle_SelectHero(commands[1]);
                    break;
                case "go_play":
                    Handle_GoPlay(commands[1]);
                    break;
                case "go_back":
                    Handle_GoBack();
                    break;
                case "window_yes":
                    if (WindowClickedYesHandler != null)
                    {
                        WindowClickedYesHandler();
                    }
                    ClearWindowDelegates();
                    break;
                case "window_no":
                    if (WindowClickedNoHandler != null)
                    {
                        WindowClickedNoHandler();
                    }
                    ClearWindowDelegates();
                    break;
                case "window_clicked":
                    if (WindowClickedIndexHandler != null)
                    {
                        WindowClickedIndexHandler(int.Parse(commands[1]));
                    }
                    ClearWindowDelegates();
                    break;
                case "begin_education":
                    Handle_Education(commands[1]);
                    break;
                // 'addplaytime=amount_flag' adds a signed amount unless endless energy is on, and
                // flag 'true' also redraws the regeneration bar. The energy entry is saved with
                // the current time either way.
                case "addplaytime":
                    if (!endlessEnergy)
                    {
                        string[] param = commands[1].Split('_');
                        playTime += int.Parse(param[0]);
                        MessageExchanger.SendToUI("redraw_playtime=" + playTime + '_' + maxPlayTime);

                        if (param[1] == "true")
                        {
                            if (playTime >= maxPlayTime)
                            {
                                MessageExchanger.SendToUI(("redraw_playtimeprogress=0_0"));
                            }
                            else
                            {
                                MessageExchanger.SendToUI("redraw_playtimeprogress=0_" + 0.016666668f);
                            }
                        }
                    }
                    Save(SavingCommand.PlayTime, DateTime.Now, playTime, 0);
                    break;
                case "buyplaytime":
                    Handle_BuyPlayTime();
                    break;
                case "tester":
                    // Pending entries are dropped, so the deleted save is rebuilt only from the
                    // default entries before the app quits.
                    toWrite.Clear();
                    if (commands[1] == "reset")
                    {
                        File.Delete(path + "SaveFile.pelvitix");
                        CrateDefaultSaveFile(false);
                        Application.Quit();
                    }
                    else if (commands[1] == "cheat")
                    {
                        File.Delete(path + "SaveFile.pelvitix");
                        CrateDefaultSaveFile(true);
                        Application.Quit();
                    }
                    break;
                case "switchmode":
                    if (commands[1] == "endless")
                    {
                        curGameMode = GameMode.Endless;
                    }
                    else if (commands[1] == "epic")
                    {
                        // Epic mode needs canPlayEpicMode. When it is refused, the level window
                        // switches back to normal and the mode stays as it was; any argument other
                        // than 'endless' or 'epic' selects story.
                        if(!canPlayEpicMode)
                        {
                            MessageExchanger.SendToUI("show_window=title:Error;message:Must complete all the normal missions before trying hero mode.;yes:OK");
                            MessageExchanger.SendToUI("show_levelwindow=switchtonormal");
                        }
                        else
                        {
                            curGameMode = GameMode.Epic;
                        }
                        
                    }
                    else
                    {
                        curGameMode = GameMode.Story;
                    }
                    break;
                case "comment":
                    Handle_Comment(commands[1]);
                    break;
                case "share":
                    StartCoroutine(HandleShare(commands[1]));
                    break;   
                case "openweb":
                    if(Native.instance != null)
                    {
                        StringBuilder sb = new StringBuilder();
                        // Splitting on '=' cut apart any URL that contains '=', so every piece
                        // after the command name is joined again with '='.
                        for (int i = 1; i < commands.Length; i++)
                        {
                            if (i > 1)
                                sb.Append('=');
                            sb.Append(commands[i]);
                        }

                        Native.instance.OpenURL(sb.ToString());
                    }
                    break;
                case "restore":
                    if (Native.instance != null)
                    {
                        // OnBuyResultReturned only hides the syncing view and unsubscribes itself;
                        // HandleBuy, hooked up in Init, applies the restored products.
                        Native.OnBuy += OnBuyResultReturned;
                        MessageExchanger.SendToUI("redraw_syncingview=enable:true");
                        Native.instance.Restore();
                    }
                    break;
            }
        }

        void OnBuyResultReturned(string _s)
        {
            Native.OnBuy -= OnBuyResultReturned;
            MessageExchanger.SendToUI("redraw_syncingview=enable:false");
        }
        #endregion


        #region 文件处理
        /// <summary>
        /// Turns a command and its parameters into a tag and a value and buffers them in toWrite;
        /// nothing reaches disk until ten distinct tags are pending or Flush runs. Per-id commands
        /// put the id in the tag and the rest in a '_'-prefixed value, so Hero with id 1, level 3,
        /// experience 40 and armor 0 becomes the line 'Hero:1_3_40_0'. Single-value commands use a
        /// tag ending in ':', such as 'Gold:'.
        /// </summary>
        public void Save(SavingCommand _command, params object[] _params)
        {
            string tag = null;
            string value = null;
            switch (_command)
            {
                case SavingCommand.Gold:
                    tag = "Gold:";
                    value = _params[0].ToString();
                    break;
                case SavingCommand.Crystal:
                    tag = "Supergold:";
                    value = _params[0].ToString();
                    break;
                case SavingCommand.ScoreEndless:
                    tag = "Score:";
                    value = _params[0].ToString();
                    break;
                case SavingCommand.Armor:
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[1].ToString());
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[2].ToString());
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[3].ToString());
                    tag = "Armor:" + _params[0].ToString();
                    value = stringBuilder.ToString();
                    break;
                case SavingCommand.Goods:
                    stringBuilder = new StringBuilder();
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[1].ToString());
                    tag = "Goods:" + _params[0].ToString();
                    value = stringBuilder.ToString();
                    break;
                case SavingCommand.EventTask:
                    stringBuilder = new StringBuilder();
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[1].ToString());
                    tag = "EventTask:" + _params[0].ToString();
                    value = stringBuilder.ToString();
                    break;
                case SavingCommand.DailyTask:
                    stringBuilder = new StringBuilder();
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[1].ToString());
                    tag = "DailyTask:" + _params[0].ToString();
                    value = stringBuilder.ToString();
                    break;
                case SavingCommand.LevelTask:
                    stringBuilder = new StringBuilder();
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[1].ToString());
                    tag = "LevelTask:" + _params[0].ToString();
                    value = stringBuilder.ToString();
                    break;
                case SavingCommand.Achievement:
                    stringBuilder = new StringBuilder();
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[1].ToString());
                    tag = "Achievement:" + _params[0].ToString();
                    value = stringBuilder.ToString();
                    break;
                case SavingCommand.Hero:
                    stringBuilder = new StringBuilder();
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[1].ToString());
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[2].ToString());
                    stringBuilder.Append('_');
                    stringBuilder.Append(_params[3].ToString());
                    tag = "Hero:" + _params[0].ToString();
                    value = stringBuilder.ToString();
                    break;
                case SavingCommand.Chapter:
                    tag = "Chapter:" + _params[0].ToString();
                    value = "_" + _params[1].ToString();
                    break;
                case SavingCommand.SelectHero:
                    tag = "SelectedHero:";
                    value = _params[0].ToString();
                    break;
                case SavingCommand.PlayTime:
                    tag = "PlayTime:";
                    // Times are stored as UTC file time, giving the line
                    // 'PlayTime:<filetime>_<energy>_<minute fraction>' that HandleSaveFiles parses
                    // back.
                    value = ((DateTime)_params[0]).ToFileTimeUtc() + "_" + _params[1] + "_" + _params[2];
                    break;
                case SavingCommand.AdsDate:
                    tag = "AdsDate:";
                    value = ((DateTime)_params[0]).ToFileTimeUtc().ToString();
                    break;
                case SavingCommand.Bank:
                    tag = "Bank:";
                    value = _params[0].ToString();
                    break;
            }

            // A repeated tag replaces the pending value, so only the latest value per tag is
            // written.
            if (toWrite.ContainsKey(tag))
            {
                toWrite[tag] = value;
            }
            else
            {
                toWrite.Add(tag, value);
            }
            if (toWrite.Count >= toWriteCount)
            {
                WriteSaveFile();
            }
        }
        /// <summary>
        /// Writes pending entries now; with none pending it does nothing.
        /// </summary>
        public void Flush()
        {
            WriteSaveFile();
        }
        /// <summary>
        /// Rebuilds the whole save: a header line, the pending entries, then every existing line
        /// that no pending entry replaces. The text is then DES-encoded, the file overwritten and
        /// the buffer cleared. An existing line is replaced when it starts with a pending tag that
        /// ends in ':' or is followed by '_'. Example: pending 'Hero:1' replaces 'Hero:1_2_10_0'
        /// but keeps 'Hero:12_5_0_0'.
        /// </summary>
        private void WriteSaveFile()
        {
            if (toWrite.Count == 0)
            {
                return;
            }

            string saveFileName = path + "SaveFile.pelvitix";

            byte[] bytes = null;

            int totalCount = toWrite.Count;
            string[] tags = new string[totalCount];
            string[] values = new string[totalCount];
            toWrite.Keys.CopyTo(tags, 0);
            toWrite.Values.CopyTo(values, 0);

            if (File.Exists(saveFileName))
            {
                StringBuilder stringBuilder = new StringBuilder(32);
                stringBuilder.Append("COMMAND:VALUES\r\n");
                for (int i = 0; i < totalCount; i++)
                {
                    stringBuilder.Append(tags[i]);
                    stringBuilder.Append(values[i]);
                    stringBuilder.Append("\r\n");
                }

                // The old file is read with PELVITIXReader, the same reader LoadConfig uses, and
                // its header line is skipped.
                StreamReader fileReader = PELVITIXReader.GetPELVITIXFile(saveFileName);
                fileReader.ReadLine();
                while (fileReader.Peek() != -1)
                {
                    string lineCommand = fileReader.ReadLine();
                    bool jump = false;

                    for (int i = 0; i < totalCount; i++)
                    {
                        if (lineCommand.StartsWith(tags[i], StringComparison.Ordinal) && (tags[i][tags[i].Length - 1] == ':' || (lineCommand.Length > tags[i].Length && lineCommand[tags[i].Length] == '_')))
                        {
                            jump = true;
                            break;
                        }
                    }

                    if (!jump)
                    {
                        stringBuilder.Append(lineCommand);
                        stringBuilder.Append("\r\n");
                    }
                }

                fileReader.Close();

                string outputContent = stringBuilder.ToString();
                bytes = Encoding.UTF8.GetBytes(outputContent);
            }
            else
            {
                // Without an existing file only the pending entries are written.
                StringBuilder stringBuilder = new StringBuilder(totalCount * 3 + 1);
                stringBuilder.Append("COMMAND:VALUES\r\n");
                for (int i = 0; i < totalCount; i++)
                {
                    stringBuilder.Append(tags[i]);
                    stringBuilder.Append(values[i]);
                    stringBuilder.Append("\r\n");
                }

                string outputContent = stringBuilder.ToString();
                bytes = Encoding.UTF8.GetBytes(outputContent);
            }

            Cryption.EncodingDES(ref bytes, 2);

            using (FileStream fs = new FileStream(saveFileName, FileMode.Create))
            {
                fs.Write(bytes, 0, bytes.Length);
                fs.Flush();
                fs.Close();
            }

            toWrite.Clear();
        }


        /// <summary>
        /// One remembered login: the account name and the hash that Cryption.EncodingMD5 made from
        /// its password.
        /// </summary>
        private struct AccountCache
        {
            public string account;
            public string passwordMD5;

            public AccountCache(string _account, string _passwordMD5)
            {
                this.account = _account;
                this.passwordMD5 = _passwordMD5;
            }
        }

        /// <summary>
        /// Kinds of save entry that Save understands; each one maps to one tag prefix in the save
        /// file.
        /// </summary>
        public enum SavingCommand
        {
            Gold = 0,
            Crystal = 1,
            ScoreEndless = 2,
            Armor = 3,
            Goods = 4,
            Hero = 5,
            EventTask = 6,
            DailyTask = 7,
            LevelTask = 8,
            Achievement = 9,
            Chapter = 10,
            SelectHero = 11,
            PlayTime = 12,
            AdsDate = 13,
            Bank = 14,
        }

        

        /// <summary>
        /// Task rows name their type in the third column; rows with any other type are ignored.
        /// </summary>
        void HandleTaskConfig(string _command)
        {
            string[] eachTable = _command.Split(':');
            switch (eachTable[2])
            {
                case "Daily":
                    PELVITIXNode_DailyTask node1 = new PELVITIXNode_DailyTask(eachTable);
                    dailyTasks.Add(node1.id, node1);
                    break;
                case "Event":
                    PELVITIXNode_EventTask node2 = new PELVITIXNode_EventTask(eachTable);
                    eventTasks.Add(node2.id, node2);
                    break;
                case "Level":
                    PELVITIXNode_LevelTask node3 = new PELVITIXNode_LevelTask(eachTable);
                    levelTasks.Add(node3.id, node3);
                    break;
                case "Achievement":
                    PELVITIXNode_Achievement node4 = new PELVITIXNode_Achievement(eachTable);
                    achievements.Add(node4.id, node4);
                    break;
            }
        }
        /// <summary>
        /// Item rows name their type in the second column; 'GoodsPackage' builds a goods node with
        /// the package flag set.
        /// </summary>
        void HandleItemConfig(string _command)
        {
            string[] eachTable = _command.Split(':');
            switch (eachTable[1])
            {
                case "Goods":
                    PELVITIXNode_Goods node1 = new PELVITIXNode_Goods(eachTable, false);
                    goodsList.Add(node1.id, node1);
                    break;
                case "GoodsPackage":
                    PELVITIXNode_Goods node11 = new PELVITIXNode_Goods(eachTable, true);
                    goodsList.Add(node11.id, node11);
                    break;
                case "Armor":
                    PELVITIXNode_Armor node2 = new PELVITIXNode_Armor(eachTable);
                    armorList.Add(node2.id, node2);
                    break;
                case "Bank":
                    PELVITIXNode_Bank node3 = new PELVITIXNode_Bank(eachTable);
                    bankList.Add(node3.id, node3);
                    break;
            }
        }
        /// <summary>
        /// The node constructors read the id from the row; ids must be unique, since Dictionary.Add
        /// throws on a duplicate key.
        /// </summary>
        void HandleSpellConfig(string _command)
        {
            string[] eachTable = _command.Split(':');
            PELVITIXNode_Spell node = new PELVITIXNode_Spell(eachTable);
            spellList.Add(node.id, node);
        }
        void HandleBuffConfig(string _command)
        {
            string[] eachTable = _command.Split(':');
            PELVITIXNode_Buff node = new PELVITIXNode_Buff(eachTable);
            buffList.Add(node.id, node);
        }
        void HandleChapterConfig(string _command)
        {
            string[] eachTable = _command.Split(':');
            PELVITIXNode_Chapter node = new PELVITIXNode_Chapter(eachTable);
            chapterList.Add(node.id, node);
        }
        void HandleHeroConfig(string _command)
        {
            string[] eachTable = _command.Split(':');
            PELVITIXNode_Hero node = new PELVITIXNode_Hero(eachTable);
            heroList.Add(node.id, node);
        }
        void HandlerGroundConfig(string _command)
        {
            string[] eachTable = _command.Split(':');
            PELVITIXNode_Ground node = new PELVITIXNode_Ground(eachTable);
            groundList.Add(node.key, node);
        }
        void HandlerEnemyConfig(string _command)
        {
            string[] eachTable = _command.Split(':');
            PELVITIXNode_Enemy node = new PELVITIXNode_Enemy(eachTable);
            enemyList.Add(node.id, node);
        }
        void HandlerCollectionConfig(string _command)
        {
            string[] eachTable = _command.Split(':');
            PELVITIXNode_Collection node = new PELVITIXNode_Collection(eachTable);
            // Collections and footsteps are kept in file order without keys.
            collectionList.Add(node);
        }
        void HandlerFootStepsConfig(string _command)
        {
            string[] eachTable = _command.Split(':');
            PELVITIXNode_FootSteps node = new PELVITIXNode_FootSteps(eachTable);
            footstepsList.Add(node);
        }
        /// <summary>
        /// Applies one save line of the form 'Tag:value' to the loaded tables and fields. Per-id
        /// lines are split on '_' and handed to the node with that id; a line whose id is not in
        /// the config is ignored. Currency lines also redraw the UI. It must run after the config
        /// tables are loaded.
        /// </summary>
        void HandleSaveFiles(string _command)
        {
            string[] eachTable = _command.Split(':');

            switch (eachTable[0])
            {
                case "DailyTask":
                    string[] _param7 = eachTable[1].Split('_');
                    PELVITIXNode_DailyTask node6 = dailyTasks.GetValueWithKey(int.Parse(_param7[0]));
                    if (node6 != null)
                    {
                        node6.LoadSaveInfos(_param7);
                    }
                    break;
                case "EventTask":
                    string[] _param8 = eachTable[1].Split('_');
                    PELVITIXNode_EventTask node7 = eventTasks.GetValueWithKey(int.Parse(_param8[0]));
                    if (node7 != null)
                    {
                        node7.LoadSaveInfos(_param8);
                    }
                    break;
                case "LevelTask":
                    string[] _param10 = eachTable[1].Split('_');
                    PELVITIXNode_LevelTask node9 = levelTasks.GetValueWithKey(int.Parse(_param10[0]));
                    if (node9 != null)
                    {
                        node9.LoadSaveInfos(_param10);
                    }
                    break;
                case "Achievement":
                    string[] _param11 = eachTable[1].Split('_');
                    PELVITIXNode_Achievement node10 = achievements.GetValueWithKey(int.Parse(_param11[0]));
                    if (node10 != null)
                    {
                        node10.LoadSaveInfos(_param11);
                    }
                    break;
                case "Goods":
                    string[] _param3 = eachTable[1].Split('_');
                    PELVITIXNode_Goods node2 = goodsList.GetValueWithKey(int.Parse(_param3[0]));
                    if (node2 != null)
                    {
                        node2.LoadSaveInfos(_param3);
                    }
                    break;
                case "Armor":
                    string[] _param4 = eachTable[1].Split('_');
                    PELVITIXNode_Armor node3 = armorList.GetValueWithKey(int.Parse(_param4[0]));
                    if (node3 != null)
                    {
                        node3.LoadSaveInfos(_param4);
                    }
                    break;
                case "Chapter":
                    string[] _param5 = eachTable[1].Split('_');
                    PELVITIXNode_Chapter node4 = chapterList.GetValueWithKey(int.Parse(_param5[0]));
                    if (node4 != null)
                    {
                        node4.LoadSaveInfos(_param5);
                    }
                    break;
                case "Hero":
                    string[] _param6 = eachTable[1].Split('_');
                    PELVITIXNode_Hero node5 = heroList.GetValueWithKey(int.Parse(_param6[0]));
                    if (node5 != null)
                    {
                        node5.LoadSaveInfos(_param6);
                    }
                    break;
                case "Gold":
                    gold = int.Parse(eachTable[1]);
                    UIController.instance.RecieveThisCommand("redraw_gold=" + eachTable[1]);
                    break;
                case "Supergold":
                    crystal = int.Parse(eachTable[1]);
                    UIController.instance.RecieveThisCommand("redraw_supergold=" + eachTable[1]);
                    break;
                case "Score":
                    UIController.instance.RecieveThisCommand("redraw_record=" + eachTable[1] + "_checking..%");
                    break;
                case "SelectedHero":
                    curSelectedHeroID = int.Parse(eachTable[1]);
                    // A saved id missing from the hero table falls back to hero 1.
                    if (!heroList.ContainsKey(curSelectedHeroID))
                    {
                        curSelectedHeroID = 1;
                    }
                    break;
                case "PlayTime":
                    string[] _param9 = eachTable[1].Split('_');
                    lastSaveDate = DateTime.FromFileTimeUtc(long.Parse(_param9[0])).ToUniversalTime();
                    TimeSpan seconds = DateTime.UtcNow - lastSaveDate;
                    int seconds1 = (int)seconds.TotalSeconds;
                    int record = int.Parse(_param9[1]);
                    float record1 = float.Parse(_param9[2]);

                    // Energy regenerates one point per whole minute since the stored time,
                    // carrying the leftover part of a minute in the third field. Example: 150
                    // seconds away with a stored fraction of 0.8 gives 2 minutes plus 0.5; 0.5 +
                    // 0.8 = 1.3 adds one more point, so 3 points are added and 0.3 is carried.
                    int totalMins = seconds1 / quickchargeCount;
                    float remainSecs = (float)(seconds1 % quickchargeCount) / 60;
                    totalMins += (int)((remainSecs + record1) / 1);
                    remainSecs = ((remainSecs + record1) % 1);

                    //处理存档出错导致的无限模式
                    if (record <= maxPlayTime)
                    {
                        // A stored value within the cap gets the regenerated points and is clamped
                        // to 0..maxPlayTime; a value above the cap, such as the default 360, is
                        // kept unchanged.
                        playTime = Mathf.Clamp(record + totalMins, 0, maxPlayTime);
                    }
                    else
                    {
                        playTime = record;
                    }

                    MessageExchanger.SendToUI("redraw_playtime=" + playTime + '_' + maxPlayTime);
                    if (playTime >= maxPlayTime)
                    {
                        MessageExchanger.SendToUI("redraw_playtimeprogress=0_0");
                    }
                    else
                    {
                        MessageExchanger.SendToUI("redraw_playtimeprogress=" + (remainSecs) + '_' + 0.016666668f);
                    }
                    // The entry is written again with now and the new fraction, so the same
                    // minutes are not counted again on the next load.
                    Save(SavingCommand.PlayTime, DateTime.Now, playTime, remainSecs);
                    break;
                case "AdsDate":
                    break;
                case "Bank":
                    // A bank line sets the count of the product with that id to 1.
                    int record2 = int.Parse(eachTable[1]);
                    PELVITIXNode_Bank bank = bankList.GetValueWithKey(record2);
                    if (bank != null)
                    {
                        bank.count = 1;
                    }
                    break;
            }
        }
        /// <summary>
        /// Rows are 'id:name:value'. Id 0 sets a system attribute; any other id adds 'name=value'
        /// to that hero's extra properties, and rows for unknown heroes are skipped.
        /// </summary>
        void HandleAttributeConfig(string _command)
        {
            string[] each = _command.Split(':');
            int targetID = int.Parse(each[0]);
            if (targetID == 0)
            {
                HandleStaticSystemAttributes(each[1], each[2]);
            }
            else
            {
                PELVITIXNode_Hero h = heroList.GetValueWithKey(targetID);
                if (h != null)
                {
                    h.otherProperties.Add(each[1] + '=' + each[2]);
                }
            }
        }
        /// <summary>
        /// Reads the layout FlushAccountCache writes: the 'Selected' line sets the index, and every
        /// other line is 'account:hash'.
        /// </summary>
        void HandleAccountCache(string _command)
        {
            string[] each = _command.Split(':');
            if (each[0] == "Selected")
            {
                curSelectedAccountCacheIndex = int.Parse(each[1]);
            }
            else
            {
                accountCaches.Add(new AccountCache(each[0], each[1]));
            }
        }

        /// <summary>
        /// Each row adds one step to the tutorial named in its first column, created the first time
        /// that name appears. A step has a float duration read with invariant culture, an input
        /// type and three data columns. A 'Dialogue' step merges columns 3 and 4 with ';' into one
        /// value and passes null for the second. Non-empty columns 6 and 7 set the required scene
        /// and the sub-tutorial, and later rows overwrite earlier ones.
        /// </summary>
        void HandleEducationConfig(string _command)
        {
            string[] params1 = _command.Split(':');
            if (!educationList.ContainsKey(params1[0]))
            {
                educationList.Add(params1[0], new PELVITIXNode_Education(params1[0]));
            }

            float _lastTime = float.Parse(params1[1], System.Globalization.CultureInfo.InvariantCulture);
            TouchInputType _t = TouchInputType.None;
            switch (params1[2])
            {
                case "None": _t = TouchInputType.None; break;
                case "Left": _t = TouchInputType.Left; break;
                case "Right": _t = TouchInputType.Right; break;
                case "Up": _t = TouchInputType.Up; break;
                case "Down": _t = TouchInputType.Down; break;
                case "Click": _t = TouchInputType.Touch; break;
                case "Button": _t = TouchInputType.Button; break;
                case "Toggle": _t = TouchInputType.Toggle; break;
                case "Dialogue":
                    _t = TouchInputType.Dialogue;
                    params1[3] = params1[3] + ';' + params1[4];
                    params1[4] = null;
                    break;
            }

            EducationData data = new EducationData(_lastTime, _t, params1[3], params1[4], params1[5]);
            educationList[params1[0]].datas.Add(data);

            if (!string.IsNullOrEmpty(params1[6]))
            {
                educationList[params1[0]].requiredScene = params1[6];
            }
            if (!string.IsNullOrEmpty(params1[7]))
            {
                educationList[params1[0]].subEducation = params1[7];
            }

        }

        /// <summary>
        /// Text lines loaded by LoadStrings on the first start menu entry, addressed by line
        /// position.
        /// </summary>
        public List<string> strings { get; private set; }

        private void LoadStrings()
        {
            HandleStringsConfig(path + "Strings.pelvitix");
            HandleTipsConfig(path + "Tips.pelvitix");
        }

        /// <summary>
        /// The first line holds the number of lines that follow, and exactly that many are read.
        /// The existing list is reused only when its capacity equals that number. Unlike
        /// LoadConfig, it reads the file as plain text and falls back to the resource read as
        /// unencrypted.
        /// </summary>
        private void HandleStringsConfig(string _fileName)
        {
            try
            {
                using (StreamReader sr = new StreamReader(_fileName))
                {
                    int count = int.Parse(sr.ReadLine());
                    if (strings != null && strings.Capacity == count)
                    {
                        strings.Clear();
                    }
                    else
                    {
                        strings = new List<string>(count);
                    }
                    for (int i = 0; i < count; i++)
                    {
                        strings.Add(sr.ReadLine());
                    }
                }
            }
            catch
            {
                string resName = "PELVITIX/" + _fileName.Remove(0, path.Length).Replace(".pelvitix", string.Empty);
                string[] allLines = PELVITIXReader.readPELVITIXFileInResources(resName, false);
                int count = int.Parse(allLines[0]);
                if (strings != null && strings.Capacity == count)
                {
                    strings.Clear();
                }
                else
                {
                    strings = new List<string>(count);
                }
                count++;
                for (int i = 1; i < count; i++)
                {
                    strings.Add(allLines[i]);
                }
            }
        }

        /// <summary>
        /// Rows are 'key:tip'. Consecutive rows with the same key form one group, so all tips of a
        /// key must be adjacent, and the last group is added after the loop. Neither the file nor
        /// the resource has a header line skipped.
        /// </summary>
        private void HandleTipsConfig(string _fileName)
        {
            tips = new Dictionary<string, string[]>();
            try
            {
                using (StreamReader sr = new StreamReader(_fileName))
                {
                    string curKey = null;
                    List<string> curTips = new List<string>(24);
                    while (sr.Peek() != -1)
                    {
                        string[] each = sr.ReadLine().Split(':');
                        if (curKey != each[0])
                        {
                            if (curTips.Count != 0)
                            {
                                tips.Add(curKey, curTips.ToArray());
                                curTips.Clear();
                            }
                            curKey = each[0];
                        }
                        curTips.Add(each[1]);
                    }
                    if (curTips.Count != 0)
                    {
                        tips.Add(curKey, curTips.ToArray());
                    }
                }
            }
            catch
            {
                string resName = "PELVITIX/" + _fileName.Remove(0, path.Length).Replace(".pelvitix", string.Empty);
                string[] allLines = PELVITIXReader.readPELVITIXFileInResources(resName, false);
                string curKey = null;
                List<string> curTips = new List<string>(24);
                for (int i = 0; i < allLines.Length; i++)
                {
                    string[] each = allLines[i].Split(':');
                    if (curKey != each[0])
                    {
                        if (curTips.Count != 0)
                        {
                            tips.Add(curKey, curTips.ToArray());
                            curTips.Clear();
                        }
                        curKey = each[0];
                    }
                    curTips.Add(each[1]);
                }
                if (curTips.Count != 0)
                {
                    tips.Add(curKey, curTips.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns a random tip from the named group, or 'ERROR' when tips are not loaded or the
        /// group is missing.
        /// </summary>
        public string GetTips(string _tipsName)
        {
            if (tips == null)
            {
                return "ERROR";
            }
            try
            {
                string[] allTips = tips[_tipsName];
                return allTips[UnityEngine.Random.Range(0, allTips.Length)];
            }
            catch
            {
                Debug.Log("找不到这类Tips");
                return "ERROR";
            }
        }


        #endregion

        #region 关卡和Buff机制
        /// <summary>
        /// Sets one system value by attribute name; unknown names are ignored.
        /// </summary>
        private void HandleStaticSystemAttributes(string _attName, string _attValue)
        {
            switch (_attName)
            {
                case "S_Resurrect":
                    resurrectionSpellID = int.Parse(_attValue);
                    break;
                case "S_ResurrectEnd":
                    resurrectionEndSpellID = int.Parse(_attValue);
                    break;
                case "F_ResurrectFormula":
                    resurrectPriceFormula = new PELVITIXFormula(_attValue);
                    break;
                case "I_EnergyPrice":
                    energyChargePrice = int.Parse(_attValue);
                    break;
                case "F_Score":
                    scoreFormula = new PELVITIXFormulaMultiUnknowns(_attValue);
                    break;
                case "F_GlobalExpMult":
                    expFormula = new PELVITIXFormula(_attValue);
                    break;
                case "F_HitCaveDmg":
                    caveDmgFormula = new PELVITIXFormula(_attValue);
                    break;
                case "C_Normal_Weight":
                    scoreFormulaWeight_Normal = int.Parse(_attValue);
                    break;
                case "C_Epic_Weight":
                    scoreFormulaWeight_Epic = int.Parse(_attValue);
                    break;
                case "C_Reward_Astral":
                    reward_Astral = int.Parse(_attValue);
                    break;
                case "C_Reward_Crystal":
                    reward_Crystal = int.Parse(_attValue);
                    break;
            }
        }

        /// <summary>
        /// Both methods index spellList with the revive spell ids from AttributeConfig, so those
        /// ids must exist in SpellConfig.
        /// </summary>
        private void RegistPublicSpells()
        {
            spellList[resurrectionSpellID].Regist();
            spellList[resurrectionEndSpellID].Regist();
        }
        private void UnregistPublicSpells()
        {
            spellList[resurrectionSpellID].UnRegist();
            spellList[resurrectionEndSpellID].UnRegist();
        }

        public Incoming.Script.PELVITIXFormulaMultiUnknowns scoreFormula { get; private set; }
        public Incoming.Script.PELVITIXFormula expFormula { get; private set; }
        public Incoming.Script.PELVITIXFormula caveDmgFormula { get; private set; }

        public int scoreFormulaWeight_Normal { get;private set; }
        public int scoreFormulaWeight_Epic { get; private set; }
        public int reward_Astral { get; private set; }
        public int reward_Crystal { get; private set; }
        /// <summary>
        /// Price of the next crystal revive, evaluated with the number of revives already used this
        /// run.
        /// </summary>
        public int curResurrectPrice
        {
            get
            {
                return resurrectPriceFormula.GetValue(curResurrectCount);
            }
        }
        /// <summary>
        /// True when the unlimited-energy bank product is owned or has just been bought. It makes
        /// every run free and stops 'addplaytime' from changing energy.
        /// </summary>
        public bool endlessEnergy { get; private set; }

        /// <summary>
        /// Runs through TriggerEvent_OnGameEnd. It closes the in-run shop bag if it is open,
        /// ignoring lookup errors, and always sets Time.timeScale back to 1. For story and epic
        /// runs it unlocks progress: if the next level of this chapter is already unlocked it only
        /// sends a pass event; otherwise it unlocks the next level.
        /// </summary>
        private void HandleGameEnd()
        {
            try
            {
                UIComponent c = UIComponentSearcher.instance.Get("SHOPITEMS");
                if (c.gameObject.activeInHierarchy)
                {
                    UIComponentSearcher.instance.Get("SHOPBAG").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                }
            }
            catch
            {

            }
            finally
            {
                Time.timeScale = 1;
            }



            if (curGameMode == GameMode.Story || curGameMode == GameMode.Epic)
            {
                PELVITIXNode_Chapter b = chapterList.GetValueWithKey(curStarID);
                if (curLevelID < b.LevelCount)
                {
                    if (!b.isLevelLocked(curLevelID + 1, curGameMode))
                    {
                        CloudEvent.FireEvent("Pass_Chapter", new object[] { "StarID", curStarID, "LevelID", curLevelID });
                        return;
                    }
                }


                // When UnlockNextLevel returns false, level 1 of the chapter with the next star id
                // is unlocked if it is still locked, a first-pass event is sent, and that chapter
                // is saved.
                if (!b.UnlockNextLevel(curGameMode))
                {
                    if (chapterList.ContainsKey(curStarID + 1))
                    {
                        b = chapterList.GetValueWithKey(curStarID + 1);
                        if (b != null)
                        {
                            if (b.isLevelLocked(1, curGameMode))
                            {
                                b.UnlockNextLevel(curGameMode);
                                CloudEvent.FireEvent("First_Pass_Chapter", new object[] { "StarID", curStarID, "LevelID", curLevelID });
                                b.Save();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Refreshes every daily task. The UI is redrawn only outside a run and when asked, since
        /// Init_StartMenu sends the tasks afterwards anyway.
        /// </summary>
        private void RefreshDailyTasks(bool _shouldRedraw)
        {
            //每日任务刷新
            int totalCount = dailyTasks.Count;


            for (int i = 0; i < totalCount; i++)
            {
                dailyTasks.GetValueWithIndex(i).Refresh();
            }

            if (!isAtMainGame && _shouldRedraw)
            {
                for (int i = 0; i < totalCount; i++)
                {
                    UIController.instance.RecieveThisCommand("redraw_dailytask=" + i + '_' + dailyTasks.GetValueWithIndex(i).fullUICommand);
                }
            }
        }


        #endregion

        #region 复活计划

        /// <summary>
        /// How a revive brings the player back. Resurrect starts a coroutine for Original, RollBack
        /// and RollBackCurrent; PlayAd starts none.
        /// </summary>
        public enum ResurrectMethod
        {
            Original, RollBack,RollBackCurrent, PlayAd
        }

        /// <summary>
        /// Counts the revive first, so curResurrectPrice reflects it for the next one, then starts
        /// the coroutine for the chosen method.
        /// </summary>
        public void Resurrect(ResurrectMethod _method, int _safety)
        {
            curResurrectCount++;

            switch (_method)
            {
                case ResurrectMethod.Original:
                    StartCoroutine(_ResurrectOriginal());
                    break;
                case ResurrectMethod.RollBack:
                    StartCoroutine(_ResurrectRollback());
                    break;
                case ResurrectMethod.RollBackCurrent:
                    StartCoroutine(_ResurrectRollbackCurrent());
                    break;
            }
        }
        #region 回滚复活
        //回滚复活
        IEnumerator _ResurrectRollback()
        {
            // Rollback revive: the player and friendly AIs are hidden, the player runs backwards
            // at speed -30 to the resurrect ground while the gray-scale effect fades, then speed,
            // input, rendering and the AIs come back. isResurrecting stays true for the whole
            // sequence.
            Player.instance.isResurrecting = true;

            //计算距离
            float dis = GroundController.instance.PlaceResurrectGround();

            //下线Ai
            if (FriendlyAI.curAIs != null && FriendlyAI.curAIs.Count != 0)
            {
                foreach (var a in FriendlyAI.curAIs.Values)
                {
                    a.Hide();
                }
            }

            //下线玩家
            Player.instance.cachedCharacterController.enabled = false;
            // With the controller off the player no longer collides; the renderers hidden here are
            // the same array shown again at the end.
            Player.instance.snapCurveMovement = true;
            Renderer[] renderers = Player.instance.GetComponentsInChildren<Renderer>(false);
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = false;
            }

            yield return null;

            Player.instance.Resurrect(ResurrectMethod.RollBack);
            float cacheSpeed = Player.instance.speed;
            // The current speed is kept and replaced by -30 so the player moves back toward the
            // resurrect ground; it is restored once the rollback is done.
            Player.instance.speed = -30;

            Player.instance.CastSpell(resurrectionSpellID, Player.instance, 0);
            yield return null;
            MessageExchanger.SendToUI("redraw_dangerview=color:00B5FFFF;ignoregrayscale:true;text:Resurrecting");
            MessageExchanger.SendToUI("redraw_dangerview=show");

            yield return null;
            // A player off the middle lane (index 0) is moved one step toward it before input is
            // locked.
            if (Player.instance.curRoadIndex < 0)
            {
                InputController.instance.SystemInput(TouchInputType.Right);
            }
            else if (Player.instance.curRoadIndex > 0)
            {
                InputController.instance.SystemInput(TouchInputType.Left);
            }
            InputController.instance.LockAll();

            // The gray scale falls from 1 to 0 as the player closes the gap. Example: at 500 with
            // the target at 420 the range is 80, and at 460 the value is 0.5. A player already at
            // or before the target skips the loop.
            float rollBackRange = Player.instance.AtDistance - dis;
            while (Player.instance.AtDistance > dis)
            {
                Incoming.PostEffect.MobileGrayScale.ChangeGrayScale((Player.instance.AtDistance - dis) / rollBackRange);
                yield return null;
            }

            Player.instance.speed = 0;
            Player.instance.CastSpell(resurrectionEndSpellID, Player.instance, 0);



            MessageExchanger.SendToUI("redraw_dangerview=text:Resurrection Complete");
            yield return new WaitForSeconds(1f);
            MessageExchanger.SendToUI("redraw_dangerview=hide");
            Player.instance.speed = cacheSpeed;
            MasterAudio.FireCustomEvent("OnResurrect", Vector3.zero);
            InputController.instance.UnLockAll();

            #region Ready To Go
            Player.instance.cachedCharacterController.enabled = true;
            Player.instance.snapCurveMovement = false;
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = true;
            }


            //AI上线
            Vector3 aiPos = Player.instance.cachedTransform.position + new Vector3(0, 5, 5);
            yield return null;
            // AIs reappear 5 up and 5 ahead of the player, each one a unit further ahead than the
            // one before.
            if (FriendlyAI.curAIs != null && FriendlyAI.curAIs.Count != 0)
            {
                foreach (var a in FriendlyAI.curAIs.Values)
                {
                    a.Show(aiPos);
                    aiPos.z++;
                }
            }
            Player.instance.isResurrecting = false;
            #endregion

            yield return new WaitForSeconds(1f);

            // After one more second the danger view is set back to its low-HP look.
            MessageExchanger.SendToUI("redraw_dangerview=color:FF0000FF;ignoregrayscale:false;text:LOW HP");

        }
        //回滚复活 - 从当前区域复活
        IEnumerator _ResurrectRollbackCurrent()
        {
            // Same sequence as _ResurrectRollback, but the target is 5 past the start of the
            // current ground cube instead of a placed resurrect ground.
            Player.instance.isResurrecting = true;

            //计算距离
            float dis = GroundController.instance.GetCurrentGroundCube().cubeStartLength + 5;

            // A player who has not passed that point gets a target 10 further back. Example: a
            // cube starting at 300 gives 305; with the player at 303 the target becomes 295.
            if (Player.instance.AtDistance <= dis)
            {
                dis -= 10;
            }

            //下线Ai
            if (FriendlyAI.curAIs != null && FriendlyAI.curAIs.Count != 0)
            {
                foreach (var a in FriendlyAI.curAIs.Values)
                {
                    a.Hide();
                }
            }

            //下线玩家
            Player.instance.cachedCharacterController.enabled = false;
            Player.instance.snapCurveMovement = true;
            Renderer[] renderers = Player.instance.GetComponentsInChildren<Renderer>(false);
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = false;
            }

            yield return null;

            Player.instance.Resurrect(ResurrectMethod.RollBack);
            float cacheSpeed = Player.instance.speed;
            Player.instance.speed = -30;

            Player.instance.CastSpell(resurrectionSpellID, Player.instance, 0);
            yield return null;
            MessageExchanger.SendToUI("redraw_dangerview=color:00B5FFFF;ignoregrayscale:true;text:Resurrecting");
            MessageExchanger.SendToUI("redraw_dangerview=show");

            yield return null;
            if (Player.instance.curRoadIndex < 0)
            {
                InputController.instance.SystemInput(TouchInputType.Right);
            }
            else if (Player.instance.curRoadIndex > 0)
            {
                InputController.instance.SystemInput(TouchInputType.Left);
            }
            InputController.instance.LockAll();

            float rollBackRange = Player.instance.AtDistance - dis;
            while (Player.instance.AtDistance > dis)
            {
                Incoming.PostEffect.MobileGrayScale.ChangeGrayScale((Player.instance.AtDistance - dis) / rollBackRange);
                yield return null;
            }

            Player.instance.speed = 0;
            Player.instance.CastSpell(resurrectionEndSpellID, Player.instance, 0);



            MessageExchanger.SendToUI("redraw_dangerview=text:Resurrection Complete");
            yield return new WaitForSeconds(1f);
            MessageExchanger.SendToUI("redraw_dangerview=hide");
            Player.instance.speed = cacheSpeed;
            MasterAudio.FireCustomEvent("OnResurrect", Vector3.zero);
            InputController.instance.UnLockAll();

            #region Ready To Go
            Player.instance.cachedCharacterController.enabled = true;
            Player.instance.snapCurveMovement = false;
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = true;
            }


            //AI上线
            Vector3 aiPos = Player.instance.cachedTransform.position + new Vector3(0, 5, 5);
            yield return null;
            if (FriendlyAI.curAIs != null && FriendlyAI.curAIs.Count != 0)
            {
                foreach (var a in FriendlyAI.curAIs.Values)
                {
                    a.Show(aiPos);
                    aiPos.z++;
                }
            }
            Player.instance.isResurrecting = false;
            #endregion

            yield return new WaitForSeconds(1f);

            MessageExchanger.SendToUI("redraw_dangerview=color:FF0000FF;ignoregrayscale:false;text:LOW HP");

        }
        #endregion

        #region 原地复活
        IEnumerator _ResurrectOriginal()
        {
            // In-place revive: the player stops and is hidden, and the gray scale fades from 1 to
            // 0 over one second of unscaled time, so the fade runs even while time is paused; then
            // speed, input and rendering come back.
            Player.instance.isResurrecting = true;
            Renderer[] renderers = Player.instance.GetComponentsInChildren<Renderer>(false);
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = false;
            }

            yield return null;

            Player.instance.Resurrect(ResurrectMethod.RollBack);
            float cacheSpeed = Player.instance.speed;
            Player.instance.speed = 0;
            Player.instance.CastSpell(resurrectionSpellID, Player.instance, 0);
            InputController.instance.LockAll();
            yield return null;
            MessageExchanger.SendToUI("redraw_dangerview=color:00B5FFFF;ignoregrayscale:true;text:Resurrecting");
            MessageExchanger.SendToUI("redraw_dangerview=show");


            float timer = 1;
            while (timer > 0)
            {
                Incoming.PostEffect.MobileGrayScale.ChangeGrayScale(timer);
                timer -= Time.unscaledDeltaTime;
                yield return null;
            }


            Player.instance.CastSpell(resurrectionEndSpellID, Player.instance, 0);

            MessageExchanger.SendToUI("redraw_dangerview=text:Resurrection Complete");
            yield return new WaitForSeconds(1f);
            MessageExchanger.SendToUI("redraw_dangerview=hide");
            Player.instance.speed = cacheSpeed;
            MasterAudio.FireCustomEvent("OnResurrect", Vector3.zero);
            InputController.instance.UnLockAll();

            #region Ready To Go
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = true;
            }
            Player.instance.isResurrecting = false;
            #endregion

            yield return new WaitForSeconds(1f);

            MessageExchanger.SendToUI("redraw_dangerview=color:FF0000FF;ignoregrayscale:false;text:LOW HP");
        }
        #endregion

        #endregion

        #region  商店 和 关卡内
        /// <summary>
        /// Handles the store's product reply, 'OK;id;price;id;price...'. Each bank node whose id,
        /// with a leading '*' removed and lower-cased, appears in the reply gets its position in
        /// the reply and its price string, and its UI row shows the price; a '*' product shows it
        /// only while its count is 0, with a restore option. Any reply not starting with 'OK' marks
        /// the store as not refreshed, so the next start menu entry asks again.
        /// </summary>
        void HandleRefreshShop(string _info)
        {
            if (Native.instance != null)
            {
                Native.instance.isShopRefreshing = false;
            }
            string[] items = _info.Split(';');

            if (items[0] == "OK")
            {
                if (Native.instance != null)
                {
                    Native.instance.HasShopRefreshed = true;
                }
                int count = items.Length - 1;


                // Example: 'OK;a;1.99;b;0.99' splits into five items and count is 4; the loop runs
                // for i = 1 and 3, mapping 'a' to '0;1.99' and 'b' to '1;0.99'. Ids from the store
                // are used as keys unchanged, so they match only if they arrive in lower case.
                Dictionary<string, string> productInfos = new Dictionary<string, string>((count - 1) / 2);

                for (int i = 1; i < count; i += 2)
                {
                    productInfos.Add(items[i], (i / 2).ToString() + ";" + items[i + 1]);
                }

                //根据系统的商品进行刷新

                for (int i = 0; i < bankList.Count; i++)
                {
                    PELVITIXNode_Bank cbank = bankList.GetValueWithIndex(i);
                    string m_pID = cbank.productID;
                    if (cbank.productID[0] == '*')
                    {
                        m_pID = cbank.productID.Remove(0, 1);
                    }
                    m_pID = m_pID.ToLower();

                    if (productInfos.ContainsKey(m_pID))
                    {
                        string[] infos1 = productInfos[m_pID].Split(';');

                        cbank.refIndex = int.Parse(infos1[0]);
                        cbank.priceString = infos1[1];

                        if (cbank.productID[0] == '*')
                        {
                            try
                            {
                                if (cbank.count == 0)
                                {
                                    MessageExchanger.SendToUI("redraw_bank=" + i + "_" + "price:" + infos1[1] + "\nor\nRESTORE");
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            MessageExchanger.SendToUI("redraw_bank=" + i + "_" + "price:" + infos1[1]);
                        }
                    }
                }
            }
            else
            {
                if (Native.instance != null)
                {
                    Native.instance.HasShopRefreshed = false;
                }
            }
        }
        /// <summary>
        /// Parses a purchase or restore result and shows one summary window. The last character is
        /// dropped and the rest split on ';' and ':' into key/value pairs. 'Count:0' replaces the
        /// message with a nothing-restored alert; 'Purchase' and 'Restore' unlock the matching bank
        /// product, apply its features and add a line; 'Failed' pairs other than 'Cancel' add a
        /// line with the next two values as details.
        /// </summary>
        void HandleBuy(string _info)
        {
            _info = _info.Remove(_info.Length - 1, 1);
            string[] infos = _info.Split(';', ':');
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("show_window=title:Confirm;message:Thanks for your support!");

            for (int i = 0; i < infos.Length; i += 2)
            {
                switch (infos[i])
                {
                    case "Count":
                        if (infos[i + 1] == "0")
                        {
                            sb.Length = 0;
                            sb.Append("show_window=title:Alert;message:No purchase records found. Nothing has been restored");
                        }
                        break;
                    case "Purchase":
                    case "Restore":
                        for (int j = 0; j < bankList.Count; j++)
                        {
                            PELVITIXNode_Bank node = bankList.GetValueWithIndex(j);

                            string m_pID = node.productID;
                            if (m_pID[0] == '*')
                            {
                                m_pID = m_pID.Remove(0, 1);
                            }
                            m_pID = m_pID.ToLower();

                            if (m_pID == infos[i + 1])
                            {
                                node.Unlock(1);
                                HandleFeatures(node, j);
                                sb.Append("<color=#76d94fff>");
                                sb.Append('[');
                                sb.Append(infos[i]);
                                sb.Append("] </color>");
                                sb.AppendLine(node.name);

                                if (OnCharge != null)
                                {
                                    OnCharge(1);
                                }
                            }
                        }
                        break;
                    case "Failed":
                        if (infos[i + 1] != "Cancel")
                        {
                            var e = bankList.GetDictionaryEnumerator();
                            bool found = false;
                            while (e.MoveNext())
                            {
                                string m_pID = e.Current.Value.productID;
                                if (m_pID[0] == '*')
                                {
                                    m_pID = m_pID.Remove(0, 1);
                                }
                                m_pID = m_pID.ToLower();

                                if (m_pID == infos[i + 1])
                                {
                                    found = true;
                                    sb.Append("<color=#df3232ff>");
                                    sb.Append("[Failed] </color>");
                                    sb.Append(e.Current.Value.name);
                                    sb.Append(' ');
                                    sb.Append(infos[i + 2]);
                                    sb.Append(' ');
                                    sb.AppendLine(infos[i + 3]);
                                    break;
                                }
                            }
                            if (!found)
                            {
                                sb.Append("<color=#df3232ff>");
                                sb.Append("[Failed] </color> UnknownItem");
                                sb.Append(' ');
                                sb.Append(infos[i + 2]);
                                sb.Append(' ');
                                sb.AppendLine(infos[i + 3]);
                            }
                            // A failure uses four tokens: its key, the product id and two detail
                            // values, so two more are skipped here on top of the loop's step of
                            // two.
                            i += 2;
                        }
                        break;
                }
            }

            sb.Append(";yes:OK");
            MessageExchanger.SendToUI(sb.ToString());

        }

        /// <summary>
        /// Only '*' products have features. Their UI row is redrawn when the list position is
        /// given, and the unlimited-energy product turns on endlessEnergy, fills energy to
        /// maxPlayTime and saves it.
        /// </summary>
        public void HandleFeatures(PELVITIXNode_Bank _node, int _indexInsideList = -1)
        {
            if (_node.productID[0] == '*')
            {
                if (_indexInsideList != -1)
                {
                    MessageExchanger.SendToUI("redraw_bank=" + _indexInsideList + "_" + _node.fullUICommand);
                }
                if(_node.productID == "*com.Incoming.FaithRush.vip1")
                {
                    endlessEnergy = true;
                    playTime = maxPlayTime;
                    Save(SavingCommand.PlayTime, DateTime.Now, playTime, 0);
                    MessageExchanger.SendToUI("redraw_playtime=-1_" + maxPlayTime);
                    MessageExchanger.SendToUI("redraw_playtimeprogress=0_0");
                }
            }
        }

        #endregion

        #region Plot系统

        /// <summary>
        /// Builds the plot node list from a bundled resource, skipping its first line, after
        /// stopping any plot still loaded. Distance nodes are summed into targetDistance: relative
        /// nodes add and absolute nodes reset the total. Example: absolute 100, relative 50,
        /// relative 30 gives 180. Dialogue nodes with no delay, and the node right after each
        /// dialogue if it has none, get a delay of 0.016. The saved block count for this level is
        /// then loaded.
        /// </summary>
        void LoadPlot(string _path)
        {
            if (curUsingPlotNodes != null)
            {
                StopPlot();
            }
            allRequiredTriggers.Clear();
            targetDistance = 0;
            string[] alllines = PELVITIXReader.readPELVITIXFileInResources(_path);
            int c1 = alllines.Length - 1;
            curUsingPlotNodes = new PlotNode[c1];
            for (int i = 0; i < c1; i++)
            {
                curUsingPlotNodes[i] = PlotNode.InitFromFile(alllines[i + 1]);
            }

            for (int i = 0; i < c1; i++)
            {

                if (curUsingPlotNodes[i] is PlotNode_Distance)
                {
                    PlotNode_Distance node = curUsingPlotNodes[i] as PlotNode_Distance;
                    if (node.relative)
                    {
                        targetDistance += node.distance;
                    }
                    else
                    {
                        targetDistance = node.distance;
                    }
                }
                else if (curUsingPlotNodes[i] is PlotNode_Dialogue)
                {
                    PlotNode_Dialogue dialogue = curUsingPlotNodes[i] as PlotNode_Dialogue;
                    if (dialogue.delay == 0)
                    {
                        dialogue.delay = 0.016f;
                    }
                    if (i < c1 - 1)
                    {
                        if (curUsingPlotNodes[i + 1].delay == 0)
                        {
                            curUsingPlotNodes[i + 1].delay = 0.016f;
                        }
                    }
                }
            }
            // The statistics target is at least 1, so a plot without distance nodes still has a
            // nonzero target.
            StatisticsController.instance.unclearTargetDistance = (int)targetDistance;
            if (StatisticsController.instance.unclearTargetDistance == 0)
            {
                StatisticsController.instance.unclearTargetDistance = 1;
            }

            PELVITIXNode_Chapter cp = chapterList.GetValueWithKey(curStarID);
            blockLastTime = cp.GetPlotBlocksIndex(curLevelID, curGameMode);



            allRequiredTriggers.Clear();

        }
        /// <summary>
        /// Hooks OnPlotEnd to node completion, resets the node index and the pending jump and
        /// block-save markers, then schedules the first node.
        /// </summary>
        void BeginPlot()
        {
            PlotNode.OnPlotNodeCompleted += OnPlotEnd;
            curPlotNodeIndex = 0;
            plotTargetIndexShouldJump = -1;
            plotNextBlockSaveIndex = -1;
            OnPlotEnd();
        }

        void Proceed()
        {
            PlotNode.TriggerEndEvent();
        }

        /// <summary>
        /// Cancels the pending delayed call keyed by the current index, resets the index, clears
        /// every node and unhooks OnPlotEnd. With no plot loaded only the cancel, reset and unhook
        /// happen.
        /// </summary>
        void StopPlot()
        {
            InvokeController.RemoveCall("Plot" + curPlotNodeIndex);
            curPlotNodeIndex = 0;
            if (curUsingPlotNodes != null)
            {
                for (int i = 0; i < curUsingPlotNodes.Length; i++)
                {
                    curUsingPlotNodes[i].Clear();
                }
                curUsingPlotNodes = null;
            }
            PlotNode.OnPlotNodeCompleted -= OnPlotEnd;
        }

        void EscapePlot()
        {
            Debug.Log("Escape Plot!");
        }

        /// <summary>
        /// Runs at the start and after each node completes. Once every node has run it stops the
        /// plot; otherwise it schedules the current node after that node's delay under the key
        /// 'Plot&lt;index&gt;'. When the call fires, the index moves to the next node, or to the
        /// jump target if a jump was set for this node, before the node's Do runs, so a node that
        /// completes inside Do schedules the right next node. Errors from Do are only logged.
        /// </summary>
        void OnPlotEnd()
        {
            if (curUsingPlotNodes != null && curPlotNodeIndex == curUsingPlotNodes.Length)
            {
                StopPlot();
                return;
            }

            InvokeController.Call("Plot" + curPlotNodeIndex, curUsingPlotNodes[curPlotNodeIndex].delay, () =>
            {
                int jumpback = curPlotNodeIndex;

                // Reaching the marked node counts one more block passed and saves the count for
                // this level and mode.
                if (plotNextBlockSaveIndex != -1 && plotNextBlockSaveIndex == jumpback)
                {
                    plotNextBlockSaveIndex = -1;
                    PELVITIXNode_Chapter cp = chapterList.GetValueWithKey(curStarID);
                    blockLastTime++;
                    cp.ChangePlotBlocksIndex(curLevelID, curGameMode, blockLastTime);
                }

                if (plotTargetIndexShouldJump != -1 && plotTargetIndexShouldJump == jumpback)
                {
                    curPlotNodeIndex = plotTargetIndexJumpTo;
                    plotTargetIndexShouldJump = -1;
                }
                else
                {
                    curPlotNodeIndex++;
                }
                try
                {
                    curUsingPlotNodes[jumpback].Do();
                }
                catch(Exception ex)
                {
                    Debug.Log(ex.Message);
                }

            });
        }


        /// <summary>
        /// Blocks with an id below the saved count are skipped. Example: with 2 blocks passed,
        /// blocks 0 and 1 are skipped and block 2 plays.
        /// </summary>
        public bool ShouldSkipThisPlotBlock(int _blockID)
        {
            if (blockLastTime > _blockID)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks nodes _startIndex to _endIndex inclusive and queues a RequiredGroundTrap for each
        /// wait-for-trigger node on the path that will be taken. At a chapter jump or jump node
        /// that escapes, the scan goes on after its elseIndex; otherwise it recurses into the body
        /// from the next node to elseIndex - 1 and then goes on after endIndex. Types are compared
        /// exactly, so subclasses of these node types are not matched.
        /// </summary>
        void ScanAllRequiredTriggers(int _startIndex, int _endIndex)
        {
            for (int i = _startIndex; i <= _endIndex; i++)
            {
                Type t = curUsingPlotNodes[i].GetType();
                if (t == typeof(PlotNode_ChapterJump))
                {
                    PlotNode_ChapterJump node = curUsingPlotNodes[i] as PlotNode_ChapterJump;
                        
                    if (node.shouldEscape)
                    {
                        i = node.elseIndex;
                    }
                    else
                    {
                        ScanAllRequiredTriggers(i + 1, node.elseIndex - 1);
                        i = node.endIndex;
                    }
                }
                else if (t == typeof(PlotNode_Jump))
                {
                    PlotNode_Jump node = curUsingPlotNodes[i] as PlotNode_Jump;
                    if (node.shouldEscape)
                    {
                       i = node.elseIndex;
                    }
                    else
                    {
                        ScanAllRequiredTriggers(i + 1, node.elseIndex - 1);
                        i = node.endIndex;
                    }
                }
                else if (t == typeof(PlotNode_WaitForTrigger))
                {
                    PlotNode_WaitForTrigger node = curUsingPlotNodes[i] as PlotNode_WaitForTrigger;
                    RequiredGroundTrap trap = new RequiredGroundTrap(node.messageMatch, i);
                    allRequiredTriggers.Enqueue(trap);
                }
            }
        }

        #endregion
    }
}

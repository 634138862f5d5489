/*
 * Drives the landing page from commands of the form name=params: the text before the first '='
 * picks a handler, which usually reads an index and a payload split on '_'. Most handlers add,
 * redraw or remove entries in one of the scroll layouts by index, or pass the payload unchanged to
 * a panel, window or overlay component. Special commands carry an object and go to the focus mask,
 * the base class's navigation coroutine or the promotion window. Update steps the play-time
 * progress bar about once a second, at a rate set by command, and messages the system when the bar
 * is full.
 */
using System;
using UnityEngine;
using Incoming.UIExtension;

namespace BelteRia
{
    public class UIController_LandingPage : UIController
    {
        /// <summary>
        /// Seconds accumulated since the last progress step; Update resets it to zero after each
        /// step.
        /// </summary>
        private float progressTimer = 0.0f;

        //used to display gold count
        [SerializeField]
        private UITextNumber textGoldCount;

        //used to display supergold count
        [SerializeField]
        private UITextNumber textSuperGoldCount;

        //used to display playtime
        [SerializeField]
        private UnityEngine.UI.Text textPlayTime;

        /// <summary>
        /// Its fillAmount, from 0 to 1, is the play-time progress; redraw_playtimeprogress sets it
        /// and Update advances it.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Image imagePlayTimeProgress;
        /// <summary>
        /// Fill added per step; it stays zero, and the bar stays still, until
        /// redraw_playtimeprogress sets it.
        /// </summary>
        private float speedPlayTimeProgress = 0.0f;

        //used to daily task list
        [SerializeField]
        private AdvancedScrollLayout layoutDailyTask;

        //use to display event list
        [SerializeField]
        private AdvancedScrollLayout layoutEventTask;

        //used to task list
        [SerializeField]
        private AdvancedScrollLayout layoutLevelTask;

        //used to armor list
        [SerializeField]
        private AdvancedScrollLayout layoutArmorList;

        //used to goods list
        [SerializeField]
        private AdvancedScrollLayout layoutGoodsList;

        //used to bank list
        [SerializeField]
        private AdvancedScrollLayout layoutBankList;

        //used to chapter list
        [SerializeField]
        private AdvancedScrollLayout layoutChapterList;

        //used to achievement list
        [SerializeField]
        private AdvancedScrollLayout layoutAchievement;

        //used to hero list
        [SerializeField]
        private AdvancedScrollLayout layoutHeroList;

        //level root
        [SerializeField]
        private UIComponent panelLevel;

        //record panel
        [SerializeField]
        private UIComponent panelRecord;

        //armor info root
        [SerializeField]
        private UIComponent panelArmorWindow;

        //window root
        [SerializeField]
        private UIComponent panelWindow;

        //music bar
        [SerializeField]
        private UIComponent settingMusic;

        /// <summary>
        /// Receives the parameters of show_education unchanged.
        /// </summary>
        [SerializeField]
        private UIComponent education;

        //window focus
        [SerializeField]
        private UIComponent focusBG;

        //loading focus
        [SerializeField]
        private UIComponent loadingBG;

        /// <summary>
        /// Receives the parameters of show_ads unchanged.
        /// </summary>
        [SerializeField]
        private UIComponent adsBar;

        //show when low than lowLimit energy
        [SerializeField]
        private UIComponent chargeWindow;

        /// <summary>
        /// Switched on or off only by redraw_syncingview; while it or loadingBG is active,
        /// isInSyncingView is true.
        /// </summary>
        [SerializeField]
        private UIComponent syncingView;

        /// <summary>
        /// Receives promotion special commands together with their attached object.
        /// </summary>
        [SerializeField]
        private UIComponent promotionWindow;

        //set of newTags
        [SerializeField]
        private GameObject[] newTags;

        /// <summary>
        /// Addressed by position from the index: entries of redraw_dolls.
        /// </summary>
        [SerializeField]
        private GameObject[] dolls;

        /// <summary>
        /// Receives the parameters of redraw_dangerview unchanged.
        /// </summary>
        [SerializeField]
        private UIComponent dangerView;

        // Update is called once per frame
        void Update()
        {
            if (imagePlayTimeProgress.fillAmount <= 1.0f)
            {
                // A step happens once more than one second has built up: the fill grows by
                // speedPlayTimeProgress and the timer restarts. Example: with speed 0.1 from
                // empty, about ten steps fill the bar, and the step that reaches 1 sends
                // addplaytime to the system.
                this.progressTimer += Time.deltaTime;
                if (this.progressTimer > 1.0f)
                {
                    imagePlayTimeProgress.fillAmount += this.speedPlayTimeProgress;
                    this.progressTimer = 0.0f;

                    //add play time
                    if (imagePlayTimeProgress.fillAmount >= 1.0f)
                    {
                        MessageExchanger.SendToSystem("addplaytime=1_true");
                    }
                }
            }
        }

        #region interface conformance

        public override bool isShowingAnyWindow()
        {
            // A window counts as showing exactly when panelWindow's own active flag is set,
            // whatever its parents' state.
            return panelWindow.gameObject.activeSelf;
        }

        public override bool isInSyncingView()
        {
            // True when either the syncing view or the loading overlay is active.
            return syncingView.gameObject.activeSelf | loadingBG.gameObject.activeSelf;
        }

        public override void RecieveThisCommand(string _command)
        {
            // use '=' seperates _command and _params
            //example _command = "redraw_playtime=0_10"
            int sp;
            // The command must contain '='. Only the first '=' splits it, so a payload such as
            // 0_name=x/number=0 keeps its own '=' signs.
            sp = _command.IndexOf('=', 0);
            string[] cmd = new string[2] { _command.Substring(0, sp), _command.Substring(sp + 1, _command.Length - sp - 1) };
            // A name that matches no case is ignored.
            switch (cmd[0])
            {
                case "redraw_gold":
                    RedrawGold(cmd[1]);
                    break;
                case "redraw_supergold":
                    RedrawSuperGold(cmd[1]);
                    break;
                case "redraw_playtime":
                    RedrawPlayTime(cmd[1]);
                    break;
                case "redraw_playtimeprogress":
                    RedrawPlayTimeProgress(cmd[1]);
                    break;
                case "redraw_dailytask":
                    RedrawDailyTask(cmd[1]);
                    break;
                case "redraw_eventtask":
                    RedrawEventTask(cmd[1]);
                    break;
                case "redraw_leveltask":
                    RedrawLevelTask(cmd[1]);
                    break;
                case "redraw_achievement":
                    RedrawAchievement(cmd[1]);
                    break;
                case "redraw_record":
                    RedrawRecord(cmd[1]);
                    break;
                case "redraw_setting":
                    RedrawSetting(cmd[1]);
                    break;
                case "redraw_armor":
                    RedrawArmor(cmd[1]);
                    break;
                case "redraw_goods":
                    RedrawGoods(cmd[1]);
                    break;
                case "redraw_bank":
                    RedrawBank(cmd[1]);
                    break;
                case "redraw_chapter":
                    RedrawChapter(cmd[1]);
                    break;
                case "redraw_hero":
                    RedrawHero(cmd[1]);
                    break;
                case "select_hero":
                    SelectHero(cmd[1]);
                    break;
                case "add_dailytask":
                    AddDailyTask(cmd[1]);
                    break;
                case "add_eventtask":
                    AddEventTask(cmd[1]);
                    break;
                case "add_leveltask":
                    AddLevelTask(cmd[1]);
                    break;
                case "add_achievement":
                    AddAchievement(cmd[1]);
                    break;
                case "add_armor":
                    AddArmor(cmd[1]);
                    break;
                case "add_goods":
                    AddGoods(cmd[1]);
                    break;
                case "add_bank":
                    AddBank(cmd[1]);
                    break;
                case "add_chapter":
                    AddChapter(cmd[1]);
                    break;
                case "select_chapter":
                    SelectChapter(cmd[1]);
                    break;
                case "add_hero":
                    AddHero(cmd[1]);
                    break;
                case "remove_dailytask":
                    RemoveDailyTask(cmd[1]);
                    break;
                case "remove_eventtask":
                    RemoveEventTask(cmd[1]);
                    break;
                case "remove_leveltask":
                    RemoveLevelTask(cmd[1]);
                    break;
                case "remove_achievement":
                    RemoveAchievement(cmd[1]);
                    break;
                case "remove_armor":
                    RemoveArmor(cmd[1]);
                    break;
                case "remove_goods":
                    RemoveGoods(cmd[1]);
                    break;
                case "remove_bank":
                    RemoveBank(cmd[1]);
                    break;
                case "remove_chapter":
                    RemoveChapter(cmd[1]);
                    break;
                case "remove_hero":
                    RemoveHero(cmd[1]);
                    break;
                case "newtag":
                    HandleNewTags(cmd[1]);
                    break;
                case "show_window":
                    ShowWindow(cmd[1]);
                    break;
                case "hide_window":
                    HideWindow(cmd[1]);
                    break;
                case "show_nativewindow":
                    ShowNativeWindow(cmd[1]);
                    break;
                case "show_levelwindow":
                    ShowLevelWindow(cmd[1]);
                    break;
                // The hide commands for the level and armor windows ignore any parameters.
                case "hide_levelwindow":
                    HideLevelWindow();
                    break;
                case "show_armorwindow":
                    ShowArmorWindow(cmd[1]);
                    break;
                case "hide_armorwindow":
                    HideArmorWindow();
                    break;
                case "show_education":
                    Show_Education(cmd[1]);
                    break;
                case "loading":
                    Loading();
                    break;
                case "show_ads":
                    ShowAds(cmd[1]);
                    break;
                case "redraw_dangerview":
                    Redraw_DangerView(cmd[1]);
                    break;
                case "redraw_chargeview":
                    Redraw_EnergyView(cmd[1]);
                    break;
                case "redraw_syncingview":
                    Redraw_SyncingView(cmd[1]);
                    break;
                case "redraw_dolls":
                    Redraw_Dolls(cmd[1]);
                    break;
            }
        }

        public override void RecieveSpecicalCommand(string _command, object _obj)
        {
            // Unlike RecieveThisCommand this splits on every '=', so only the text between the
            // first and second '=' reaches the handler.
            string[] cmd = _command.Split('=');
            switch (cmd[0])
            {
                case "redraw_focus":
                    Redraw_Focus(cmd[1], _obj);
                    break;
                case "navigate":
                    // The object must be the UINavigatePage to start from, or the cast throws.
                    Navigate(cmd[1], (UINavigatePage)_obj);
                    break;
                case "promotion":
                    // The promotion window interprets both the parameter and the object itself.
                    promotionWindow.ReceiveSpecialCommand(cmd[1], _obj);
                    break;
            }
        }

        #endregion

        #region function implement

        //--------------------------------------------------------
        /// <summary>
        /// used to display gold count
        /// </summary>
        private void RedrawGold(string _params)
        {
            // The parameter text is shown as is, without parsing.
            textGoldCount.text = _params;
        }

        /// <summary>
        /// used to display supergold count
        /// </summary>
        private void RedrawSuperGold(string _params)
        {
            textSuperGoldCount.text = _params;
        }

        /// <summary>
        /// used to display playtime
        /// </summary>
        private void RedrawPlayTime(string _params)
        {
            //eg:params = 0_10
            string[] param = _params.Split('_');
            // Params are current_limit. For example, 3_10 shows 3/10, while 10_10 or 12_10 show
            // the current value inside a rich-text color tag, followed by /limit.
            int cur = Convert.ToInt32(param[0]);
            int limit = Convert.ToInt32(param[1]);
            if (cur >= limit)
            {
                //data insufficient
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("<color=#fd615dff>");
                sb.Append(param[0]);
                sb.Append("</color>");
                sb.Append("/");
                sb.Append(param[1]);
                textPlayTime.text = sb.ToString();
            }
            else if (cur == -1)
            {
                textPlayTime.text = "[ ∞ ]";
            }
            else
            {
                //data sufficient
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(param[0]);
                sb.Append("/");
                sb.Append(param[1]);
                textPlayTime.text = sb.ToString();
            }
        }
        private void RedrawPlayTimeProgress(string _params) 
        {
            //eg:params = 0_0.1
            string[] param = _params.Split('_');
            // Params are fill_speed; e.g. 0.5_0.1 starts the bar half full, and Update then adds
            // 0.1 per step.
            float cur = Convert.ToSingle(param[0]);
            float limitTime = Convert.ToSingle(param[1]);

            speedPlayTimeProgress = limitTime;

            imagePlayTimeProgress.fillAmount = cur;
        }

        /// <summary>
        /// used to daily task list
        /// </summary>
        private void RedrawDailyTask(string _params)
        {
            //eg: params == 0_name=Yui/number=0_0_1
            string[] param = _params.Split('_');
            // Only the fields around the first '_' are used: in 0_name=x/number=0_0_1 the index is
            // 0 and the payload name=x/number=0, and the later fields are dropped.
            int index = Convert.ToInt32(param[0]);
            layoutDailyTask.CommandObjectToDo(index, param[1]);
        }

        /// <summary>
        /// use to display event list
        /// </summary>
        private void RedrawEventTask(string _params)
        {
            string[] param = _params.Split('_');
            // Same index_payload handling as the daily tasks, applied to the event list.
            int index = int.Parse(param[0]);
            layoutEventTask.CommandObjectToDo(index, param[1]);
        }

        /// <summary>
        /// used to task list
        /// </summary>
        private void RedrawLevelTask(string _params)
        {
            string[] param = _params.Split('_');
            int index = Convert.ToInt32(param[0]);
            layoutLevelTask.CommandObjectToDo(index, param[1]);
        }

        /// <summary>
        /// used to achievement list
        /// </summary>
        private void RedrawAchievement(string _params)
        {
            string[] param = _params.Split('_');
            int index = Convert.ToInt32(param[0]);
            layoutAchievement.CommandObjectToDo(index, param[1]);
        }

        /// <summary>
        /// used to record
        /// </summary>
        private void RedrawRecord(string _params)
        {
            // The record panel parses the whole parameter string itself.
            panelRecord.ReceiveThisCommand(_params);
        }

        /// <summary>
        /// used to setting settingsec
        /// </summary>
        private void RedrawSetting(string _params)
        {
            
        }

        /// <summary>
        /// used to armor list
        /// </summary>
        private void RedrawArmor(string _params)
        {
            // Same index_payload handling as the other lists; the payload goes to the armor entry
            // at that index.
            string[] param = _params.Split('_');
            int index = Convert.ToInt32(param[0]);
            layoutArmorList.CommandObjectToDo(index, param[1]);
        }

        /// <summary>
        /// used to goods list
        /// </summary>
        private void RedrawGoods(string _params)
        {
            string[] param = _params.Split('_');
            int index = Convert.ToInt32(param[0]);
            layoutGoodsList.CommandObjectToDo(index, param[1]);
        }

        /// <summary>
        /// used to bank list
        /// </summary>
        private void RedrawBank(string _params)
        {
            string[] param = _params.Split('_');
            int index = Convert.ToInt32(param[0]);
            layoutBankList.CommandObjectToDo(index, param[1]);
        }

        /// <summary>
        /// used to chapter list
        /// </summary>
        private void RedrawChapter(string _params)
        {
            string[] param = _params.Split('_');
            int index = Convert.ToInt32(param[0]);
            layoutChapterList.CommandObjectToDo(index, param[1]);
        }

        /// <summary>
        /// used to hero list
        /// </summary>
        private void RedrawHero(string _params)
        {
            string[] param = _params.Split('_');
            int index = Convert.ToInt32(param[0]);
            layoutHeroList.CommandObjectToDo(index, param[1]);
        }


        //--------------------------------------------------------
        /// <summary>
        /// used to add daily task object
        /// </summary>
        private void AddDailyTask(string _params)
        {
            // AddObject returns the new entry's index, and the raw params, with no index prefix,
            // fill that entry at once; redraw commands instead carry the index in front.
            int index = layoutDailyTask.AddObject();
            layoutDailyTask.CommandObjectToDo(index, _params);
        }

        /// <summary>
        /// used to add event task object
        /// </summary>
        private void AddEventTask(string _params)
        {
            int index = layoutEventTask.AddObject();
            layoutEventTask.CommandObjectToDo(index, _params);
        }

        /// <summary>
        /// used to add level task object
        /// </summary>
        private void AddLevelTask(string _params)
        {
            //eg: params == name=Yui/number=0
            int index = layoutLevelTask.AddObject();
            layoutLevelTask.CommandObjectToDo(index, _params);
        }

        /// <summary>
        /// used to add achievement object
        /// </summary>
        private void AddAchievement(string _params)
        {
            //eg: params == name=Yui/number=0
            int index = layoutAchievement.AddObject();
            layoutAchievement.CommandObjectToDo(index, _params);
        }

        /// <summary>
        /// used to add armor object
        /// </summary>
        private void AddArmor(string _params)
        {
            int index = layoutArmorList.AddObject();
            layoutArmorList.CommandObjectToDo(index, _params);
        }

        /// <summary>
        /// used to add goods object
        /// </summary>
        private void AddGoods(string _params)
        {
            int index = layoutGoodsList.AddObject();
            layoutGoodsList.CommandObjectToDo(index, _params);
        }

        /// <summary>
        /// used to add bank object
        /// </summary>
        private void AddBank(string _params)
        {
            int index = layoutBankList.AddObject();
            layoutBankList.CommandObjectToDo(index, _params);
        }

        /// <summary>
        /// used to add chapter object
        /// </summary>
        private void AddChapter(string _params)
        {
            int index = layoutChapterList.AddObject();
            layoutChapterList.CommandObjectToDo(index, _params);
        }

        private void SelectChapter(string _params)
        {
            // Only centers the chapter list on that index; unlike SelectHero, no select command is
            // sent to the entry.
            int index = int.Parse(_params);
            layoutChapterList.CenterOnChild(index);
        }

        /// <summary>
        /// used to add hero object
        /// </summary>
        private void AddHero(string _params)
        {
            int index = layoutHeroList.AddObject();
            layoutHeroList.CommandObjectToDo(index, _params);
        }


        //--------------------------------------------------------
        /// <summary>
        /// used to delete daily task
        /// </summary>
        private void RemoveDailyTask(string _params)
        {
            // Params are just the index, e.g. remove_dailytask=2 removes entry 2 from the daily
            // list.
            int index = Convert.ToInt32(_params);
            layoutDailyTask.RemoveObject(index);
        }

        /// <summary>
        /// used to delete event task
        /// </summary>
        private void RemoveEventTask(string _params)
        {
            int index = Convert.ToInt32(_params);
            layoutEventTask.RemoveObject(index);
        }

        /// <summary>
        /// used to delete level task
        /// </summary>
        private void RemoveLevelTask(string _params)
        {
            int index = Convert.ToInt32(_params);
            layoutLevelTask.RemoveObject(index);
        }

        /// <summary>
        /// used to delete achievement
        /// </summary>
        private void RemoveAchievement(string _params)
        {
            int index = Convert.ToInt32(_params);
            layoutAchievement.RemoveObject(index);
        }

        /// <summary>
        /// used to delete armor
        /// </summary>
        private void RemoveArmor(string _params)
        {
            int index = Convert.ToInt32(_params);
            layoutArmorList.RemoveObject(index);
        }

        /// <summary>
        /// used to delete goods
        /// </summary>
        private void RemoveGoods(string _params)
        {
            int index = Convert.ToInt32(_params);
            layoutGoodsList.RemoveObject(index);
        }

        /// <summary>
        /// used to delete bank
        /// </summary>
        private void RemoveBank(string _params)
        {
            int index = Convert.ToInt32(_params);
            layoutBankList.RemoveObject(index);
        }

        /// <summary>
        /// used to remove chapter
        /// </summary>
        private void RemoveChapter(string _params)
        {
            int index = Convert.ToInt32(_params);
            layoutChapterList.RemoveObject(index);
        }

        /// <summary>
        /// used to remove hero
        /// </summary>
        private void RemoveHero(string _params)
        {
            int index = Convert.ToInt32(_params);
            layoutHeroList.RemoveObject(index);
        }

        /// <summary>
        /// handle new tag
        /// </summary>
        private void HandleNewTags(string _params)
        {
            // Here new-tag paths go to UINewTag.ShowNewTag, whereas the main game's controller
            // passes them to AppedCachePath.
            UINewTag.ShowNewTag(_params);
        }

        /// <summary>
        /// show window
        /// </summary>
        private void ShowWindow(string _params)
        {
            // The window is sent show before its parameters; the level window below receives them
            // in the opposite order.
            panelWindow.ReceiveThisCommand("show");
            panelWindow.ReceiveThisCommand(_params);
        }

        /// <summary>
        /// hide window
        /// </summary>
        private void HideWindow(string _params)
        {
            panelWindow.ReceiveThisCommand("hide");
        }

        private void ShowNativeWindow(string _params)
        {
        }


        /// <summary>
        /// show level info window
        /// </summary>
        private void ShowLevelWindow(string _params)
        {
            // Parameters reach the level panel before show, the reverse of ShowWindow and
            // ShowArmorWindow.
            panelLevel.ReceiveThisCommand(_params);
            panelLevel.ReceiveThisCommand("show");
        }

        /// <summary>
        /// hide level info window
        /// </summary>
        private void HideLevelWindow()
        {
            panelLevel.ReceiveThisCommand("hide");
        }

        /// <summary>
        /// show armor info window
        /// </summary>
        private void ShowArmorWindow(string _params)
        {
            panelArmorWindow.ReceiveThisCommand("show");
            panelArmorWindow.ReceiveThisCommand(_params);
        }

        /// <summary>
        /// hide armor info window
        /// </summary>
        private void HideArmorWindow()
        {
            panelArmorWindow.ReceiveThisCommand("hide");
        }

        /// <summary>
        /// select hero item
        /// </summary>
        private void SelectHero(string _params)
        {
            // Centers the hero list on the entry and then sends that entry select.
            int index = int.Parse(_params);
            layoutHeroList.CenterOnChild(index);
            layoutHeroList.CommandObjectToDo(index, "select");
        }

        /// <summary>
        /// set music slider
        /// </summary>
        private void SetMusicSlider(string _params)
        {
            settingMusic.ReceiveThisCommand(_params);
        }

        /// <summary>
        /// show landingpage basic education
        /// </summary>
        private void Show_Education(string _command)
        {
            education.ReceiveThisCommand(_command);
        }

        /// <summary>
        /// set focus mask
        /// </summary>
        private void Redraw_Focus(string _command, object _obj)
        {
            // The focus mask interprets the command and the attached object.
            focusBG.ReceiveSpecialCommand(_command, _obj);
        }

        /// <summary>
        /// loading effects
        /// </summary>
        private void Loading()
        {
            // loadingBG's active state also feeds isInSyncingView.
            loadingBG.ReceiveThisCommand("fadein");
        }

        private void ShowAds(string _command)
        {
            adsBar.ReceiveThisCommand(_command);
        }

        /// <summary>
        /// navigate
        /// </summary>
        public void Navigate(string _path, Incoming.UIExtension.UINavigatePage _startPage)
        {
            // Runs the base class's path walk as a coroutine on this controller, so disabling the
            // controller stops it.
            StartCoroutine(_Navigate(_startPage, _path));
        }

        private void Redraw_DangerView(string _command)
        {
            dangerView.ReceiveThisCommand(_command);
        }

        private void Redraw_EnergyView(string _command)
        {
            chargeWindow.ReceiveThisCommand(_command);
        }

        private void Redraw_SyncingView(string _command)
        {
            // Only the exact string enable:true shows the view; any other parameter hides it.
            if (_command == "enable:true")
            {
                syncingView.gameObject.SetActive(true);
            }
            else
            {
                syncingView.gameObject.SetActive(false);
            }
        }

        private void Redraw_Dolls(string _command)
        {
            // eg: index:0;enable:true;index:1 ... 
            string[] cmds = _command.Split(';', ':');
            GameObject currentDoll = null;
            for (int i = 0; i < cmds.Length; i += 2)
            {
                switch (cmds[i])
                {
                    case "index":
                        int index = int.Parse(cmds[i + 1]);
                        // An index past the end of dolls selects nothing, so the enable that
                        // follows does nothing.
                        if (index < dolls.Length)
                        {
                            currentDoll = dolls[index];
                        }
                        else
                        {
                            currentDoll = null;
                        }
                        break;
                    case "enable":
                        if (currentDoll != null)
                        {
                            currentDoll.SetActive(bool.Parse(cmds[i + 1]));
                        }
                        // Each enable uses up the selected doll, so another index entry must come
                        // before the next enable takes effect. Keys other than index and enable
                        // are skipped together with their values.
                        currentDoll = null;
                        break;
                }
            }
        }

        #endregion
    }
}

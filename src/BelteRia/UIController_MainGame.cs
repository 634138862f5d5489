/*
 * Drives the in-game HUD from commands of the form name=params; a command without '=' gets an
 * empty parameter. Most handlers pass the parameter to one component, such as the window, head
 * panels, score, report, spell buttons, shop button or buff and debuff containers, sometimes after
 * reading an index from it. Special commands carry an object and feed the blood line slider, the
 * focus mask and pooled damage texts. Awake registers the singleton and then fills a pool of ten
 * damage texts, and OnDisable disposes that pool before the base class clears the singleton.
 */
using System;
using UnityEngine;
using Incoming.UIExtension;

namespace BelteRia
{
    public class UIController_MainGame : UIController
    {
        [SerializeField]
        private UIComponent panelWindow;
        /// <summary>
        /// Indexed by the number before the first '_' in redraw_head.
        /// </summary>
        [SerializeField]
        private UIComponent_Head[] panelHeads;

        [SerializeField]
        private UIComponent_ScoreLabel panelScore;

        [SerializeField]
        private UIComponent_ReportWindow panelReport;

        [SerializeField]
        private UIComponent sliderBloodLine;

        //use to set mask onto spell button
        [SerializeField]
        private UIComponent[] buttonSpell;

        //use to differ if cur scene is food scene
        [SerializeField]
        private UIComponent_ShopButton buttonShop;

        //use to show alert tag
        [SerializeField]
        private UIComponent alertTag;

        [SerializeField]
        private UIComponent education;

        //use to store buffs
        [SerializeField]
        private UIComponent buffContainer;

        //use to store debuffs
        [SerializeField]
        private UIComponent debuffContainer;

        //window focus
        [SerializeField]
        private UIComponent focusBG;

        //loading focus
        [SerializeField]
        private UIComponent loadingBG;

        [SerializeField]
        private UIComponent adsBar;

        [SerializeField]
        private UIComponent dangerView;

        [SerializeField]
        private UIComponent resurrectPanel;

        //damage text template
        [SerializeField]
        private GameObject damageTextTemplate;
        /// <summary>
        /// Created in Awake from damageTextTemplate and disposed in OnDisable; Show_DamageText
        /// draws its texts from it.
        /// </summary>
        private Incoming.Script.GameObjectPool<UIComponent> damageTextPools;

        protected override void Awake()
        {
            // Runs first so the singleton is registered before the pool is built.
            base.Awake();

            //init damageTextPools
            damageTextPools = new Incoming.Script.GameObjectPool<UIComponent>(damageTextTemplate, 10);
            //add to parent to store
            RectTransform parent = damageTextTemplate.transform.parent as RectTransform;
            for (int i = 0; i < 10; i++)
            {
                // Each pooled text is reparented under the template's parent with
                // worldPositionStays false, so it keeps its local position, rotation and scale.
                damageTextPools.GetObject().GetComponent<RectTransform>().SetParent(parent, false);
            }
        }

        protected override void OnDisable()
        {
            // The pool is disposed and nulled before base.OnDisable stops coroutines and clears
            // the singleton.
            damageTextPools.ClearAndDispose();
            damageTextPools = null;
            panelReport = null;

            base.OnDisable();
        }

        #region interface conformance

        public override bool isShowingAnyWindow()
        {
            // A window counts as showing exactly when panelWindow's own active flag is set.
            return panelWindow.gameObject.activeSelf;
        }

        public override bool isInSyncingView()
        {
            // Here only the loading overlay counts as syncing.
            return loadingBG.gameObject.activeSelf;
        }

        public override void RecieveThisCommand(string _command)
        {
            // use '=' seperates _command and _params
            //example _command = "redraw_head=0_show"
            string[] cmd = new string[2];
            // Only the first '=' splits. Without one, as in loading, the whole command is the name
            // and the parameter is empty.
            int sp = _command.IndexOf('=');
            if (sp == -1)
            {
                cmd[0] = _command;
                cmd[1] = string.Empty;
            }
            else
            {
                cmd[0] = _command.Substring(0, sp);
                cmd[1] = _command.Substring(sp + 1, _command.Length - sp - 1);
            }
            switch (cmd[0])
            {
                case "raycaster":
                    // raycaster=active turns UI hits on; any other parameter, including none,
                    // turns them off.
                    if (cmd[1] == "active")
                    {
                        rayCaster.enabled = true;
                    }
                    else
                    {
                        rayCaster.enabled = false;
                    }
                    break;
                case "show_window":
                    ShowWindow(cmd[1]);
                    break;
                case "hide_window":
                    HideWindow(cmd[1]);
                    break;
                case "redraw_head":
                    Redraw_Head(cmd[1]);
                    break;
                case "redraw_score":
                    Redraw_Score(cmd[1]);
                    break;
                case "redraw_report":
                    panelReport.ReceiveThisCommand(cmd[1]);
                    break;
                case "redraw_spellbutton":
                    Redraw_SpellButton(cmd[1]);
                    break;
                case "add_shopitem":
                    Add_ShopItem(cmd[1]);
                    break;
                case "redraw_shopitem":
                    Redraw_ShopItem(cmd[1]);
                    break;
                case "remove_shopitem":
                    Remove_ShopItem(cmd[1]);
                    break;
                case "show_alerttag":
                    Show_AlertTag(cmd[1]);
                    break;
                case "show_education":
                    Show_Education(cmd[1]);
                    break;
                case "add_buff":
                case "redraw_buff":
                case "remove_buff":
                    // The full command, name included, goes to the buff container, e.g.
                    // add_buff=x.
                    Handle_Buff(_command);
                    break;
                case "add_debuff":
                case "redraw_debuff":
                case "remove_debuff":
                    // Replacing _de with _ turns add_debuff=x into add_buff=x, so the debuff
                    // container receives the same command names as the buff container.
                    Handle_Debuff(_command.Replace("_de", "_"));//conform to the 'add buff' protocal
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
                case "redraw_resurrectpanel":
                    Redraw_ResurrectPanel(cmd[1]);
                    break;
                case "newtag":
                    HandleNewTags(cmd[1]);
                    break;
            }
        }

        public override void RecieveSpecicalCommand(string _command, object _obj)
        {
            // Splits on every '=', so only the text between the first and second '=' reaches the
            // handler.
            string[] cmd = _command.Split('=');
            switch (cmd[0])
            {
                case "show_bloodline":
                    ShowBloodLine(cmd[1], _obj);
                    break;
                case "show_text":
                    Show_DamageText(cmd[1], _obj);
                    break;
                case "redraw_focus":
                    Redraw_Focus(cmd[1], _obj);
                    break;
            }
        }

        #endregion

        #region function implement

        /// <summary>
        /// set mask to special spell button
        /// </summary>
        private void Redraw_Focus(string _command, object _obj)
        {
            focusBG.ReceiveSpecialCommand(_command, _obj);
        }

        private void Redraw_SpellButton(string _command)
        {
            // Params are index_state, e.g. 1_mask sends mask to spell button 1; only the text up
            // to the second '_' is forwarded.
            string[] cmds = _command.Split('_');
            int index = int.Parse(cmds[0]);
            buttonSpell[index].ReceiveThisCommand(cmds[1]);
        }

        /// <summary>
        /// set window opened
        /// </summary>
        private void ShowWindow(string _command)
        {
            // show is sent before the parameters.
            panelWindow.ReceiveThisCommand("show");
            panelWindow.ReceiveThisCommand(_command);
        }

        /// <summary>
        /// set window closed
        /// </summary>
        private void HideWindow(string _command)
        {
            panelWindow.ReceiveThisCommand("hide");
        }

        private void Redraw_Head(string _command)
        {
            // Splits at the first '_' only, so 0_show_x sends show_x to head 0; unlike the spell
            // buttons, the rest keeps its underscores.
            int sp = _command.IndexOf('_');
            string[] cmd = new string[2] { _command.Substring(0, sp), _command.Substring(sp + 1, _command.Length - sp - 1) };
            int index = int.Parse(cmd[0]);
            panelHeads[index].ReceiveThisCommand(cmd[1]);
        }

        private void Redraw_Score(string _command)
        {
            panelScore.ReceiveThisCommand(_command);
        }

        private void ShowReport(string _command)
        {
            panelReport.ReceiveThisCommand("show");
            panelReport.ReceiveThisCommand(_command);
        }

        private void HideReport()
        {
            panelReport.ReceiveThisCommand("hide");
        }

        /// <summary>
        /// show bloodline
        /// </summary>
        private void ShowBloodLine(string _command, object _obj)
        {
            sliderBloodLine.ReceiveSpecialCommand(_command, _obj);
        }

        private void Add_ShopItem(string _command)
        {
            // The raw parameter goes to AddNode; removal below takes a node index instead.
            buttonShop.AddNode(_command);
        }

        private void Redraw_ShopItem(string _command)
        {
            buttonShop.ReceiveThisCommand(_command);
        }

        private void Remove_ShopItem(string _command)
        {
            int index = int.Parse(_command);
            buttonShop.RemoveNode(index);
        }

        private void Show_AlertTag(string _command)
        {
            alertTag.ReceiveThisCommand(_command);
        }

        private void Show_Education(string _command)
        {
            education.ReceiveThisCommand(_command);
        }

        private void Handle_Buff(string _command)
        {
            buffContainer.ReceiveThisCommand(_command);
        }

        private void Handle_Debuff(string _command)
        {
            debuffContainer.ReceiveThisCommand(_command);
        }

        private void Show_DamageText(string _command, object _obj)
        {
            UIComponent text;
            // Takes a text from the pool and hands it the command and object.
            damageTextPools.GetObject(out text);
            text.ReceiveSpecialCommand(_command, _obj);
        }

        /// <summary>
        /// loading effects
        /// </summary>
        private void Loading()
        {
            // loadingBG's active state is what isInSyncingView reports.
            loadingBG.ReceiveThisCommand("fadein");
        }

        private void ShowAds(string _command)
        {
            adsBar.ReceiveThisCommand(_command);
        }

        private void Redraw_DangerView(string _command)
        {
            dangerView.ReceiveThisCommand(_command);
        }

        private void Redraw_ResurrectPanel(string _command)
        {
            resurrectPanel.ReceiveThisCommand(_command);
        }

        private void HandleNewTags(string _command)
        {
            // Here new-tag paths go to UINewTag.AppedCachePath, while the landing page passes them
            // to ShowNewTag.
            UINewTag.AppedCachePath(_command);
        }

        #endregion
    }
}

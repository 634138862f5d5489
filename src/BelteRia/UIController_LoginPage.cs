/*
 * Handles login page commands. Window show and hide go to panelWindow, login and register go
 * unchanged to the system through MessageExchanger, and account-cache commands are re-prefixed for
 * the account list. It never reports a window, always reports a syncing view and ignores special
 * commands.
 */
using System;
using UnityEngine;
using Incoming.UIExtension;

namespace BelteRia
{
    public class UIController_LoginPage : UIController
    {
        [SerializeField]
        private UIComponent panelWindow;

        [SerializeField]
        private UIComponent listAccountCaches;

        //teaching from login page
        [SerializeField]
        private UIComponent panelLogin;

        #region interface conformance

        public override void RecieveThisCommand(string _command)
        {
            // Splits on every '=', so cmd[1] holds only the text up to the next '='; login and
            // register forward the full command, so their parameters arrive intact.
            string[] cmd = _command.Split('=');
            switch (cmd[0])
            {
                case "show_window":
                    ShowWindow(cmd[1]);
                    break;
                case "hide_window":
                    HideWindow(cmd[1]);
                    break;
                case "login":
                    Login(_command);
                    break;
                case "register":
                    Regist(_command);
                    break;
                case "redraw_loginpanel":
                    RedrawLoginPanel(cmd[1]);
                    break;
                case "add_accountcache":
                    AddAcount(cmd[1]);
                    break;
                case "remove_accountcache":
                    RemoveAccount(cmd[1]);
                    break;
                case "select_accountcache":
                    SelectAccount(cmd[1]);
                    break;
            }
        }

        public override void RecieveSpecicalCommand(string _command, object _obj)
        {

        }

        #endregion

        #region function implement

        private void ShowWindow(string _command)
        {
            panelWindow.ReceiveThisCommand("show");
            panelWindow.ReceiveThisCommand(_command);
        }

        private void HideWindow(string _command)
        {
            panelWindow.ReceiveThisCommand("hide");
        }

        private void Login(string _command)
        {
            MessageExchanger.SendToSystem(_command);
        }

        private void Regist(string _command)
        {
            MessageExchanger.SendToSystem(_command);
        }

        private void AddAcount(string _command)
        {
            // Rebuilds the list's own command form, e.g. add_accountcache=x becomes add=x; remove
            // and select below follow the same pattern.
            listAccountCaches.ReceiveThisCommand("add=" + _command);
        }

        private void RemoveAccount(string _command)
        {
            listAccountCaches.ReceiveThisCommand("remove=" + _command);
        }

        private void SelectAccount(string _command)
        {
            listAccountCaches.ReceiveThisCommand("select=" + _command);
        }

        private void RedrawLoginPanel(string _command)
        {
            // Exactly true selects hasrecord; any other value selects norecord.
            if (_command == "true")
            {
                panelLogin.ReceiveThisCommand("hasrecord");
            }
            else
            {
                panelLogin.ReceiveThisCommand("norecord");
            }
        }

        public override bool isInSyncingView()
        {
            // Constant answers: the login page always counts as syncing and never as showing a
            // window.
            return true;
        }

        public override bool isShowingAnyWindow()
        {
            return false;
        }
        #endregion
    }
}

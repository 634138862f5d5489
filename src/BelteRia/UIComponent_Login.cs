/*
 * Handles the login and register form and switches between two start buttons. Both actions send
 * "verb=account_password" to the system, with the account lowercased and the password left as
 * typed. Register first requires its two password fields to match; if they differ, it shows a
 * window and sends nothing. "hasrecord" and "norecord" keep exactly one of the two button objects
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;
using System.Text;

namespace BelteRia
{
    public class UIComponent_Login : UIComponent
    {
        [SerializeField]
        InputField loginAccount;
        [SerializeField]
        InputField loginPassword;
        [SerializeField]
        InputField registerAccount;
        [SerializeField]
        InputField registerPassword;
        [SerializeField]
        InputField registerPasswordCheck;

        [SerializeField]
        GameObject objButtonHasRecord;
        [SerializeField]
        GameObject objButtonNoRecord;

        public override void ReceiveThisCommand(string _command)
        {
            switch (_command)
            {
                case "hide_registerwindow":
                    break;
                case "hasrecord":
                    Redraw_HasRecord();
                    break;
                case "norecord":
                    Redraw_NoRecord();
                    break;
            }
        }

        public void Login()
        {
            StringBuilder sb = new StringBuilder(4);
            sb.Append("login=");
            // Typing "Alice" and "pw" gives "login=alice_pw". An underscore joins the two fields.
            sb.Append(loginAccount.text.ToLower());
            sb.Append("_");
            sb.Append(loginPassword.text);

            MessageExchanger.SendToSystem(sb.ToString());
        }

        public void Register()
        {
            if (registerPassword.text != registerPasswordCheck.text)
            {
                // The early return means nothing is sent to the system while the two passwords
                // differ.
                MessageExchanger.SendToUI("show_window=title:NO!;message:passwords you typed is not the same.");
                return;
            }

            StringBuilder sb = new StringBuilder(4);
            sb.Append("register=");
            sb.Append(registerAccount.text.ToLower());
            sb.Append("_");
            sb.Append(registerPassword.text);

            MessageExchanger.SendToSystem(sb.ToString());
        }

        private void Redraw_HasRecord()
        {
            objButtonHasRecord.SetActive(true);
            objButtonNoRecord.SetActive(false);
        }

        private void Redraw_NoRecord()
        {
            objButtonHasRecord.SetActive(false);
            objButtonNoRecord.SetActive(true);
        }
    }
}

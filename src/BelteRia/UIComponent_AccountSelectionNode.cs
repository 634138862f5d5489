/*
 * Represents one account row that shows any received command as its text. A click sends a
 * selectcache request carrying the row's index in the scroll layout. Delete first opens a
 * confirmation window and sends removecache only from that window's Yes delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia
{
    public class UIComponent_AccountSelectionNode : UIComponent
    {
        [SerializeField]
        private Text textMain;

        public override void ReceiveThisCommand(string _command)
        {
            textMain.text = _command;
        }

        public void OnClick()
        {
            MessageExchanger.SendToSystem("selectcache="+indexInAdvancedScrollLayout.ToString());
        }

        public void OnClickDelete()
        {
            MessageExchanger.SendToUI("show_window=title:Confirm!;message:Are you sure to remove this account?;yes:YES!;no:NO!");
            MessageExchanger.AttachWindowDelegateYes(
                delegate ()
                {
                    // The index is read when Yes fires, not when the window opens.
                    MessageExchanger.SendToSystem("removecache="+indexInAdvancedScrollLayout.ToString());
                }
                );
        }
    }
}

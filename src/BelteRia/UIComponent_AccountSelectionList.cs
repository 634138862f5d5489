/*
 * Applies key=value text commands to an account list. "add" appends an entry and forwards the
 * value to it, "remove" deletes the entry at a parsed index, and "select" shows the value as the
 * current account.
 */
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia
{
    public class UIComponent_AccountSelectionList: UIComponent
    {
        [SerializeField]
        private AdvancedScrollLayout list;

        [SerializeField]
        private Text textCurSelectedAccount;

        public override void ReceiveThisCommand(string _command)
        {
            // A command without '=' splits into one element, so reading commandValues[1] throws.
            // Unknown keys fall through the switch and do nothing.
            string[] commandValues = _command.Split('=');

            switch (commandValues[0])
            {
                case "add":
                    int index = list.AddObject();
                    list.CommandObjectToDo(index, commandValues[1]);
                    break;
                case "remove":
                    list.RemoveObject(int.Parse(commandValues[1]));
                    break;
                case "select":
                    textCurSelectedAccount.text = commandValues[1];
                    break;
            }
        }
    }
}

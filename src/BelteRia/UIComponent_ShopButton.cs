using UnityEngine;
using Incoming.UIExtension;

namespace BelteRia
{
    /// <summary>
    /// The in-game item shop: a button that opens and closes the list of owned goods, one
    /// UIComponent_ShopButtonItem row per goods.
    /// </summary>
    public class UIComponent_ShopButton : UIComponent
    {
        [SerializeField]
        private AdvancedScrollLayout list;

        /// <summary>
        /// The list's panel; its active state is whether the shop is open.
        /// </summary>
        [SerializeField]
        private GameObject items;

        /// <summary>
        /// _command is the row's "sprite:..;count:..;id:..".
        /// </summary>
        public void AddNode(string _command)
        {
            list.CommandObjectToDo(list.AddObject(), _command);
        }

        public void RemoveNode(int _index)
        {
            list.RemoveObject(_index);
        }

        /// <summary>
        /// "hide" closes the shop; "<row>_<row command>" redraws a row, e.g. "0_count:5".
        /// </summary>
        public override void ReceiveThisCommand(string _command)
        {
            if (_command == "hide")
            {
                items.SetActive(false);
                return;
            }
            int split = _command.IndexOf('_');
            list.CommandObjectToDo(int.Parse(_command.Substring(0, split)), _command.Substring(split + 1));
        }

        public void OnClick()
        {
            items.SetActive(!items.activeSelf);
        }
    }
}

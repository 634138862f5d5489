/*
 * A button in the level load list. ReceiveThisCommand reads the level name from a command string.
 * OnClick loads that level with the chapter and level IDs held in static fields shared by every
 * such button, then sends a command to hide the loading window.
 */
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;

namespace BelteRia
{
    public sealed class UIComponent_MakerLoadWindowButton : UIComponent
    {
        [SerializeField]
        private Text text;
        private string cachedName;
        public static int chapterID;
        public static int levelID;

        public override void ReceiveSpecialCommand(string _command, object _obj)
        {
            base.ReceiveSpecialCommand(_command, _obj);
        }

        public override void ReceiveThisCommand(string _command)
        {
            // The format is key:value pairs split by ';'. For example, 'name:stage1' sets
            // cachedName to 'stage1'. Other keys are ignored, and a 'name' entry needs its ':'
            // part.
            string[] strs = _command.Split(';');
            for(int i = 0; i < strs.Length; ++i)
            {
                string[] subStrs = strs[i].Split(':');
                switch(subStrs[0])
                {
                    case "name":
                        cachedName = subStrs[1];
                        text.text = cachedName;
                        break;
                }
            }
        }

        public void OnClick()
        {
                MakerUtility.instance.LoadGround(chapterID, levelID, cachedName);
                MessageExchanger.SendToUI("loadingwindow=action:hide");
        }
    }
}

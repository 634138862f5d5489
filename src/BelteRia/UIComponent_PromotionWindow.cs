/*
 * Shows queued popup messages one at a time. ReceiveSpecialCommand adds every string from the
 * object array to the queue, then calls GoNext. GoNext hides the window, and if a message is
 * waiting it shows it and fills in the keys that follow. The button reads Next while more messages
 * wait and OK on the last one. Calling GoNext with the queue empty leaves the window hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Incoming.UIExtension;
using System.Collections.Generic;
using BelteRia.Effect;

namespace BelteRia
{
    public class UIComponent_PromotionWindow : UIComponent
    {
        [SerializeField]
        private GameObject cachedObject;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text info;
        [SerializeField]
        private Text OkButtonText;
        [SerializeField]
        private UIEffect_Refresh refresh;

        private Queue<string> messages = new Queue<string>();



        public override void ReceiveSpecialCommand(string _command, object _obj)
        {
            // GoNext hides the window first and shows it again only if a message is queued, so the
            // final visibility depends on the queue.
            if(_command == "enable:true")
            {
                cachedObject.SetActive(true);
            }
            else
            {
                cachedObject.SetActive(false);
            }
            // The object must be a string array; any other type makes the cast throw, and null
            // throws when Length is read.
            string[] g= (string[])_obj;
            for (int i = 0; i < g.Length; i++) messages.Enqueue(g[i]);
            GoNext();
        }

        public void GoNext()
        {
            cachedObject.SetActive(false);
            if (messages.Count > 0)
            {
                cachedObject.SetActive(true);
                // Both separators split here, so "title:Win;message:Great" becomes title, Win,
                // message, Great, read in steps of two. A value holding ':' or ';' shifts all
                // later pairs.
                string[] g = messages.Dequeue().Split(new char[] { ';', ':'});
                for(int i=0;i<g.Length;i+=2)
                {
                    switch (g[i]) 
                    {
                        case "title":
                            title.text=g[i+1];
                            break;
                        case "message":
                            info.text=g[i+1];
                            break;
                        case "icon":
                            icon.sprite = AdvancedSpriteContainer.GetSprite(g[i+1]);
                            break;
                    }
                }
                if(messages.Count==0)
                {
                    OkButtonText.text = "OK";
                }
                else 
                {
                    OkButtonText.text = "Next";
                }
            }


        }
    }
}

/*
 * Shows short messages with a sound on a bar and hides the bar after each message's duration.
 * Messages that arrive while one is on screen are queued, and Update shows the next one once its
 * start time is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace BelteRia
{
    public class UIComponent_AdsBar : Incoming.UIExtension.UIComponent
    {
        [SerializeField]
        private Effect.UIEffect_Refresh refresh;
        [SerializeField]
        private GameObject attachedObject;
        [SerializeField]
        private Text messageText;
        [SerializeField]
        private string soundName;

        /// <summary>
        /// The earliest level time at which a queued message may be shown.
        /// </summary>
        private float leastNextTime = 0f;
        private Queue<string> commands = new Queue<string>();

        void OnDisable()
        {
            commands.Clear();
            InvokeController.RemoveCall("AdsShutDown");
        }

        void Update()
        {
            if (commands.Count > 0)
            {
                if (Time.timeSinceLevelLoad >= leastNextTime)
                    Show(commands.Dequeue());
            }
        }

        public override void ReceiveThisCommand(string _command)
        {
            // A command is shown at once when the bar is hidden, or when nothing is queued and the
            // wait has passed. Otherwise it is queued.
            if (attachedObject.activeSelf == false || (commands.Count == 0 && Time.timeSinceLevelLoad >= leastNextTime))
            {
                Show(_command);
            }
            else
            {
                commands.Enqueue(_command);
            }
        }

        void Show(string _command)
        {
            string[] tokens = _command.Split(';');
            // The command has the form "message;seconds".
            float time = float.Parse(tokens[1]);

            attachedObject.SetActive(true);
            refresh.Refresh();
            DarkTonic.MasterAudio.MasterAudio.PlaySound(soundName);
            messageText.text = tokens[0];
            // A 4-second message lets the next queued one appear after 3 seconds, before the
            // scheduled hide runs.
            leastNextTime = Time.timeSinceLevelLoad + (time * 0.75f);
            InvokeController.Call("AdsShutDown", time, delegate ()
            {
                refresh.RefreshOut(attachedObject);
            }, true);
        }
    }
}

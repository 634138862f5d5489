/*
 * Shows one task with its progress and reward from "key:value;..." commands. The reward value
 * picks the currency sprite. A value with a leading "@" marks a reward already taken and shows a
 * disabled COMPLETED button; a plain value shows the progress bar. After all pairs are read,
 * reaching max turns the button into ACCEPT unless a button is already showing. Otherwise a change
 * to max or cur redraws the bar. OnClick decides what to do from the button text alone.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia
{
    public class UIComponent_LevelTask : UIComponent
    {
        [SerializeField]
        Text textName;

        [SerializeField]
        Text textDesc;

        [SerializeField]
        Image imageIcon;

        [SerializeField]
        Image imageCurrency;

        [SerializeField]
        GameObject objProgress;

        [SerializeField]
        Text textProgress;

        [SerializeField]
        Image imageProgress;

        [SerializeField]
        GameObject objButton;

        [SerializeField]
        Text textButton;

        [SerializeField]
        UITextNumber textReward;

        /// <summary>
        /// These keep their values between commands, so a command can update cur without sending
        /// max again.
        /// </summary>
        int max;
        int cur;

        bool isProgressChanged = false;

        public override void ReceiveThisCommand(string _command)
        {
            // Reset on every call, so only this command's max or cur can trigger a redraw of the
            // bar.
            isProgressChanged = false;

            string[] data = _command.Split(';');

            for (int i = 0; i < data.Length; i++)
            {
                var d = data[i].Split(':');
                switch (d[0])
                {
                    case "id":
                        gameObject.name = d[1];
                        break;

                    case "name":
                        textName.text = d[1];
                        break;

                    case "describe":
                        textDesc.text = d[1];
                        break;

                    case "icon":
                        var s = AdvancedSpriteContainer.GetSprite(d[1]);
                        if (s != null)
                        {
                            imageIcon.sprite = s;
                        }
                        break;

                    case "max":
                        // Convert.ToInt32 throws on text that is not a number.
                        max = System.Convert.ToInt32(d[1]);
                        isProgressChanged = true;
                        break;

                    case "cur":
                        cur = System.Convert.ToInt32(d[1]);
                        isProgressChanged = true;
                        break;

                    case "reward":

                        // The gold variants use the "Money" sprite, supergold uses "Star", and
                        // playtime uses "Power". Values not listed here change nothing.
                        switch (d[1])
                        {
                            case "@gold":
                                objProgress.SetActive(false);
                                objButton.SetActive(true);
                                textButton.text = "COMPLETED";
                                objButton.GetComponent<Button>().interactable = false;
                                imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Money");
                                break;
                            case "@supergold":
                                objProgress.SetActive(false);
                                objButton.SetActive(true);
                                textButton.text = "COMPLETED";
                                objButton.GetComponent<Button>().interactable = false;
                                imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Star");
                                break;
                            case "@playtime":
                                objProgress.SetActive(false);
                                objButton.SetActive(true);
                                textButton.text = "COMPLETED";
                                objButton.GetComponent<Button>().interactable = false;
                                imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Power");
                                break;
                            case "gold":
                                objProgress.SetActive(true);
                                objButton.SetActive(false);
                                imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Money");
                                break;
                            case "supergold":
                                objProgress.SetActive(true);
                                objButton.SetActive(false);
                                imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Star");
                                break;
                            case "playtime":
                                objProgress.SetActive(true);
                                objButton.SetActive(false);
                                imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Power");
                                break;
                        }
                        break;
                    case "rewardcount":
                        textReward.text = d[1];
                        break;
                }
            }

            // This runs after every pair has been read, so the order of keys does not matter. An
            // active button, such as a COMPLETED one, is left as it is, so a task already claimed
            // stays disabled.
            if (cur >= max)
            {
                if (!objButton.activeSelf)
                {
                    objProgress.SetActive(false);
                    objButton.SetActive(true);
                    textButton.text = "ACCEPT";
                    objButton.GetComponent<Button>().interactable = true;
                }
            }
            else if (isProgressChanged)
            {
                if (!objProgress.activeSelf)
                {
                    objProgress.SetActive(true);
                    objButton.SetActive(false);
                }
                StringBuilder sb = new StringBuilder(32);
                // The text is the label, a line break, then the percentage inside a rich-text size
                // tag.
                sb.Append("PROGRESS\r\n     <size=14>");
                // With cur 3 and max 4, the fill is 0.75 and "p2" shows 75.00 with the current
                // culture's percent sign.
                float process = (float)cur / max;
                sb.Append(process.ToString("p2"));
                sb.Append("</size>");
                textProgress.text = sb.ToString();
                imageProgress.fillAmount = process;
            }
        }

        public void OnClick()
        {
            // The button's label serves as its state: only ACCEPT sends a claim for this scroll
            // index.
            if(textButton.text=="ACCEPT")
            {
                MessageExchanger.SendToSystem("get_reward_leveltask=" + indexInAdvancedScrollLayout.ToString());
            }
            else
            {
                MessageExchanger.SendToUI("show_window=title:Hey!;message:You have already received this reward.;yes:OK");
            }
        }
    }
}

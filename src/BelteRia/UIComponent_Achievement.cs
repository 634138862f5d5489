/*
 * Shows one achievement entry from text commands made of "key:value" pairs joined by ';', filling
 * in its name, description, icon, reward currency, reward amount and progress. After all pairs are
 * applied, cur is compared with max to choose between a progress gauge and a button. The button's
 * caption then decides what OnClick does: ACCEPT asks the system for the reward, any other caption
 * shows a notice that the reward was already received.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia
{
    public class UIComponent_Achievement : UIComponent
    {
        [SerializeField]
        private Text textName;
        [SerializeField]
        private Text textDesc;
        [SerializeField]
        private Image imageIcon;
        [SerializeField]
        private Image imageCurrency;
        [SerializeField]
        private GameObject objProgress;
        [SerializeField]
        private Text textProgress;
        [SerializeField]
        private Image imageProgress;
        [SerializeField]
        private GameObject objButton;
        [SerializeField]
        private Text textButton;
        [SerializeField]
        private UITextNumber textReward;
        
        /// <summary>
        /// max and cur keep their values between commands, so a command that carries only "cur" is
        /// compared with a max set by an earlier command.
        /// </summary>
        private int max;
        private int cur;
        
        /// <summary>
        /// Cleared at the start of each command and set only by a max or cur pair, so the gauge
        /// text and fill are rebuilt only when progress data arrives.
        /// </summary>
        private bool isProgressChanged;

        public override void ReceiveThisCommand(string _command)
        {
            isProgressChanged = false;

            // For "name:Foo;max:10;cur:3" the tokens are "name:Foo", "max:10" and "cur:3". Each is
            // split on ':' and its second part is used as the value.
            string[] tokens = _command.Split(';');

            for (int i = 0; i < tokens.Length; ++i)
            {
                string[] tokenDetail = tokens[i].Split(':');

                // Keys not matched by any case are skipped without effect.
                switch (tokenDetail[0])
                {
                    case "id":
                        gameObject.name = tokenDetail[1];
                        break;
                    case "name":
                        textName.text = tokenDetail[1];
                        break;
                    case "describe":
                        textDesc.text = tokenDetail[1];
                        break;
                    case "icon":
                        // If no sprite is found, the icon keeps whatever sprite it already had.
                        Sprite tempIcon = AdvancedSpriteContainer.GetSprite(tokenDetail[1]);
                        if (tempIcon != null)
                        {
                            imageIcon.sprite = tempIcon;
                        }
                        break; 
                    case "max":
                        max = Convert.ToInt32(tokenDetail[1]);
                        isProgressChanged = true;
                        break;
                    case "cur":
                        cur = Convert.ToInt32(tokenDetail[1]);
                        isProgressChanged = true;
                        break;
                    case "reward":
                        // A value starting with '@' marks a reward already taken: the gauge is
                        // hidden and the button shows a disabled COMPLETED. A plain value shows
                        // the gauge and hides the button. Both kinds set the currency sprite.
                        switch (tokenDetail[1])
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
                        textReward.text = tokenDetail[1];
                        break;
                }
            }

            // Check that Achievement are completed or not.
            if (cur >= max)
            {
                // The completion check runs only after every pair is applied. Because '@' rewards
                // leave the button active, an entry already marked COMPLETED is not switched to
                // ACCEPT. Only an entry whose button is hidden gets the enabled ACCEPT state.
                if (objButton.activeSelf == false)
                {
                    objProgress.SetActive(false);
                    objButton.SetActive(true);
                    textButton.text = "ACCEPT";
                    objButton.GetComponent<Button>().interactable = true;
                }
            }
            // Not completed.
            else
            {
                // A command without max or cur leaves the existing gauge as it was.
                if (isProgressChanged == true)
                {
                    // Is the progress gauge not shown?
                    if (objProgress.activeSelf == false)
                    {
                        objProgress.SetActive(true);
                        objButton.SetActive(false);
                    }

                    StringBuilder progressString = new StringBuilder(32);
                    progressString.Append("PROGRESS\r\n     <size=14>");
                    // With cur 3 and max 4 the ratio is 0.75. It is shown as a percentage with two
                    // decimals and also used as the image fill amount.
                    float progressRatio = cur / (float)max;
                    progressString.Append(progressRatio.ToString("p2"));
                    progressString.Append("</size>");
                    textProgress.text = progressString.ToString();
                    imageProgress.fillAmount = progressRatio;
                }
            }
        }

        public void OnClick()
        {
            // The caption set in ReceiveThisCommand serves as the claim state. Only ACCEPT sends a
            // request.
            if (textButton.text == "ACCEPT")
            {
                // The request carries the inherited indexInAdvancedScrollLayout value appended
                // after '='.
                MessageExchanger.SendToSystem("get_reward_achievement=" + indexInAdvancedScrollLayout);
            }
            else
            {
                MessageExchanger.SendToUI("show_window=title:Hey!;message:You have already received this reward.;yes:OK");
            }
        }
    }
}

/*
 * Renders one daily-task row from semicolon-separated key:value commands and switches it between a
 * progress display and a reward button. Text, icon and reward fields are applied as they arrive.
 * max and cur are kept in fields across calls, and after every command the row decides whether to
 * show an ACCEPT button or a redrawn progress bar. OnClick reads the button label back to decide
 * between claiming the reward through the system channel and showing an already-received message.
 */
using System.Text;
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;

namespace BelteRia
{
    public class UIComponent_DailyTask : UIComponent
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
        /// max and cur persist between commands, so a command carrying only cur is compared against
        /// the last max received.
        /// </summary>
        private int max;
        private int cur;
        /// <summary>
        /// Set only when this command contained max or cur; it limits redrawing of the progress
        /// text and fill to those commands.
        /// </summary>
        private bool isProgressChanged = false;

        public override void ReceiveThisCommand(string _command)
        {
            isProgressChanged = false;
            var commands = _command.Split(';');
            for (int i = 0; i < commands.Length; i++)
            {
                var cs = commands[i].Split(':');
                switch (cs[0])
                {
                    case "id":
                        this.gameObject.name = cs[1];
                        break;
                    case "name":
                        this.textName.text = cs[1];
                        break;
                    case "describe":
                        this.textDesc.text = cs[1];
                        break;
                    case "icon":
                        var s = AdvancedSpriteContainer.GetSprite(cs[1]);
                        if (s != null)
                        {
                            this.imageIcon.sprite = s;
                        }
                        break;
                    case "max":
                        this.max = System.Convert.ToInt32(cs[1]);
                        isProgressChanged = true;
                        break;
                    case "cur":
                        cur = System.Convert.ToInt32(cs[1]);
                        isProgressChanged = true;
                        break;
                    case "reward":
                        // Values prefixed with @ show a disabled COMPLETED button with the
                        // currency icon, while the plain values show the progress area instead.
                        // The three currencies map to the Money, Star and Power sprites.
                        switch (cs[1])
                        {
                            case "@gold":
                                this.objProgress.SetActive(false);
                                this.objButton.SetActive(true);
                                this.textButton.text = "COMPLETED";
                                this.objButton.GetComponent<Button>().interactable = false;
                                this.imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Money");
                                break;
                            case "@supergold":
                                this.objProgress.SetActive(false);
                                this.objButton.SetActive(true);
                                this.textButton.text = "COMPLETED";
                                this.objButton.GetComponent<Button>().interactable = false;
                                this.imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Star");
                                break;
                            case "@playtime":
                                this.objProgress.SetActive(false);
                                this.objButton.SetActive(true);
                                this.textButton.text = "COMPLETED";
                                this.objButton.GetComponent<Button>().interactable = false;
                                this.imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Power");
                                break;
                            case "gold":
                                this.objProgress.SetActive(true);
                                this.objButton.SetActive(false);
                                this.imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Money");
                                break;
                            case "supergold":
                                this.objProgress.SetActive(true);
                                this.objButton.SetActive(false);
                                this.imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Star");
                                break;
                            case "playtime":
                                this.objProgress.SetActive(true);
                                this.objButton.SetActive(false);
                                this.imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Power");
                                break;
                        }
                        break;
                    case "rewardcount":
                        this.textReward.text = cs[1];
                        break;
                    default:
                        break;
                }
            }
            // Runs after every pair is applied, so key order inside one command does not matter.
            // With max 0 and cur 0 this branch is taken and the row offers ACCEPT.
            if (cur >= max)
            {
                // A button that is already showing, such as COMPLETED set by an @ reward, is left
                // as it is.
                if (!this.objButton.activeSelf)
                {
                    this.objProgress.SetActive(false);
                    this.objButton.SetActive(true);
                    this.textButton.text = "ACCEPT";
                    this.objButton.GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                if (isProgressChanged)
                {
                    // This brings the progress area back even if the reward branch showed the
                    // button earlier in the same command.
                    if (!this.objProgress.activeSelf)
                    {
                        this.objProgress.SetActive(true);
                        this.objButton.SetActive(false);
                    }
                    StringBuilder builder = new StringBuilder(32);
                    builder.Append("PROGRESS\r\n     <size=14>");
                    // For example, cur 3 and max 4 give f = 0.75. It is shown through the p2
                    // format as 75.00 % under the current culture and also used as the image fill
                    // amount.
                    float f = (float)cur / (float)max;
                    builder.Append(f.ToString("p2"));
                    builder.Append("</size>");
                    this.textProgress.text = builder.ToString();
                    this.imageProgress.fillAmount = f;
                }
            }
        }

        public void OnClick()
        {
            // The button label is the only state checked, so ACCEPT must stay the exact text set
            // above.
            if (this.textButton.text == "ACCEPT")
            {
                // The row's position in the scroll layout is sent as the task index.
                MessageExchanger.SendToSystem("get_reward_dailytask=" + this.indexInAdvancedScrollLayout);
            }
            else
            {
                MessageExchanger.SendToUI("show_window=title:Hey!;message:You have already received this reward.;yes:OK");
            }
        }
    }
}

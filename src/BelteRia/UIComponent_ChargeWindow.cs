/*
 * Shows a purchase prompt whose title, description and price text are set by semicolon-separated
 * key:value commands. An enable:true pair activates the window and plays the refresh effect, and
 * enable:false hands the object to RefreshOut. Confirming sends a buyplaytime request to the
 * system side and closes the window, while declining only closes it.
 */
using BelteRia.Effect;
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;

namespace BelteRia
{
    public class UIComponent_ChargeWindow : UIComponent
    {
        [SerializeField]
        private UIEffect_Refresh refreshEffect;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text descText;
        [SerializeField]
        private Text numberText;


        public override void ReceiveThisCommand(string _command)
        {
            var commands = _command.Split(';');
            for (int i = 0; i < commands.Length; i++)
            {
                var cs = commands[i].Split(':');
                switch (cs[0])
                {
                    case "enable":
                        // bool.Parse accepts only true or false in any letter case; other text
                        // throws and stops the remaining pairs.
                        bool isActive = bool.Parse(cs[1]);
                        if (isActive)
                        {
                            this.gameObject.SetActive(true);
                            this.refreshEffect.Refresh();
                        }
                        else
                        {
                            this.refreshEffect.RefreshOut(this.gameObject);
                        }
                        break;
                    case "title":
                        this.titleText.text = cs[1];
                        break;
                    case "describe":
                        this.descText.text = cs[1];
                        break;
                    case "price":
                        this.numberText.text = cs[1];
                        break;
                    default:
                        break;
                }
            }
        }

        public void OnClickYes()
        {
            // The request carries no amount, and the window is deactivated right away without the
            // refresh effect.
            MessageExchanger.SendToSystem("buyplaytime=");
            this.gameObject.SetActive(false);
        }

        public void OnClickNo()
        {
            this.gameObject.SetActive(false);
        }
    }
}

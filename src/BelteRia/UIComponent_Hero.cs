/*
 * Builds one hero entry in a scrolling list and turns its button presses into text messages.
 * ReceiveThisCommand either runs one of four action words or reads a "key:value;key:value" list.
 * From that list it writes the name, icon and GameObject name straight away and stores the other
 * values as strings. GetUpdateInfos hands those stored strings back in one of two fixed orders.
 * The click handlers look up this entry's hero through indexInAdvancedScrollLayout in
 * PelreVio.PELVITIXContainer.instance. They then post text through MessageExchanger, either to the
 * UI or to the system.
 */
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia
{
    public class UIComponent_Hero : UIComponent
    {
        [SerializeField]
        private Text textName;
        [SerializeField]
        private Image imageIcon;
        [SerializeField]
        private Image imageColumn;

        /// <summary>
        /// These values are stored exactly as received and are read only by GetUpdateInfos. Each
        /// stays empty until a command carries its key, and it keeps its last value when a later
        /// command leaves that key out.
        /// </summary>
        private string level = string.Empty;
        private string exppercent = "0.0";
        private string currency = string.Empty;
        private string price = string.Empty;
        private string weight = string.Empty;
        private string damage = string.Empty;
        private string health = string.Empty;
        private string hprestore = string.Empty;
        private string expMult = string.Empty;
        private string critical = string.Empty;
        private string goldadd = string.Empty;
        private string armoricon = string.Empty;
        private string armordesc = string.Empty;
        /// <summary>
        /// Starts false, so a hero entry that never gets "canbuy" reports "False" in the purchase
        /// layout.
        /// </summary>
        private bool canBuy;

        public override void ReceiveThisCommand(string _command)
        {
            switch (_command)
            {
                case "show_armorwindow":
                    OnClickArmor();
                    break;
                case "show_spell":
                    OnClickSpell();
                    break;
                case "buy":
                    OnClickBuy();
                    break;
                case "select":
                    // Turns the Toggle on this same GameObject on instead of recolouring here.
                    // GetComponent returns null if no Toggle is attached, and then this line
                    // throws.
                    GetComponent<Toggle>().isOn = true;
                    break;
                default:
                    // Any other text is read as a field list. For example,
                    // "id:7;name:Knight;level:3" gives three pairs. Unknown keys are skipped. Each
                    // pair needs a colon because cmd[1] is read without a length check, and with
                    // "a:b:c" only "b" is kept.
                    var cmds = _command.Split(';');

                    for (int i = 0; i < cmds.Length; i++)
                    {
                        var cmd = cmds[i].Split(':');

                        switch (cmd[0])
                        {
                            case "id":
                                gameObject.name = cmd[1];
                                break;
                            case "name":
                                textName.text = cmd[1];
                                break;
                            case "level":
                                level = cmd[1];
                                break;
                            case "exppercent":
                                exppercent = cmd[1];
                                break;
                            case "icon":
                                // If the sprite lookup returns null, the previous icon stays.
                                var s = AdvancedSpriteContainer.GetSprite(cmd[1]);
                                if (s != null)
                                {
                                    imageIcon.sprite = s;
                                }
                                break;
                            case "currency":
                                currency = cmd[1];
                                break;
                            case "price":
                                price = cmd[1];
                                break;
                            case "weight":
                                weight = cmd[1];
                                break;
                            case "damage":
                                damage = cmd[1];
                                break;
                            case "health":
                                health = cmd[1];
                                break;
                            case "hprestore":
                                hprestore = cmd[1];
                                break;
                            case "expMult":
                                expMult = cmd[1];
                                break;
                            case "critical":
                                critical = cmd[1];
                                break;
                            case "goldadd":
                                goldadd = cmd[1];
                                break;
                            case "armoricon":
                                armoricon = cmd[1];
                                break;
                            case "armordescribe":
                                armordesc = cmd[1];
                                break;
                            case "canbuy":
                                // bool.Parse accepts "true" or "false" in any letter case and
                                // throws on any other text.
                                canBuy = bool.Parse(cmd[1]);
                                break;
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// A level of exactly "0" selects the four-item purchase layout. Any other level, including
        /// the initial empty string, gives the ten-item stats layout. The consumer reads these by
        /// position, so the order of items matters.
        /// </summary>
        public override string[] GetUpdateInfos()
        {
            if (level == "0")
            {
                return new string[] { currency, price, weight, canBuy.ToString()};
            }

            return new string[] { level, exppercent, damage, hprestore, expMult, health,
                goldadd, critical, armoricon, armordesc};
        }

        private void OnClickArmor()
        {
            // Reads the hero's armorID by this entry's scroll index and passes it to
            // GetArmorStringsOfHero.
            int armorIndex = PelreVio.PELVITIXContainer.instance.heroList.GetValueWithIndex(indexInAdvancedScrollLayout).armorID;

            string armorStrings = PelreVio.PELVITIXContainer.instance.GetArmorStringsOfHero(armorIndex);

            // The result "_-1" is treated the same as null, so both lead to the "no equipment"
            // window.
            if (armorStrings == "_-1")
            {
                armorStrings = null;
            }

            if (armorStrings != null)
            {
                // With index 2 and armor strings "x", this builds "show_armorwindow=2_x".
                System.Text.StringBuilder sb = new System.Text.StringBuilder(32);
                sb.Append("show_armorwindow=");
                sb.Append(this.indexInAdvancedScrollLayout.ToString());
                sb.Append("_");
                sb.Append(armorStrings);

                MessageExchanger.SendToUI(sb.ToString());
            }
            else
            {
                // The Yes delegate is attached after the window message is sent. Pressing Yes
                // navigates the "Hero" book page to Main/Shop/Armor.
                MessageExchanger.SendToUI("show_window=title:Tip;message:You have no suitable equipment.;yes:Purchase;no:Close");
                MessageExchanger.AttachWindowDelegateYes(() => {
                    var page = UINavigateBook.GetPage("Hero");
                    page.Navigate("Main/Shop/Armor");
                });
            }
        }

        private void OnClickSpell()
        {
            int armorIndex = PelreVio.PELVITIXContainer.instance.heroList.GetValueWithIndex(indexInAdvancedScrollLayout).armorID;

            // An armorID of 0 means no equipment. Otherwise the armor is found by key, its spell
            // is taken from spellList at the armor's spellID, and the description uses the armor's
            // current spell level.
            if (armorIndex != 0)
            {
                var armorData = PelreVio.PELVITIXContainer.instance.armorList.GetValueWithKey(armorIndex);
                var spellData = PelreVio.PELVITIXContainer.instance.spellList[armorData.spellID];

                MessageExchanger.SendToUI("show_window=title:" + spellData.name
                    + ";icon:" + armorData.icon + ";message:" + spellData.GetDescribe(armorData.curSpellLevel) + ";yes:Close");
            }
            else
            {
                MessageExchanger.SendToUI("show_window=title:提示;message:Hero is not wearing any equipment.;yes:Close");
            }
        }

        private void OnClickBuy()
        {
            // Only the scroll index is sent, and the system side handles the purchase.
            MessageExchanger.SendToSystem("buy_hero=" + indexInAdvancedScrollLayout);
        }

        public void OnClickSelection(bool _selection)
        {
            // Turning the toggle on both recolours the entry and tells the system. Turning it off
            // only restores the colour and sends nothing.
            if (_selection)
            {
                imageColumn.color = UIController.PinkColor;
                MessageExchanger.SendToSystem("select_hero=" + indexInAdvancedScrollLayout);
            }
            else
            {
                imageColumn.color = UIController.DarkBlueColor;
            }
        }
    }
}

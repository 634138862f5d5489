/*
 * Represents one store entry, parsed from a row of text parameters, that grants an amount of one
 * currency, and renders it as a key:value command string for the UI. The productID prefix picks
 * the flow: "@ads" is a watch entry, a leading '*' marks a non-consumable, and anything else is a
 * consumable. Buy hands the purchase to Native and listens on Native.OnBuy to hide the syncing
 * view. Unlock credits the currency, and for '*' items it also raises count and saves. While
 * refIndex is -1 the UI shows SYNCING and Buy shows an error instead of buying.
 */
using System.Text;
using UnityEngine;
using Incoming.Script;
using Incoming.SDK;

namespace PelreVio {
    public class PELVITIXNode_Bank : PELVITIXNode_Item {
        /// <summary>
        /// Amount of currency granted per unit in Unlock; for '*' items it also accumulates
        /// purchases, so a positive value makes the UI show PURCHASED.
        /// </summary>
        public int count;
        public string priceString;

        /// <summary>
        /// 比厂家向上浮动多少，单位：百分比
        /// 本来是int，为了方便计算改成float
        /// </summary>
        public float discount;
        public string productID;

        /// <summary>
        /// Index passed to Native.instance.Buy; -1 means no store entry is linked yet.
        /// </summary>
        public int refIndex = -1;

        public PELVITIXNode_Bank (string[] _params) {
            id = int.Parse(_params[0]);
            name = _params[2];
            icon = _params[3];
            describe = _params[4];

            // An unrecognised currency name leaves currency at its inherited value.
            switch (_params[5]) {
                case "Gold":
                    currency = Currency.gold;
                    break;
                case "Crystal":
                    currency = Currency.supergold;
                    break;
                case "Energy":
                    currency = Currency.playtime;
                    break;
            }

            count = int.Parse(_params[6]);

            // The real-money price is not a number here; its display text is stored separately
            // through SetPriceString.
            price = -1;

            // Parsed with invariant culture so a value like "0.2" reads the same under every
            // device locale.
            discount = float.Parse(_params[8], System.Globalization.CultureInfo.InvariantCulture);

            productID = _params[16];
        }

        public override string fullUICommand {
            get {
                StringBuilder _command = new StringBuilder();
                _command.Append("id:");
                _command.Append(id);
                _command.Append(";name:");
                _command.Append(name);
                _command.Append(";describe:");
                _command.Append(describe);
                _command.Append(";icon:");
                _command.Append(icon);

                // The first character of productID selects the price text; an '@' ID other than
                // "@ads" gets no price entry at all.
                switch (productID[0]) {
                    case '@':
                        if (productID == "@ads") {
                            _command.Append(";price:WATCH");
                        }
                        break;
                    case '*':
                        if (count > 0) { // 仅限非消耗性商品
                            _command.Append(";price:PURCHASED");
                        } else {
                            // Not yet owned: with no linked store entry show SYNCING, otherwise
                            // the price, "or" and RESTORE on separate lines through AppendLine.
                            if (refIndex == -1) {
                                _command.Append(";price:SYNCING");
                            } else {
                                _command.Append(";price:");
                                _command.AppendLine(priceString);
                                _command.AppendLine("or");
                                _command.Append("RESTORE");
                            }
                            
                        }
                        break;
                    default:
                        if (refIndex == -1) {
                            _command.Append(";price:SYNCING");
                        } else {
                            _command.Append(";price:" + priceString);
                        }
                        break;
                }

                // The p0 format multiplies by 100 and drops decimals, so 0.2 shows as 20 percent;
                // zero is written as a plain 0.
                if (discount == 0) {
                    _command.Append(";discount:0");
                } else {
                    _command.Append(";discount:");
                    _command.Append(discount.ToString("p0"));
                }
                return _command.ToString();
            }
        }

        public void SetPriceString (string _price) {
            priceString = _price;
        }

        public void Buy () {
            if (string.IsNullOrEmpty(productID)) {
                return;
            }
            if (productID == "@ads") {
            } else {
                // Both a linked entry and a live Native instance are required, and the result
                // handler is attached before the purchase starts.
                if (refIndex != -1 && Native.instance != null) {
                    Native.OnBuy += OnBuyResultReturned;
                    if (productID[0] == '*') { // 非消耗性物品，需要验证当前账号是否已经购买过
                        // The dialog's Yes button runs Restore and No runs Purchase; both show the
                        // syncing view before calling Native.
                        MessageExchanger.SendToUI("show_window=title:Alert;message:This is a non-consumable item. If you have purcahsed it before, please click \"Restore\" button.;yes:Restore;no:Purchase");
                        MessageExchanger.AttachWindowDelegateYes(() => {
                            MessageExchanger.SendToUI("redraw_syncingview=enable:true");
                            Native.instance.Restore();
                        });
                        MessageExchanger.AttachWindowDelegateNo(() => {
                            MessageExchanger.SendToUI("redraw_syncingview=enable:true");
                            Native.instance.Buy(refIndex);
                        });
                    } else {
                        MessageExchanger.SendToUI("redraw_syncingview=enable:true");
                        Native.instance.Buy(refIndex);
                    }
                } else {
                    MessageExchanger.SendToUI("show_window=title:Error;message:The store is trying to get data online, please try again later.;yes:OK");
                }
            }
        }


        public void Unlock (int _count) {
            // Example: count 100 and _count 2 credits 200; a zero or negative _count credits
            // nothing but still fires the event and hides the syncing view.
            if (_count > 0) {
                PELVITIXContainer.instance.ChangeMoney(currency, count * _count);
            }

            CloudEvent.FireEvent("Purchase_Items", "ID", id, "Count", _count);
            MessageExchanger.SendToUI("redraw_syncingview=enable:false");

            // Only '*' items keep a running count and are saved through the Bank command.
            if (productID[0] == '*') {
                count += _count;
                // 添加到序列化模块
                PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Bank, id);
            }
        }
        void OnBuyResultReturned (string obj) {
            // Unsubscribes itself so each subscription made in Buy handles one result.
            Native.OnBuy -= OnBuyResultReturned;
            MessageExchanger.SendToUI("redraw_syncingview=enable:false");
        }
    }
}

using System.Text;

namespace PelreVio
{
    /// <summary>
    /// The Goods belongs to both Magic Shop and Time Warp shop.
    /// E.g. Instant relive; Extend Skill Time...
    /// </summary>
    public class PELVITIXNode_Goods : PELVITIXNode_Item
    {
        /// <summary>
        /// it should be a cumulative count,* Custome count for every product.
        /// or Multiple
        /// </summary>
        public int maxCount, curCount;
        /// <summary>
        /// This is designed for a consumeable system:
        /// Combine the melee goods' effect into a melee weapon.
        /// The melee goods should not be more complerx than this
        /// </summary>
        public int attachedSpell;
        /// <summary>
        /// This goods's singularities.
        /// Every goods should find its way to differ from other goods,
        /// because Goods itself is not much complex.
        /// </summary>
        private bool isPackage;
        /// <summary>
        /// Load Data
        /// </summary>
        public PELVITIXNode_Goods(string[] _params, bool _isPackage)
        {
            // A package reuses two columns: attachedSpell holds the id of the goods it fills, and
            // maxCount holds how many units it adds.
            isPackage = _isPackage;
            id = int.Parse(_params[0]);
            name = _params[2];
            icon = _params[3];
            describe = _params[4];
            // Read the Currency
            switch (_params[5])
            {
                case "Gold":
                    currency = Currency.gold;
                    break;
                case "Crystal":
                    currency = Currency.supergold;
                    break;
            }
            price = int.Parse(_params[6]);
            maxCount = int.Parse(_params[11]);
            attachedSpell = int.Parse(_params[14]);
        }

        /// <summary>
        /// This function returns valid ID if the goods is a package
        /// </summary>
        private int referencedGoodsID
        {
            get
            {
                // -1 marks a normal goods item; the package branches are the only code that looks
                // it up.
                if (isPackage) { return attachedSpell; }
                return -1;
            }
        }
        /// <summary>
        /// Should the package be unpacked, it would contains
        /// different amount of goods.
        /// </summary>
        private int packageSize
        {
            get
            {
                if (isPackage) { return maxCount; }
                return -1;
            }
        }

        /// <summary>
        /// Save rows hold the id in column 0 and the current count in column 1.
        /// </summary>
        public override void LoadSaveInfos(string[] _params)
        {
            curCount = int.Parse(_params[1]);
        }

        public override string fullUICommand
        {
            get
            {
                StringBuilder sb = new StringBuilder(256);
                sb.Append("id:"); sb.Append(id);
                sb.Append(";name:"); sb.Append(name);
                sb.Append(";describe:"); sb.Append(describe);
                sb.Append(";icon:"); sb.Append(icon);

                sb.Append(";currency:"); sb.Append(currency.ToString("g"));
                sb.Append(";price:"); sb.Append(price.ToString());
                if (isPackage)
                {
                    // The referenced goods must already be loaded, or its name cannot be read.
                    PELVITIXNode_Goods _target = PELVITIXContainer.instance.goodsList.GetValueWithKey(referencedGoodsID);
                    // Indicates it's a package
                    sb.Append(";package:");
                    sb.Append(isPackage);

                    sb.Append(";effect:A one-time increase of <color=#76d94fff>");
                    sb.Append(packageSize); sb.Append("</color> ");
                    sb.Append(_target.name);
                    // Unsued
                    sb.Append(";count:PKG");
                }
                else
                {
                    sb.Append(";count:"); sb.Append(curCount.ToString());

                    // For non-package goods, attachedSpell indexes the spell list directly.
                    sb.Append(";effect:"); sb.Append(PELVITIXContainer.instance.spellList[attachedSpell].GetDescribe(0));
                }
                return sb.ToString();
            }
        }

        public void Buy()
        {
            // Un enough Money
            if (!PELVITIXContainer.instance.CheckMoney(currency, price))
            {
                if (currency == Currency.gold)
                {
                    MessageExchanger.SendToUI("show_window=title:Error;message:Astrals are insufficient.;yes:OK");
                }
                else
                {
                    MessageExchanger.SendToUI("show_window=title:Error;message:Star Crystals are insufficient.;yes:OK");
                }
                return;
            }
            if (!isPackage)
            {
                // In Case pick more than it can carry
                if (curCount + 1 > maxCount)
                {
                    MessageExchanger.SendToUI("show_window=title:Error;message:You can’t carry any more this kind of items.;yes:OK");
                    return;
                }
                PELVITIXContainer.instance.ChangeMoney(currency, -price);
                UnLock(1);
            }
            else
            {
                PELVITIXNode_Goods _target = PELVITIXContainer.instance.goodsList.GetValueWithKey(referencedGoodsID);
                // In Case pick more than it can carry
                if (_target.curCount + packageSize > _target.maxCount)
                {
                    MessageExchanger.SendToUI("show_window=title:Error;message:You can’t carry any more this kind of items.;yes:OK");
                    return;
                }
                PELVITIXContainer.instance.ChangeMoney(currency, -price);
                _target.UnLock(packageSize);
                // Update UI TO show max count
                MessageExchanger.SendToUI("redraw_goods=" + PELVITIXContainer.instance.goodsList.GetIndexOfKey(referencedGoodsID) + "_count:" + _target.curCount);
            }
        }

        /// <summary>
        /// Despite its name, _index is the amount to add; each call saves the new total and reports
        /// the amount added.
        /// </summary>
        public void UnLock(int _index)
        {
            curCount += _index;
            // Only send the changed part
            updateUICommand = "count:" + curCount.ToString();
            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Goods, new object[] { id, curCount });
            // Record
            CloudEvent.FireEvent("Purchase_Items", "ID", id, "Count", _index);
        }
    }
}

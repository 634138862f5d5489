using Incoming.Script;

namespace PelreVio
{
    /// <summary>
    /// Base of the items sold in the shops, e.g. goods and armor.
    /// </summary>
    public abstract class PELVITIXNode_Item : PELVITIXNode
    {
        /// <summary>
        /// Name of the Goods
        /// Describe the Goods
        /// </summary>
        public string name, icon, describe;
        /// <summary>
        /// Using which currency to buy this goods
        /// Price
        /// </summary>
        public Currency currency;
        /// <summary>
        /// Price is charged in the currency above; the subclasses take both from columns 5 and 6.
        /// </summary>
        public int price;
        /// <summary>
        /// Child Init
        /// </summary>
        protected PELVITIXNode_Item() { }
    }
}

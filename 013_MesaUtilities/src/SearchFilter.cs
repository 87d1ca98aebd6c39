/*
 * Serializable search filter entry holding display text, a value and a quantity. The only
 * constructor takes every member, passing child item, lookup and tagging types through
 * MesaUtilsBase.ParseString, while item type, display and value are stored as given.
 */
using System;

namespace MesaUtilities
{
    [Serializable]
    public class SearchFilter
    {
        public string ItemType { get; set; }
        public string ChildItemType { get; set; }
        public string LookupType { get; set; }
        public string TaggingType { get; set; }
        public string Display { get; set; }
        public string Value { get; set; }
        public int Qty { get; set; }
        /// <summary>
        /// The argument order puts lookup type before child item type, which differs from the
        /// property order.
        /// </summary>
        public SearchFilter(string itemtype, string lookuptype, string childitemtype, string taggingtype, string display, string value, int qty)
        {
            this.ItemType = itemtype;
            this.ChildItemType = MesaUtilsBase.ParseString(childitemtype);
            this.LookupType = MesaUtilsBase.ParseString(lookuptype);
            this.TaggingType = MesaUtilsBase.ParseString(taggingtype);
            this.Display = display;
            this.Value = value;
            this.Qty = qty;
        }
    }
}

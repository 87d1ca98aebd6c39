/*
 * Holds one item ID string, set directly or through the constructor.
 */
namespace ZenreZo.Models
{
    public class cbInsertFieldTag
    {
        public string ItemID { get; set; }

        public cbInsertFieldTag()
        {

        }

        public cbInsertFieldTag(string itemID)
        {
            ItemID = itemID;
        }
    }
}

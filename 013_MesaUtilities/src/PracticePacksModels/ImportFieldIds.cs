/*
 * Identifies a field by its object type and item type, with value equality so a HashSet of these
 * treats equal pairs as one entry.
 */
namespace MesaUtilities.PracticePacksModels
{
    public class ImportFieldIds
    {
        public int ObjectType { get; set; }
        public int ItemType { get; set; }

        public ImportFieldIds() { }
        public ImportFieldIds(int objectType, int itemType)
        {
            ObjectType = objectType;
            ItemType = itemType;
        }

        public override int GetHashCode()
        {
            // For ObjectType 2 and ItemType 5 the hash is 67. Both properties are settable, so
            // changing one after adding the instance to a set makes that entry unfindable.
            return ObjectType * 31 + ItemType;
        }

        public override bool Equals(object obj)
        {
            // Check for null values and compare run-time types.
            if (obj == null || GetType() != obj.GetType())
                return false;

            ImportFieldIds obj2 = (ImportFieldIds)obj;
            return ObjectType == obj2.ObjectType && ItemType == obj2.ItemType;
        }
    }
}

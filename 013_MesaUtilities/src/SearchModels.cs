/*
 * Shapes for editing which related object types are shown for an object type. CBEditRelatedItems
 * carries the full list, the visible subset and two default flags. CBRelatedItem carries the
 * names, filters, sort and tab choice for one related type.
 */
namespace MesaUtilities
{
    public class CBEditRelatedItems
    {
        public int ObjectType { get; set; }
        public CBRelatedItem[] AllItems { get; set; }
        public CBRelatedItem[] VisibleItems { get; set; }
        public bool resetToSystemDefault { get; set; }
        public bool saveAsSystemDefault { get; set; }

        /// <summary>
        /// Sets both flags to false, the same as their default, so neither a reset nor a save as
        /// system default happens unless a caller asks for it.
        /// </summary>
        public CBEditRelatedItems()
        {
            resetToSystemDefault = false;
            saveAsSystemDefault = false;
        }
    }

    public class CBRelatedItem
    {
        public int ObjectType { get; set; }
        public string PluralName { get; set; }
        public string SingularName { get; set; }
        public bool FromLinked { get; set; }
        public bool ShowInactive { get; set; }
        public bool ShowCompleted { get; set; }
        public string SortFieldId { get; set; }
        /// <summary>
        /// Typed with the SortDirection enum, as in CBCustomizeListModel.
        /// </summary>
        public SortDirection SortDirection { get; set; }
        public bool ShowAsTab { get; set; }
    }
}

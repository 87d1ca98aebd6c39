/*
 * Requests that act on many selected rows at once: editing one field's value, linking items, or
 * setting a layout. Each request names the result set by resultsId and rowCount along with the
 * object type. MultiSelectModel has no members.
 */
using System;

namespace Models
{
    public class MultiSelectModel
    {
    }

    public class MultiSelectEditModel
    {
        public Guid resultsId { get; set; }
        public int rowCount { get; set; }
        public int objectType { get; set; }
        public int parentFieldType { get; set; }
        public int itemType { get; set; }
        public string selectedValue { get; set; }
        public string universalDateTime { get; set; }
        public bool resetAll { get; set; }
    }

    public class MultiSelectLinkModel
    {
        public int objectType { get; set; }
        public Guid resultsId { get; set; }
        public int rowCount { get; set; }
        public string[] linkedItems { get; set; }
    }

    public class MultiSelectSetLayout
    {
        public Guid resultsId { get; set; }
        public int rowCount { get; set; }
        public int objectType { get; set; }
        public int layoutId { get; set; }
    }

}

using System;
using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// One row of an item list, with its description and subtitle fields.
    /// </summary>
    public class ItemListModel
    {
        public string id { get; set; }
        public int objectType { get; set; }
        public ItemListModelField[] descriptionFields { get; set; }
        public ItemListModelField[] subTitleFields { get; set; }
        public ListItemMoreData more { get; set; }
    }

    public class ItemListModelField
    {
        public bool isDate { get; set; }
        public bool isLocalTime { get; set; }
        public string dateFormat { get; set; }
        public string value { get; set; }
    }

    public class ListItemMoreData
    {
        public bool Active { get; set; }
        public string CompletionDate { get; set; }
        public int RelatedType { get; set; }
        public string RelatedName { get; set; }
    }

    public class CBItemListInfo
    {
        public Guid objectId { get; set; }
        public int objectType { get; set; }
        public string Name { get; set; }
    }

    public class HTMLEditorContent
    {
        public Guid ObjectId { get; set; }
        public int ObjectType { get; set; }
        public int ItemType { get; set; }
        public string Value { get; set; }
        public HTMLEditorContent()
        {
            ObjectId = Guid.Empty;
            ObjectType = 0;
            ItemType = 0;
            Value = string.Empty;
        }
    }

    /// <summary>
    /// Handle to a stored result set that a page can page through.
    /// </summary>
    public class ListFilterResults
    {
        public string ResultsId { get; set; }
        public int RowCount { get; set; }
        public int ScrollIndex { get; set; }

        /// <summary>
        /// -1 means no scroll position.
        /// </summary>
        /// <summary>
        /// For the REST known types (CBAPIKnownTypes takes plain classes with a parameterless constructor):
        /// GetObjectsByMergingResults reads one back from the server.
        /// </summary>
        public ListFilterResults()
        {
        }

        public ListFilterResults(Guid resultsId, int rowCount) : this(resultsId, rowCount, -1)
        {

        }

        public ListFilterResults(Guid resultsId, int rowCount, int scrollIndex)
        {
            // Guid.Empty leaves ResultsId null, meaning there is no stored result set.
            if (resultsId != Guid.Empty)
            {
                ResultsId = resultsId.ToString();
            }
            // A negative count is clamped to 0, so a count of -5 is stored as 0.
            if (rowCount < 0)
            {
                rowCount = 0;
            }
            RowCount = rowCount;
            ScrollIndex = scrollIndex;
        }
    }

    public class ItemListPage
    {
        public Guid ResultsId { get; set; }
        public int RowCount { get; set; }
        public List<ItemListModel> Rows { get; set; }
    }

    public class AutoCompleteInfo
    {
        public Guid Id { get; set; }
        public int ObjectType { get; set; }
        public string Name { get; set; }
        public string ExtraInfo { get; set; }
        public int RowCount { get; set; }
    }
}

/*
 * Serializable search request options. A new instance starts with item and child item types 0 and
 * RANK_DESC sort, while object type, results id and expanded fields stay at their defaults.
 */
using System;

namespace MesaUtilities
{
    [Serializable]
    public class SearchFilterCriteria
    {
        public int objectType { get; set; }
        public Guid resultsId { get; set; }
        public string[] expandedFields { get; set; }
        public int ItemType { get; set; }
        public int ChildItemType { get; set; }
        public SearchFilterSort Sort { get; set; }

        public SearchFilterCriteria()
        {
            this.ItemType = 0;
            this.ChildItemType = 0;
            this.Sort = SearchFilterSort.RANK_DESC;
        }
    }
}

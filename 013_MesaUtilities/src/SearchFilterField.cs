/*
 * Serializable group of search filters for one item type, with total and shown counts and an
 * expanded flag. Filters starts null because the constructor sets nothing.
 */
using System;
namespace MesaUtilities
{
    [Serializable]
    public class SearchFilterField
    {
        public string ItemType { get; set; }
        public string ChildItemType { get; set; }
        public string LookupType { get; set; }
        public string ItemTypeName { get; set; }
        public string TaggingType { get; set; }
        public int TotalCount { get; set; }
        public int ShownCount { get; set; }
        public bool IsExpanded { get; set; }
        public SearchFilter[] Filters { get; set; }

        public SearchFilterField() { }
    }
}

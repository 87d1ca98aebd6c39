using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A group of search conditions and child groups.
    /// </summary>
    [Serializable]
    public class SearchGroup
    {
        public List<SearchGroup> ChildGroups { get; set; } = new List<SearchGroup>();
        public List<SearchCondition> Conditions { get; set; } = new List<SearchCondition>();
        public LogicalOperator LogicalOperator { get; set; }
    }

    /// <summary>
    /// A saved query: the root group of its conditions, on one object type.
    /// </summary>
    [Serializable]
    public class StoredQuery : SearchGroup
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int ObjectType { get; set; }
        public ActiveObjects ActiveStatusFilter { get; set; }
    }

    [Serializable]
    public class SearchCondition
    {
        public int Id { get; set; }
        public SearchField Field { get; set; }
        public string SearchValue { get; set; }
        public SearchOperatorType Operator { get; set; }
        public LogicalOperator LogicalOperator { get; set; }
    }

    /// <summary>
    /// A field (ObjectType:ItemType) and the chain of lookups that leads to it from the object
    /// searched.
    /// </summary>
    [Serializable]
    public class SearchField
    {
        public int ObjectType { get; set; }
        public int ItemType { get; set; }
        public List<SearchChainItem> Chain { get; set; } = new List<SearchChainItem>();
        public FieldType FieldType { get; set; }
        public int LookupType { get; set; }
    }

    /// <summary>
    /// One step of a field chain: the lookup field LookupFieldType on ObjectType, leading to
    /// LinkedObjectType.
    /// </summary>
    [Serializable]
    public class SearchChainItem
    {
        public int ObjectType { get; set; }
        public int LookupFieldType { get; set; }
        public int LinkedObjectType { get; set; }
    }
}

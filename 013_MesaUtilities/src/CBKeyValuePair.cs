using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A key and a value, both text: a column name and its property name, or an id and its label.
    /// </summary>
    [Serializable]
    public class CBKeyValuePair
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public CBKeyValuePair() { }

        public CBKeyValuePair(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }
    }

    [Serializable]
    public class CBKeyValuePairCollection : List<CBKeyValuePair>
    {
        public void Add(string key, string value)
        {
            Add(new CBKeyValuePair(key, value));
        }

        /// <summary>
        /// Adds the value of a field named by object type and item type ("objectType:itemType").
        /// </summary>
        public void Add(int objectType, int itemType, string value)
        {
            Add(MesaUtilsBase.GetFieldId(objectType, itemType), value);
        }
    }
}

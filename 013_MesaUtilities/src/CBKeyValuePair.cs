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
    }
}

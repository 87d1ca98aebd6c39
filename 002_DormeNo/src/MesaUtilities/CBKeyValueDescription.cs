using System;

namespace MesaUtilities
{
    /// <summary>
    /// A key and a value with a description: a record or billing code id, its name and its
    /// description, as listed in the add-in's pickers.
    /// </summary>
    [Serializable]
    public class CBKeyValueDescription : CBKeyValuePair
    {
        public string Description { get; set; }

        public CBKeyValueDescription() { }

        public CBKeyValueDescription(string key, string value, string description)
            : base(key, value)
        {
            Description = description;
        }
    }
}

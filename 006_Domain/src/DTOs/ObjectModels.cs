using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    /// <summary>
    /// An object that mail can be filed to, as the add-in lists it.
    /// </summary>
    public class Attachable
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ObjectName { get; set; }
        public int ObjectType { get; set; }
        public int LinkedLevel { get; set; }
        public bool BeginGroup { get; set; }
        public string AdditionalInfo { get; set; }
    }

    /// <summary>
    /// One object type of the navigation bar.
    /// </summary>
    public class CBTabBarOption
    {
        public int ObjectType { get; set; }
        public bool IsBillable { get; set; }
    }

    /// <summary>
    /// The drop-down values of every field of an object type, by field.
    /// </summary>
    public class SchemaItemDropDownValues
    {
        public Dictionary<string, List<SchemaItemValue>> dropdownvalues { get; set; }
    }
}

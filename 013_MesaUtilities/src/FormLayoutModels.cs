using System;

namespace MesaUtilities
{
    /// <summary>
    /// One row of a form layout (see IFormLayout.RowList).
    /// </summary>
    [Serializable]
    public class CBFormRow
    {
    }

    /// <summary>
    /// One property of a form layout (see IFormLayout.Properties).
    /// </summary>
    [Serializable]
    public class CBFormLayoutProperty
    {
    }

    /// <summary>
    /// One value of a drop-down field (see FieldInformation.DropDownValues).
    /// </summary>
    [Serializable]
    public class DropDownValue
    {
        public string Value { get; set; } = string.Empty;
        public string DisplayText { get; set; } = string.Empty;

        public override string ToString()
        {
            return DisplayText;
        }
    }
}

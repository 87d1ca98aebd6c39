using System;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Raised by a field control when its value changes; the args carry the new value.
    /// </summary>
    public delegate void ValueChangedEventHandler(object sender, MesaWorkEventArgs e);

    /// <summary>
    /// Raised by a field control when it loses the focus.
    /// </summary>
    public delegate void LostFocusEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Raised by a record view to ask its host for work (open, save, relate ...).
    /// </summary>
    public delegate void MesaPluginWorkEventHandler(object sender, MesaWorkEventArgs e);

    /// <summary>
    /// A validator shown beside the field control it checks.
    /// </summary>
    public interface IFieldValidator
    {
        CBControlBase ControlToValidate { get; set; }
        bool IsValid { get; }
    }

    /// <summary>
    /// How a drop-down button finds the row for the typed value.
    /// </summary>
    public enum MatchType
    {
        ExactMatch,
        LessThanValue,
        GreaterThanValue,
        Number
    }

    /// <summary>
    /// The items a linked-record control reads and shows: the object's id, name and class.
    /// </summary>
    public enum CBItemType
    {
        GuidItem = ObjectField.ObjectID,
        NameItem = ObjectField.Name,
        ClassItem = ObjectField.Class
    }

    /// <summary>
    /// Layout items of a designed form that are no object type; negative so that no object type
    /// number matches them.
    /// </summary>
    public enum MetaDataItemType
    {
        Tab = -2,
        SToolTab = -3
    }
}

/*
 * Data shapes for customizing and storing tabular list views. CBCustomizeListModel carries what a
 * customize-list screen shows: title, subtitle, grid columns and sort. CBCustomizeListSettings
 * carries what comes back to be saved. CBTabularView is a stored view record.
 * CBTabularViewListField is one column of it, and TabularViewListField extends that with
 * client-side display fields. The copy constructor lets a stored column be lifted into the
 * extended type.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class CBCustomizeListModel
    {
        public int ObjectType { get; set; }

        public TabularViewType ViewType { get; set; }

        public int CustomViewId { get; set; }

        public string TitleId { get; set; }

        public string TitleFieldName { get; set; }

        public string[] SubtitleIds { get; set; }

        public string[] SubTitleFieldNames { get; set; }

        public string GridName { get; set; }

        public FieldInformation[] GridColumns { get; set; }

        public string SortFieldId { get; set; }

        /// <summary>
        /// Typed as the SortDirection enum here, whereas CBCustomizeListSettings.SortDirection is a
        /// plain string, so moving a value between the two needs a conversion.
        /// </summary>
        public SortDirection SortDirection { get; set; }

        public string SortFieldName { get; set; }

        public bool CanSetSystemDefaults { get; set; }

        public ListDefault ListDefaultType { get; set; }

        /// <summary>
        /// Shares the ListDefault type with ListDefaultType.
        /// </summary>
        public ListDefault SetAsDefault { get; set; }
    }
    /// <summary>
    /// Columns arrive as TabularViewListField, so each column can carry the client's IsShown flag
    /// and label beside the stored column data.
    /// </summary>
    public class CBCustomizeListSettings
    {
        public List<TabularViewListField> columns { get; set; }

        public Guid viewUserId { get; set; }

        public TabularViewType viewType { get; set; }

        public int objectType { get; set; }

        /// <summary>
        /// A flag carried beside the columns; this class does nothing with it itself.
        /// </summary>
        public bool ResetToSystemDefault { get; set; }

        public string SortFieldId { get; set; }

        public string SortDirection { get; set; }
    }
    /// <summary>
    /// View for the Tabular List
    /// </summary>
    public class CBTabularView
    {
        public int Id { get; set; }

        public Guid UserId { get; set; }

        public TabularViewType ViewType { get; set; }

        public int ObjectType { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public int QueryId { get; set; }

        public bool Public { get; set; }

        public bool Protected { get; set; }

        public bool ReadOnly { get; set; }

        public bool ShowFromLinked { get; set; }

        /// <summary>
        /// SortBy and SortOrder are free strings on the stored view, not the enum used by the
        /// customize model.
        /// </summary>
        public string SortBy { get; set; }

        public string SortOrder { get; set; }

        /// <summary>
        /// Kept as one string; nothing here parses it.
        /// </summary>
        public string FilterOptions { get; set; }

        public DateTime CreationDate { get; set; }

        public Guid ModifiedByUserId { get; set; }

        public DateTime ModificationDate { get; set; }

        public bool ShowInactive { get; set; }

        public int Position { get; set; }

        public bool IsDefault { get; set; }

        public bool ShowCompleted { get; set; }

        public bool UseSystemDefault { get; set; }

        public int GridId { get; set; }


    }

    /// <summary>
    /// Adds display data to the stored column shape: a shown flag, a label, an id and a data type.
    /// </summary>
    public class TabularViewListField : CBTabularViewListField
    {

        /// <summary>
        /// Set by client and used not saved
        /// </summary>
        public bool IsShown { get; set; }

        /// <summary>
        /// Label for the grid column
        /// </summary>
        public string FieldName { get; set; }

        public string FieldId { get; set; }

        public FieldType DataType { get; set; }

        public TabularViewListField() : base()
        {

        }

        /// <summary>
        /// Only the base-class properties are copied; IsShown, FieldName, FieldId and DataType keep
        /// their defaults (false, null, null and the enum's zero value) until set.
        /// </summary>
        public TabularViewListField(CBTabularViewListField other) : base(other)
        {

        }

    }

    public class CBTabularViewListField
    {
        public int Id { get; set; }

        public int TabularViewId { get; set; }

        public ListFieldType FieldType { get; set; }

        public int ObjectType { get; set; }

        public int ItemType { get; set; }

        public int FieldIdPosition { get; set; }

        public int Position { get; set; }

        public string Format { get; set; }

        public string ColumnWidth { get; set; }

        public string CustomLabel { get; set; }

        public HorizontalAlignment Alignment { get; set; }

        public CBTabularViewListField()
        {

        }

        /// <summary>
        /// Copies every property declared in this class one by one; string members end up sharing
        /// the same string instances. Passing null throws a NullReferenceException on the first
        /// access.
        /// </summary>
        public CBTabularViewListField(CBTabularViewListField other)
        {
            Id = other.Id;
            TabularViewId = other.TabularViewId;
            this.FieldType = other.FieldType;
            ObjectType = other.ObjectType;
            ItemType = other.ItemType;
            FieldIdPosition = other.FieldIdPosition;
            Position = other.Position;
            Format = other.Format;
            ColumnWidth = other.ColumnWidth;
            CustomLabel = other.CustomLabel;
            Alignment = other.Alignment;
        }

    }
}

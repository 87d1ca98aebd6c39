/*
 * Describes one schema object, with its names, table, primary column, display modes and file
 * system settings, as a DataPropertyObject. Its Properties list maps data column names to property
 * names, and each mapped property also carries an ItemManagerData attribute naming its bracketed
 * column. Objects sort by singular name and are equal when their Id matches.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace MesaUtilities
{
    [Serializable]
    public class SchemaObject : DataPropertyObject, IComparable<SchemaObject>, IEquatable<SchemaObject>
    {
        public SchemaObject() { }

        public override string ToString()
        {
            return Name;
        }

        #region IComparable<SchemaObject> Members

        /// <summary>
        /// Sorts by SingularName with string.CompareTo, which is culture-sensitive. A null argument
        /// counts as smaller, so the result is 1, and this object's SingularName must be non-null
        /// or the call throws.
        /// </summary>
        public int CompareTo(SchemaObject obj)
        {
            if (obj == null)
                return 1;

            return this.SingularName.CompareTo(obj.SingularName);
        }

        #endregion

        #region IEquatable<SchemaObject> Members

        /// <summary>
        /// Equality uses Id only, so two objects with the same Id but different names are equal.
        /// </summary>
        public bool Equals(SchemaObject obj)
        {
            if (obj == null)
                return false;

            return this.Id == obj.Id;
        }

        #endregion

        /// <summary>
        /// One static list, shared by every instance and returned by Properties. Column keys differ
        /// from property names in places, for example icon to IconKey, protected to IsProtected and
        /// FileSystemParent to FileSystemEnabled.
        /// </summary>
        private static List<CBKeyValuePair> _properties = new List<CBKeyValuePair>()
        {
            new CBKeyValuePair("id", "Id"),
            new CBKeyValuePair("name", "Name"),
            new CBKeyValuePair("singularname", "SingularName"),
            new CBKeyValuePair("hidemode", "HideMode"), // int
            new CBKeyValuePair("showmode", "ShowMode"), // int
            new CBKeyValuePair("icon", "IconKey"),
            new CBKeyValuePair("tablename", "TableName"),
            new CBKeyValuePair("primarycolumn", "PrimaryColumn"),
            new CBKeyValuePair("defaultemailfield", "DefaultEmailField"), // int
            new CBKeyValuePair("trackdeletion", "TrackDeletion"), // boolean
            new CBKeyValuePair("protected", "IsProtected"), // boolean
            new CBKeyValuePair("FileSystemParent", "FileSystemEnabled"), //boolean
            new CBKeyValuePair("FileSystemParentLookup", "FileSystemParentLookup"), //int
            new CBKeyValuePair("FolderCreationQueryId", "FolderCreationQueryId"),

        };

        public override List<CBKeyValuePair> Properties { get { return _properties; } }

        [ItemManagerData(true, "[id]")]
        public int Id { get; set; }

        [ItemManagerData(false, "[name]")]
        public string Name { get; set; }

        [ItemManagerData(false, "[singularname]")]
        public string SingularName { get; set; }

        [ItemManagerData(false, "[hidemode]")]
        public int HideMode { get; set; }

        [ItemManagerData(false, "[showmode]")]
        public int ShowMode { get; set; }

        [ItemManagerData(true, "[icon]")]
        public string IconKey { get; set; }

        [ItemManagerData(true, "[tablename]")]
        public string TableName { get; set; }

        [ItemManagerData(true, "[primarycolumn]")]
        public string PrimaryColumn { get; set; }

        [ItemManagerData(true, "[defaultemailfield]")]
        public int DefaultEmailField { get; set; }

        [ItemManagerData(false, "[trackdeletion]")]
        public bool TrackDeletion { get; set; }

        [ItemManagerData(true, "[protected]")]
        public bool IsProtected { get; set; }

        [ItemManagerData(true, "[FileSystemParent]")]
        public bool FileSystemEnabled { get; set; }

        [ItemManagerData(false, "[FileSystemParentLookup]")]
        public int FileSystemParentLookup { get; set; }

        [ItemManagerData(false, "[FolderCreationQueryId]")]
        public int FolderCreationQueryId { get; set; }
    }
}

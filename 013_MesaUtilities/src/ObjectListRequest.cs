using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    /// <summary> Contains info about how to retrieve a list of objects. </summary>
    public class ObjectListRequest
    {
        public int ObjectType { get; set; }
        public Guid UserId { get; set; }
        public Guid ResultsId { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }

        /// <summary>
        /// Optional. If specified, then only objects whose Ids are contained
        /// in this collection will be returned.
        /// </summary>
        public List<Guid> ObjectIds { get; set; }

        /// <summary>
        /// Optional. If True, then the server will 'return 'FieldInformation'
        /// for all the requested fields.
        /// </summary>
        public bool IncludeFieldInformation { get; set; }

        /// <summary>
        /// Optional. If True, then the server will populate the
        /// 'DropDownValues' member variable for all the Fields whose
        /// 'ItemCtrlType' is Dropdown.
        /// </summary>
        public bool IncludeDropDownValues { get; set; }

        /// <summary>
        /// Contains a list of all the item ids of all the fields the caller is
        /// requesting. This collection will override the 'Fields' collection if
        /// it is specified.
        /// 
        /// Note that this way of specifying fields is deprecated, and will be removed
        /// in the future
        /// </summary>
        public List<string> FieldIds { get; set; }

        /// <summary>
        /// Contains a list of the property Ids of all the fields the
        /// caller is requesting. If any of the properties contained
        /// in this collection are part of the linked layout, then those
        /// fields will be returned as well.
        /// 
        /// Note that this way of specifying fields is deprecated, and will be removed
        /// in the future.
        /// </summary>
        public List<ObjectField> PropertyFields { get; set; }

        /// <summary>
        /// Deprecated. Use FieldIds instead
        /// Contains a list of the property Ids of all the fields the
        /// caller is requesting.  All non-linked items
        /// should only be optionally passed back.
        /// </summary>
        public List<int> Fields { get; set; }

        /// <summary>
        /// Deprecated. Use FieldIds instead
        /// Optional. Contains a list of the property Ids of all the linked
        /// fields the caller is requesting. All linked fields should always be
        /// passed back.
        /// </summary>
        public List<int> LinkedFields { get; set; }

        /// <summary>
        /// Optional.  Format of the scheduled users field.  ID's, Names, Email Addresses, or Phone Numbers
        /// </summary>
        public String ActivityScheduledUsersFormat { get; set; }

        /// <summary>
        /// Returns all the non-null/non-empty ids concatenated from both 'PropertyFields' and 'FieldIds'
        /// </summary>
        public ISet<string> GetAllDistinctFieldIds()
        {
            // Each source that is null is treated as empty, so the method never throws on a
            // missing list.
            var fieldIds = FieldIds ?? new List<string>();
            var otherFields = this.Fields ?? new List<int>();   // Deprecated...Use FieldIds
            var propertyFields = this.PropertyFields ?? new List<ObjectField>();
            // ObjectField values are cast to their int item type and merged with the deprecated
            // Fields list.
            var allItemTypes = otherFields.Concat(propertyFields.Select(p => (int)p));

            HashSet<string> allFieldIds = new HashSet<string>();
            allFieldIds.UnionWith(fieldIds);
            // Only positive item types are kept, each turned into "ObjectType:ItemType". For
            // example, object type 1 with item 1500 gives "1:1500". The set drops duplicates that
            // also appear in FieldIds.
            allFieldIds.UnionWith(allItemTypes.Where(fieldType => fieldType > 0).Select(fieldType => string.Format("{0}:{1}", this.ObjectType, fieldType)));
            return allFieldIds;
        }
    }

    /// <summary>
    /// Contains more information about all the objects that are
    /// returned by an 'ObjectListRequest'
    /// </summary>
    public class ObjectListResult
    {
        /// <summary>
        /// (Optional) Contains information about all the fields
        /// for this object type.
        /// </summary>
        public List<FieldInformation> FieldInformation { get; set; }

        /// <summary>
        /// (Optional) Contains all the object fields for the requested
        /// </summary>
        public List<BasicObject> Objects { get; set; }

        /// <summary> Retrieves a specific object information. Returns null if the information doesn't exists. </summary>
        public BasicObject GetObject(Guid objectId)
        {
            // Linear scan that returns the first object with a matching id. If ids repeat, later
            // objects are never found.
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(Objects))
            {
                BasicObject o;
                for (int objPos = 0; objPos < this.Objects.Count; objPos++)
                {
                    o = this.Objects[objPos];
                    if (o.ObjectId == objectId)
                        return o;
                }
            }
            return null;
        }

        /// <summary> Retrieves a specific field information from an specific object. Returns null if the information doesn't exists. </summary>
        public BasicField GetField(Guid objectId, int itemType)
        {
            BasicObject foundObject = GetObject(objectId);

            if (foundObject != null)
                return foundObject.GetField(itemType);
            else
                return null;
        }

        /// <summary> Retrieves field information from a specific item type. Returns null if the information doesn't exists. </summary>
        public FieldInformation GetFieldInfo(int itemType)
        {
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(this.FieldInformation))
                return this.FieldInformation.FirstOrDefault(field => field.ItemType == itemType);
            return null;
        }

        /// <summary> Retrieves field information from a specific item type. Returns null if the information doesn't exists. </summary>
        public FieldInformation GetFieldInfo(string fieldId)
        {
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(this.FieldInformation))
                return this.FieldInformation.FirstOrDefault(field => field.FieldId == fieldId);
            return null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class BasicObject
    {
        /// <summary>
        /// Both lists start empty, so lookups do not need to guard against null unless a caller
        /// assigns null.
        /// </summary>
        public BasicObject()
        {
            Fields = new List<BasicField>();
            AdditionalProperties = new List<BasicField>();
        }

        /// <summary> The Guid id of the object. </summary>
        public Guid ObjectId { get; set; }
        /// <summary> The type of the object. </summary>
        public int ObjectType { get; set; }
        /// <summary> The inactive flag of the object. Flags if the current object is active or not. </summary>
        public bool Inactive { get; set; }
        /// <summary> Holds current object name (depends on the type of the object). Used in display purposes only since there's an appropriate item type</summary>
        public string Name { get; set; }
        /// <summary> Parent Object Id. Ex: Parent Org for a Contact or Member for a Card. </summary>
        public Guid ParentObjectId { get; set; }
        /// <summary> Gets or sets the object fields. For example: First Name, Last Name, Organization Name. </summary>
        public List<BasicField> Fields { get; set; }
        /// <summary> Gets or sets additional fields. Use this collection for properties that doesn't appear in the object Layout like "Created By". </summary>
        public List<BasicField> AdditionalProperties { get; set; }

        /// <summary> Returns an specific field. Returns Null If the item type is not found. </summary>
        public BasicField GetField(int itemType)
        {
            // Item types below 100 are looked up in AdditionalProperties first, so they take
            // precedence over a Fields entry with the same type. Types of 100 or more are looked
            // up only in Fields.
            if (itemType < 100 && !MesaUtilsBase.CollectionIsNullOrEmpty(AdditionalProperties))
            {
                var returnVal = AdditionalProperties.Where(x => x.ItemType == itemType).FirstOrDefault();
                if (returnVal != null)
                    return returnVal;
            }
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(Fields))
            {
                var returnVal = Fields.Where(x => x.ItemType == itemType).FirstOrDefault();
                if (returnVal != null)
                    return returnVal;
            }
            return null;
        }

        /// <summary> Returns the specific field display value. Returns Null If the item type is not found. </summary>
        public string GetDisplayValue(int itemType)
        {
            var field = GetField(itemType);
            return field != null ? field.DisplayValue : null;
        }

        /// <summary> Returns the specific field data value. Returns Null If the item type is not found. </summary>
        public string GetDataValue(int itemType)
        {
            var field = GetField(itemType);
            return field != null ? field.DataValue : null;
        }

        /// <summary> Returns an specific field of a specific item type. </summary>
        public BasicField GetField(string fieldId)
        {
            // The string-id lookup uses the reverse order: Fields first, then
            // AdditionalProperties. A null or empty id returns null.
            if (!string.IsNullOrEmpty(fieldId))
            {
                BasicField returnVal;
                if (!MesaUtilsBase.CollectionIsNullOrEmpty(Fields))
                {
                    for (int i = 0; i < Fields.Count; i++)
                    {
                        returnVal = Fields[i];
                        if (returnVal.FieldId == fieldId)
                            return returnVal;
                    }
                }
                if (!MesaUtilsBase.CollectionIsNullOrEmpty(AdditionalProperties))
                {
                    for (int i = 0; i < AdditionalProperties.Count; i++)
                    {
                        returnVal = AdditionalProperties[i];
                        if (returnVal.FieldId == fieldId)
                            return returnVal;
                    }
                }
            }
            return null;
        }

        /// <summary> Get the display value of an specific field of a specific item type. </summary>
        public string GetDisplayValue(string fieldId)
        {
            var field = GetField(fieldId);
            return field != null ? field.DisplayValue : null;
        }

        /// <summary> Get the data value of an specific field of a specific item type. </summary>
        public string GetDataValue(string fieldId)
        {
            var field = GetField(fieldId);
            return field != null ? field.DataValue : null;
        }
    }
}

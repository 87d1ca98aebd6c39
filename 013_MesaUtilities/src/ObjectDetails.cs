/*
 * Flat detail records about an object: identity, type and subtype, owner and creator, dates,
 * access and priority, import history, workflow and partition. ItemDetails adds a raw data value
 * and a display value to the SchemaItem shape. Nothing here computes or validates; callers fill
 * the fields.
 */
using System;

//eReact Support
namespace MesaUtilities
{
    public class ObjectDetails
    {
        public Guid ObjectId { get; set; }
        public int Type { get; set; }
        public string TypeName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Owner and Creator are NameGuidType values, so both a name and an id travel together.
        /// </summary>
        public NameGuidType Owner { get; set; }
        public NameGuidType Creator { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime ModificationDate { get; set; }
        public string OtherKey { get; set; }
        public AccessLevel Access { get; set; }
        public MesaObjectPriority Priority { get; set; }
        public bool Inactive { get; set; }
        public int SubType { get; set; }
        public string SubTypeName { get; set; }

        /// <summary>
        /// Two sets of import fields are kept: the first import (Original) and the most recent one
        /// (Latest), each with its own id, date and file name.
        /// </summary>
        public Guid ImportOriginalId { get; set; }
        public DateTime ImportOriginalDate { get; set; }
        public string ImportOriginalFile { get; set; }

        public Guid ImportLatestId { get; set; }
        public DateTime ImportLatestDate { get; set; }
        public string ImportLatestFile { get; set; }

        public int WorkflowId { get; set; }
        public string WorkflowName { get; set; }

        public int PartitionId { get; set; }
        public string PartitionName { get; set; }
    }

    public class ItemDetails : SchemaItem
    {
        /// <summary>
        /// DataValue holds the stored value and DisplayValue the text to show, so the two can
        /// differ for the same item.
        /// </summary>
        public string DataValue { get; set; }

        public string DisplayValue { get; set; }
    }
}

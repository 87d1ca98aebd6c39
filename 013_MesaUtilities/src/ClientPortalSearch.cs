/*
 * Data contracts for client portal search and paging. ClientPortalSearchFilterResult identifies a
 * result set by ResultsId and gives its row count. PageOfDataModel names that same set and a slice
 * of it. ClientPortalBasicObject and ClientPortalBasicField carry each returned object and its
 * labelled display values. All are serialized under the camel case DataMember names.
 */
using System;
using System.Runtime.Serialization;

namespace MesaUtilities
{

    [DataContract(Namespace = "www.vendor.example")]
    public class ClientPortalSearchFilterResult
    {
        [DataMember(Name = "objectType")]
        public int ObjectType { get; set; }

        /// <summary>
        /// Same id that PageOfDataModel.ResultsId carries when a later page of this set is asked
        /// for.
        /// </summary>
        [DataMember(Name = "resultsId")]
        public Guid ResultsId { get; set; }

        [DataMember(Name = "rowCount")]
        public int RowCount { get; set; }
    }

    [DataContract(Namespace = "www.vendor.example")]
    public class ClientPortalBasicObject
    {
        [DataMember(Name = "objectId")]
        public Guid ObjectId { get; set; }

        [DataMember(Name = "objectType")]
        public int ObjectType { get; set; }

        [DataMember(Name = "fields")]
        public ClientPortalBasicField[] Fields { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        /// <summary>
        /// Copies only ObjectId and ObjectType from the BasicObject. Fields, Name and Description
        /// stay null until the caller fills them. A null argument throws a NullReferenceException.
        /// There is no parameterless constructor.
        /// </summary>
        public ClientPortalBasicObject(BasicObject obj)
        {
            ObjectId = obj.ObjectId;
            ObjectType = obj.ObjectType;
        }
    }

    [DataContract(Namespace = "www.vendor.example")]
    public class ClientPortalBasicField
    {
        [DataMember(Name = "fieldId")]
        public string FieldId { get; set; }

        [DataMember(Name = "fieldLabel")]
        public string FieldLabel { get; set; }

        [DataMember(Name = "displayValue")]
        public string DisplayValue { get; set; }
    }

    [DataContract(Namespace = "www.vendor.example")]
    public class PageOfDataModel
    {
        [DataMember(Name = "resultsId")]
        public Guid ResultsId { get; set; }

        [DataMember(Name = "objectType")]
        public int ObjectType { get; set; }

        [DataMember(Name = "startIndex")]
        public int StartIndex { get; set; }

        [DataMember(Name = "pageSize")]
        public int PageSize { get; set; }

        /// <summary>
        /// A request that sets only ResultsId and ObjectType gets StartIndex 0 and PageSize 50 from
        /// these defaults.
        /// </summary>
        public PageOfDataModel()
        {
            PageSize = 50;
            StartIndex = 0;
        }
    }
}

/*
 * A data contract for one document as listed on a client portal. Each property is serialized under
 * the lower camel case name given in its DataMember attribute.
 */
using System;
using System.Runtime.Serialization;

namespace MesaUtilities
{
    /// <summary>
    /// The contract namespace and the DataMember names form the wire shape, so changing either
    /// changes what serialized clients receive.
    /// </summary>
    [DataContract(Namespace = "www.vendor.example")]
    public class ClientPortalDocument
    {
        [DataMember(Name = "id")]
        public Guid Id { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "matter")]
        public string Matter { get; set; }

        [DataMember(Name = "matterId")]
        public Guid MatterId { get; set; }

        [DataMember(Name = "author")]
        public string Author { get; set; }

        /// <summary>
        /// An int, so it holds values only up to int.MaxValue.
        /// </summary>
        [DataMember(Name = "size")]
        public int Size { get; set; }

        /// <summary>
        /// Modified and SharedOn are strings, so their formatting is whatever the caller assigns.
        /// </summary>
        [DataMember(Name = "modified")]
        public string Modified { get; set; }

        [DataMember(Name = "sharedOn")]
        public string SharedOn { get; set; }

        [DataMember(Name = "uploadFromPortal")]
        public bool UploadFromPortal { get; set; }

    }
}

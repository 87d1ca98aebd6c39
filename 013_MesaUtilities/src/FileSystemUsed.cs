using System;

namespace MesaUtilities
{
    /// <summary>
    /// The Word add-in session of a document in the file system: the session, the file system item
    /// and object it edits, and the object the document belongs to (its parent).
    /// </summary>
    [Serializable]
    public class WordAddinSession
    {
        public Guid WordSessionId { get; set; }
        public long ItemId { get; set; }
        public Guid? ObjectId { get; set; }
        public string VirtualPath { get; set; }
        public Guid? ParentId { get; set; }
        public int ParentType { get; set; }
        public string ParentName { get; set; }
    }
}

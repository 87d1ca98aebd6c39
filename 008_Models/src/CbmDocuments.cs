using MesaUtilities;
using System;

namespace Models
{
    public class DocumentsModel
    {
        public SchemaObject[] ObjectsList { get; set; }
    }
    public class DocumentsFile
    {
        public Guid Id { get; set; }        // fileDocument ObjectId
        public string Name { get; set; }    // fileDocument Name
        public int ObjectType { get; set; }
        public string Category { get; set; }
        public Guid LinkedToId { get; set; }    // linkedToId is the ObjectId of the related fileFolder
        public string LinkedToName { get; set; }
        /// <summary>
        /// An int caps this at 2,147,483,647 bytes, while FileExplorerItem.Size is a long.
        /// </summary>
        public int FileSize { get; set; }
        public string FileDate { get; set; }
    }
}

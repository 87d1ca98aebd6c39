using System;

namespace MesaUtilities
{
    /// <summary>
    /// A file as it travels to and from the server: its path, size, times and attributes, and its
    /// contents, as text (base64 when Base64Format is set) or as bytes.
    /// </summary>
    [Serializable]
    public class MesaFile
    {
        public string FilePathAndName { get; set; } = string.Empty;
        public long FileSize { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        public DateTime Accessed { get; set; }
        public int FileAttributes { get; set; }
        public int MesaObjType { get; set; }
        public bool Base64Format { get; set; } = true;
        public bool Encrypted { get; set; }
        public bool Compressed { get; set; }
        public string FileContentsUTF { get; set; } = string.Empty;
        public byte[] FileContents_Bytes { get; set; } = new byte[0];
        public int numberofUncompressedBytes { get; set; }
        public Guid MesaObjId { get; set; }
        public Guid MesaParentObjId { get; set; }
        public Guid OwnerId { get; set; }
        public string FileName { get; set; } = string.Empty;
        public DateTime Uploaded { get; set; }
        public long NextByte { get; set; }
        public long BytesRead { get; set; }
        public long BytesRemaining { get; set; }
        public bool IsPrivate { get; set; }
        public bool SaveOnServer { get; set; }
    }

    /// <summary>
    /// One value of a drop-down field in the schema.
    /// </summary>
    [Serializable]
    public class SchemaItemValue
    {
        public string Label { get; set; } = string.Empty;

        /// <summary>
        /// The key of a field's list in the drop-down values of an object type.
        /// </summary>
        public static string GetDropDownKey(int objectType, int itemType)
        {
            return string.Format("{0}:{1}", objectType, itemType);
        }
    }

    /// <summary>
    /// A phone number mask of the schema and the country it belongs to.
    /// </summary>
    [Serializable]
    public class SchemaMask
    {
        public int Id { get; set; }
        public string Mask { get; set; } = string.Empty;
        public string CountryCode { get; set; } = string.Empty;
    }
}

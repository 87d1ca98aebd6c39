namespace MesaUtilities.PracticePacksModels
{
    /// <summary>
    /// Model that represents a an entity that has been imported with a new id because an entity with that id already existed.
    /// </summary>
    public class ImportUpdatedId
    {
        /// <summary>
        /// Maps an id from the pack to the id it was given on import.
        /// </summary>
        public ImportUpdatedId() { }
        public ImportUpdatedId(int oldId, int newId)
        {
            OldId = oldId;
            NewId = newId;
        }

        public int OldId { get; set; }
        public int NewId { get; set; }
    }

    /// <summary>
    /// Model that represents a an object that has been imported with a new ItemType because an entity with that ItemType already existed.
    /// </summary>
    public class ImportUpdatedItemType
    {
        /// <summary>
        /// Item types are only unique within an object type, so the mapping includes ObjectType.
        /// </summary>
        public ImportUpdatedItemType() { }
        public ImportUpdatedItemType(int objectType, int oldItemType, int newItemType)
        {
            ObjectType = objectType;
            OldItemType = oldItemType;
            NewItemType = newItemType;
        }

        public int ObjectType { get; set; }
        public int OldItemType { get; set; }
        public int NewItemType { get; set; }
    }

    /// <summary>
    /// Model that represents a an item in a DocMerge template that has been imported with a new ImageId because an image with that id already existed and was not a match.
    /// </summary>
    public class ImportUpdatedImageId
    {
        /// <summary>
        /// Image ids are remapped per template, so a single old image id can map to different new
        /// ids in different templates.
        /// </summary>
        public ImportUpdatedImageId() { }
        public ImportUpdatedImageId(int templateId, int oldImageId, int newImageId)
        {
            TemplateId = templateId;
            OldImageId = oldImageId;
            NewImageId = newImageId;
        }

        public int TemplateId { get; set; }
        public int OldImageId { get; set; }
        public int NewImageId { get; set; }
    }
}

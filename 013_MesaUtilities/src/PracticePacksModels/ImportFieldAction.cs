namespace MesaUtilities.PracticePacksModels
{
    /// <summary>
    /// Each Action applies to a whole object type. Index lets the actions be replayed in a custom
    /// order on rollback.
    /// </summary>
    public class ImportObjectAction
    {
        public int ObjectType { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// Placeholder value for custom ordering when action needs to be rolled back
        /// </summary>
        public int Index { get; set; }
    }

    /// <summary>
    /// Same as ImportObjectAction, but for a single field, which is identified by ObjectType and
    /// ItemType.
    /// </summary>
    public class ImportFieldAction
    {
        public int ObjectType { get; set; }
        public int ItemType { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// Placeholder value for custom ordering when action needs to be rolled back
        /// </summary>
        public int Index { get; set; }
    }
}

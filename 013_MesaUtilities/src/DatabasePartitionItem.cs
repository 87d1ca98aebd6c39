namespace MesaUtilities
{
    public class DatabasePartitionItem
    {
        /// <summary>
        /// Name used for the all-partitions choice. Compare against this constant rather than a
        /// literal.
        /// </summary>
        public const string ALLPARTITION = "All";
        public int Id { get; set; }

        ///<summary>
        ///The Name of the database partition to save
        ///</summary>
        public string Name { get; set; }

    }
}

namespace MesaUtilities
{
    /// <summary>
    /// When working with Outlook recurring appointments must indicate wich one of the two they are selecting
    /// </summary>
    public enum RecurrenceSelectionType
    {
        /// <summary>
        /// Zero means no choice was made between an occurrence and the whole series.
        /// </summary>
        None = 0,
        /// <summary>
        /// The selection is an occurrence of a recurring appointment.
        /// </summary>
        Occurrence = 1,
        /// <summary>
        /// The selection is not an occurrence of a recurring appointment.
        /// </summary>
        Series = 2
    }
}

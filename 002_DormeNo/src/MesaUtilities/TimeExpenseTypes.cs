namespace MesaUtilities
{
    /// <summary>
    /// The kind of a time and expense entry, stored in its TimeExpenseType field.
    /// </summary>
    public enum TimeExpenseTypes
    {
        TimeEntry = 1
    }
}

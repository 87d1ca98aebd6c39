namespace GartaTec
{
    /// <summary>
    /// Which date of an activity places it in a report's scheduled-for period.
    /// </summary>
    public enum ReportActivitiesScheduledFor
    {
        StartDate = 0,
        EndDate = 1
    }
}

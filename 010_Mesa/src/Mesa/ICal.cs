using System;

namespace Mesa
{
  /// <summary>
  /// An activity as an iCalendar event: times are UTC, DateTime.MinValue where there is none.
  /// </summary>
  [Serializable]
  public class ICal
  {
    public Guid ActivityId { get; set; }
    public string Subject { get; set; }
    public string Location { get; set; }
    public string Description { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public bool AllDayEvent { get; set; }
    public DateTime ReminderAbsolute { get; set; }
  }
}

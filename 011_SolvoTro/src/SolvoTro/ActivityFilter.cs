/*
 * Holds the criteria of an activity list filter and moves them between an XML string, a date
 * selector control and its own fields. The criteria are subtype and priority strings, user ids,
 * inactive and completed flags, which date an activity is scheduled by, and a date range. The date
 * range has a kind, and only that kind's fields matter: explicit start and end for DateRange, day,
 * month and year for Wildcard, and direction, amount and unit for Custom. The SetDateRange
 * overloads and FromDateSelector call Clear first so values of an earlier kind do not linger, and
 * FromXml and FromDateSelector finish by recomputing start and end through GetDateRange. ToXml
 * writes only the date elements of the current kind, so a round trip through ToXml and the string
 * constructor leaves the other kinds' fields at their defaults.
 */
namespace SolvoTro
{
    using System;
    using System.Data;
    using System.Text;

    public class ActivityFilter
    {
        #region "Declarations"

        /// <summary>
        /// Stored in XML as 1 or 0 and read back by comparing with the text 1.
        /// </summary>
        private bool _findInactive;
        private bool _findCompleted;
        /// <summary>
        /// Selected users kept as one string; it is written to XML and read back unchanged.
        /// </summary>
        private string _userIDs;
        private string _subtypeFilter;
        private string _priorityFilter;
        /// <summary>
        /// Kind of date range; decides which of the date fields below are in effect.
        /// </summary>
        private MesaUtilities.DateRange _dateRange;
        /// <summary>
        /// Parts of a Custom range; Invalid, 0 and None are the unset values that Clear restores.
        /// </summary>
        private MesaUtilities.CustomDateDirection _customDateDirection = MesaUtilities.CustomDateDirection.Invalid;
        private int _customDateAmount = 0;
        private MesaUtilities.DateUnits _customDateUnits = MesaUtilities.DateUnits.None;
        /// <summary>
        /// Written to XML as its integer value.
        /// </summary>
        private GartaTec.ReportActivitiesScheduledFor _scheduledFor = GartaTec.ReportActivitiesScheduledFor.EndDate;
        /// <summary>
        /// Start and end of the range; for every kind except DateRange they are derived by
        /// GetDateRange rather than chosen directly.
        /// </summary>
        private DateTime? _startDateTime;
        private DateTime? _endDateTime;
        /// <summary>
        /// Parts of a Wildcard range; 0 is the cleared value.
        /// </summary>
        private int _day;
        private int _month;
        private int _year;
        #endregion

        #region "Constructor"

        /// <summary>
        /// Starts with empty text filters, both flags off and the All range. Start and end are
        /// taken from the library's All range with Sunday as the first day of the week.
        /// </summary>
        public ActivityFilter()
        {
            _findInactive = false;
            _findCompleted = false;
            _userIDs = string.Empty;
            _subtypeFilter = string.Empty;
            _priorityFilter = string.Empty;
            _dateRange = MesaUtilities.DateRange.All;
            MesaUtilities.MesaUtilsBase.GetDateRange(_dateRange, System.DayOfWeek.Sunday, out _startDateTime, out _endDateTime);
        }

        /// <summary>
        /// The default constructor runs first, so any element missing from the XML keeps its
        /// default value, and an empty string leaves the defaults as they are.
        /// </summary>
        public ActivityFilter(string filterXml) : this()
        {
            FromXml(filterXml);
        }

        #endregion

        #region "Properties"

        public bool FindInactive
        {
            get { return _findInactive; }
            set { _findInactive = value; }
        }

        public bool FindCompleted
        {
            get { return _findCompleted; }
            set { _findCompleted = value; }
        }

        public string UserIDs
        {
            get { return _userIDs; }
            set { _userIDs = value; }
        }

        public GartaTec.ReportActivitiesScheduledFor ScheduledFor
        {
            get { return _scheduledFor; }
            set { _scheduledFor = value; }
        }

        public string SubtypeFilter
        {
            get { return _subtypeFilter; }
            set { _subtypeFilter = value; }
        }

        public string PriorityFilter
        {
            get { return _priorityFilter; }
            set { _priorityFilter = value; }
        }

        public DateTime? StartDateTime
        {
            get { return _startDateTime; }
            set { _startDateTime = value; }
        }

        public DateTime? EndDateTime
        {
            get { return _endDateTime; }
            set { _endDateTime = value; }
        }

        /// <summary>
        /// Setting the kind here neither clears the other kinds' fields nor recomputes start and
        /// end; the SetDateRange overloads do the clearing.
        /// </summary>
        public MesaUtilities.DateRange DateRange
        {
            get { return _dateRange; }
            set { _dateRange = value; }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Returns the filter as an indented ActivityFilterTabularView element without the XML
        /// declaration; if writing fails, the exception goes to the shared handler and an empty
        /// string is returned. For example, with both flags on and a Custom range, the output has
        /// showinactive and showcomplete as 1 plus the three customdaterange elements, and no
        /// start, end or wildcard elements.
        /// </summary>
        public string ToXml()
        {
            string retVal = string.Empty;

            UTF8Encoding encoding = new UTF8Encoding(false);
            StringBuilder sb = new StringBuilder(1024);

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(stream, encoding);
                try
                {
                    xmlWriter.Formatting = System.Xml.Formatting.Indented;

                    xmlWriter.WriteStartDocument(true);
                    xmlWriter.WriteStartElement("ActivityFilterTabularView");

                    xmlWriter.WriteElementString("subtypes", _subtypeFilter);

                    sb.Length = 0;
                    xmlWriter.WriteElementString("priorities", _priorityFilter);

                    xmlWriter.WriteElementString("showinactive", (_findInactive ? "1" : "0"));
                    xmlWriter.WriteElementString("showcomplete", (_findCompleted ? "1" : "0"));
                    // Timeless activities are always written as off; FromXml does not read this
                    // element back.
                    xmlWriter.WriteElementString("showtimeless", "0");

                    // Read back through Enum.ToObject in FromXml.
                    xmlWriter.WriteElementString("scheduledfor", ((int)_scheduledFor).ToString());

                    xmlWriter.WriteElementString("selectedusers", _userIDs);

                    int nDateRange = (int)_dateRange;
                    xmlWriter.WriteElementString("daterangeselected", nDateRange.ToString());

                    // Only the date elements of the current kind are written; All and the other
                    // predefined kinds need just the kind number, since FromXml recomputes their
                    // dates.
                    if (_dateRange == MesaUtilities.DateRange.DateRange)
                    {
                        // DateTime? formats with the current culture, and a null value writes an
                        // empty element.
                        xmlWriter.WriteElementString("daterangestartdate", _startDateTime.ToString());
                        xmlWriter.WriteElementString("daterangeenddate", _endDateTime.ToString());
                    }
                    else if (_dateRange == MesaUtilities.DateRange.Custom)
                    {
                        int nCustomDateDirection = (int)_customDateDirection;
                        int nCustomDateUnit = (int)_customDateUnits;

                        xmlWriter.WriteElementString("customdaterangedirection", nCustomDateDirection.ToString());
                        xmlWriter.WriteElementString("customdaterangeamount", _customDateAmount.ToString());
                        xmlWriter.WriteElementString("customdaterangeunit", nCustomDateUnit.ToString());
                    }
                    else if (_dateRange == MesaUtilities.DateRange.Wildcard)
                    {
                        xmlWriter.WriteElementString("wildcardday", _day.ToString());
                        xmlWriter.WriteElementString("wildcardmonth", _month.ToString());
                        xmlWriter.WriteElementString("wildcardyear", _year.ToString());
                    }

                    xmlWriter.WriteEndElement();

                    // The writer buffers output, so it is flushed before the stream is rewound and
                    // read back.
                    xmlWriter.Flush();
                    stream.Position = 0;

                    System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(stream);

                    // MoveToContent skips the XML declaration, so ReadOuterXml returns just the
                    // root element and its children.
                    xmlReader.MoveToContent();

                    retVal = xmlReader.ReadOuterXml();

                    xmlWriter.Close();
                }
                catch (System.Exception ex)
                {
                    Mesa.CustomExceptionHandler.HandleException(ex, true);
                }
                finally
                {
                    if (xmlWriter != null)
                    {
                        xmlWriter.Close();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Overlays values from XML in the form ToXml writes onto the current fields. Absent
        /// elements keep their current values, except subtypes and priorities, which are reset to
        /// empty first, and unknown element names are ignored. Numbers go through ParseInteger with
        /// 0 as the fallback argument, and after reading, start and end are recomputed for the
        /// loaded kind.
        /// </summary>
        public void FromXml(string xml)
        {
            // An empty string leaves every field untouched.
            if (xml.Length == 0)
            {
                return;
            }

            _priorityFilter = string.Empty;
            _subtypeFilter = string.Empty;

            string value = string.Empty;

            System.IO.MemoryStream stream = new System.IO.MemoryStream(UTF8Encoding.UTF8.GetBytes(xml));
            System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(stream);
            // With no resolver set, external resources referenced by the XML, such as DTDs, are
            // not fetched.
            xmlReader.XmlResolver = null;

            // MoveToContent stops on the root element; the loop's first Read steps past it, so
            // only child elements reach the switch.
            xmlReader.MoveToContent();

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // For an element with text, ReadString returns that text and leaves the reader
                    // on the closing tag, whose Name is the same, so the switch below still sees
                    // the element name.
                    value = xmlReader.ReadString();

                    switch (xmlReader.Name)
                    {
                        case "subtypes":
                            _subtypeFilter = value;
                            break;

                        case "priorities":
                            _priorityFilter = value;
                            break;

                        case "showinactive":
                            // Only the exact text 1 gives true; anything else, including an empty
                            // value, gives false.
                            _findInactive = (value == "1");
                            break;

                        case "showcomplete":
                            _findCompleted = (value == "1");
                            break;

                        case "scheduledfor":
                            // Enum.ToObject accepts any integer, so an unknown number is kept as
                            // an undefined enum value rather than rejected.
                            _scheduledFor =
                                ((GartaTec.ReportActivitiesScheduledFor)Enum.ToObject(typeof(GartaTec.ReportActivitiesScheduledFor),
                                                                                         MesaUtilities.MesaUtilsBase.ParseInteger(value, 0)));
                            break;

                        case "selectedusers":
                            _userIDs = value;
                            break;

                        case "daterangeselected":
                            _dateRange =
                                ((MesaUtilities.DateRange)MesaUtilities.MesaUtilsBase.ParseInteger(value, 0));
                            break;

                        case "daterangestartdate":
                            _startDateTime = MesaUtilities.MesaUtilsBase.ParseDate(value);
                            break;

                        case "daterangeenddate":
                            _endDateTime = MesaUtilities.MesaUtilsBase.ParseDate(value);
                            break;

                        case "customdaterangedirection":
                            _customDateDirection = (MesaUtilities.CustomDateDirection)MesaUtilities.MesaUtilsBase.ParseInteger(value, 0);
                            break;

                        case "customdaterangeamount":
                            _customDateAmount = MesaUtilities.MesaUtilsBase.ParseInteger(value, 0);
                            break;


                        case "customdaterangeunit":
                            _customDateUnits = (MesaUtilities.DateUnits)MesaUtilities.MesaUtilsBase.ParseInteger(value, 0);
                            break;

                        case "wildcardday":
                            _day = MesaUtilities.MesaUtilsBase.ParseInteger(value, 0);
                            break;

                        case "wildcardmonth":
                            _month = MesaUtilities.MesaUtilsBase.ParseInteger(value, 0);
                            break;

                        case "wildcardyear":
                            _year = MesaUtilities.MesaUtilsBase.ParseInteger(value, 0);
                            break;
                    }
                }
            }
            xmlReader.Close();

            // For the DateRange kind the parsed start and end are kept; for every other kind they
            // are replaced by computed dates.
            GetDateRange(out _startDateTime, out _endDateTime, true);
        }

        /// <summary>
        /// Resets the range to All with every kind-specific field at its unset value. Start and end
        /// become DateTime.MinValue rather than being recomputed, so callers set or recompute them
        /// afterwards.
        /// </summary>
        private void Clear()
        {
            _dateRange = MesaUtilities.DateRange.All;
            _startDateTime = DateTime.MinValue;
            _endDateTime = DateTime.MinValue;

            _day = 0;
            _month = 0;
            _year = 0;

            _customDateDirection = MesaUtilities.CustomDateDirection.Invalid;
            _customDateAmount = 0;
            _customDateUnits = MesaUtilities.DateUnits.None;
        }

        /// <summary>
        /// Switches to an explicit range; the dates are stored as given, without ordering or
        /// checks.
        /// </summary>
        public void SetDateRange(DateTime start, DateTime end)
        {
            Clear();
            _dateRange = MesaUtilities.DateRange.DateRange;
            _startDateTime = start;
            _endDateTime = end;
        }

        /// <summary>
        /// Parameters come in the order day, month, year, which is the order FromDateSelector
        /// passes them.
        /// </summary>
        public void SetDateRange(int wildCardDay, int wildCardMonth, int wildCardYear)
        {
            Clear();
            _dateRange = MesaUtilities.DateRange.Wildcard;
            _day = wildCardDay;
            _month = wildCardMonth;
            _year = wildCardYear;
        }

        /// <summary>
        /// The three parts are only stored here; actual dates come from GetDateRange.
        /// </summary>
        public void SetDateRange(MesaUtilities.CustomDateDirection direction, int amount, MesaUtilities.DateUnits unit)
        {
            Clear();
            _dateRange = MesaUtilities.DateRange.Custom;
            _customDateDirection = direction;
            _customDateAmount = amount;
            _customDateUnits = unit;
        }

        /// <summary>
        /// Pushes the filter into the selector: the kind first, then that kind's fields, and
        /// UpdateDate last.
        /// </summary>
        public void ToDateSelector(ref Mesa.DateSelectorCtrl2 dateSelector)
        {
            // When the selector disallows wildcards, this filter's own kind is changed to All, not
            // just the selector's. The stored day, month and year are left as they were.
            if ((_dateRange == MesaUtilities.DateRange.Wildcard) && (!dateSelector.AllowWildcard))
            {
                // not allowed for activities
                _dateRange = MesaUtilities.DateRange.All;
            }

            dateSelector.InitialDateRange = _dateRange;
            switch (_dateRange)
            {
                case MesaUtilities.DateRange.DateRange:
                    dateSelector.StartDate = _startDateTime;
                    dateSelector.EndDate = _endDateTime;
                    break;
                case MesaUtilities.DateRange.Wildcard:
                    dateSelector.Month = _month;
                    dateSelector.Day = _day;
                    dateSelector.Year = _year;
                    dateSelector.IsDateWildcard = true;
                    break;
                case MesaUtilities.DateRange.Custom:
                    dateSelector.CustomDateDirection = _customDateDirection;
                    dateSelector.CustomDateAmount = _customDateAmount;
                    dateSelector.CustomDateUnit = _customDateUnits;
                    break;
            }
            dateSelector.UpdateDate(_dateRange);
        }

        /// <summary>
        /// Reads the selector's current kind and its matching fields. Each SetDateRange overload
        /// clears again and sets the same kind, and the final GetDateRange fills start and end for
        /// every kind other than DateRange.
        /// </summary>
        public void FromDateSelector(Mesa.DateSelectorCtrl2 dateSelector)
        {
            Clear();

            _dateRange = dateSelector.CurrentDateRange;
            switch (_dateRange)
            {
                case MesaUtilities.DateRange.DateRange:
                    // The selector's start and end are cast to DateTime before they are stored.
                    SetDateRange((DateTime)dateSelector.StartDate, (DateTime)dateSelector.EndDate);
                    break;
                case MesaUtilities.DateRange.Wildcard:
                    this.SetDateRange(dateSelector.Day, dateSelector.Month, dateSelector.Year);
                    break;
                case MesaUtilities.DateRange.Custom:
                    SetDateRange(dateSelector.CustomDateDirection, dateSelector.CustomDateAmount, dateSelector.CustomDateUnit);
                    break;
            }

            GetDateRange(out _startDateTime, out _endDateTime, true);
        }

        /// <summary>
        /// A custom range returns the stored dates unchanged, a wildcard gives the all-entries
        /// range, and every other kind is computed with weeks starting on Sunday. The outputs may
        /// be the stored fields themselves, so nothing is written to them before the switch.
        /// </summary>
        public void GetDateRange(out DateTime? startDate, out DateTime? endDate, bool addOneDayBuffer)
        {
            switch (_dateRange)
            {
                // Only the DateRange kind hands back the stored start and end as they are.
                case MesaUtilities.DateRange.DateRange:
                    startDate = _startDateTime;
                    endDate = _endDateTime;
                    break;

                case MesaUtilities.DateRange.Wildcard:
                    MesaUtilities.MesaUtilsBase.GetDateRange(MesaUtilities.DateRange.All, DayOfWeek.Sunday, out startDate, out endDate);
                    break;

                // A Custom range is computed from the stored direction, amount and unit.
                case MesaUtilities.DateRange.Custom:
                    MesaUtilities.MesaUtilsBase.GetCustomDateRange(_customDateDirection, _customDateAmount, _customDateUnits, DayOfWeek.Sunday, out startDate, out endDate);
                    break;

                // Any other kind, All included, is computed by the library from the kind alone.
                default:
                    MesaUtilities.MesaUtilsBase.GetDateRange(_dateRange, DayOfWeek.Sunday, out startDate, out endDate);
                    break;
            }
        }
        #endregion
    }
}

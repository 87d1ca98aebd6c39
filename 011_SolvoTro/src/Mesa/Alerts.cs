/*
 * Holds reminder records read from data rows and the list that keeps them current. An Alert copies
 * whichever known columns its row carries, shifts the dates of all-day events to UTC, equals
 * another Alert only when their Guids match, and renders an RTF summary from its subject, date and
 * due-in text. AlertsCollection merges each new data set into itself row by row, matching alerts
 * by that Guid, and drops alerts that come back inactive. It also reports which reminders are due.
 * Its two retrieval times are only stored, copied into filtered results and reset by Clear.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Mesa
{
    public class Alert : IComparable, IEquatable<Alert>
    {

        /// <summary>
        /// RTF pieces for Summary_rtf: the header opens the document group and its font table, and
        /// the footer ends the last paragraph and closes that group.
        /// </summary>
        const string RtfHeader = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fswiss\fcharset0 Microsoft Sans Serif;}}\f0 \fs20";
        const string RtfNewLine = @"\par ";
        const string RtfFooter = @"\par }";
        const string RtfTab = @"\tab ";
        const string RtfBoldStart = @"{\b ";
        /// <summary>
        /// The bold end also ends the paragraph, so the title always sits on its own line above the
        /// date and due-in lines.
        /// </summary>
        const string RtfBoldEnd = @" }\par ";

        bool _inactive = false;
        Guid _guid = Guid.Empty;
        bool _markedForDeletion = false;
        string _subject = String.Empty;
        /// <summary>
        /// DateTime.MinValue stands for no date throughout: GetDate, GetDateRtf, the all-day
        /// adjustment and the reminder checks all test against it.
        /// </summary>
        DateTime _completionDate = DateTime.MinValue;
        DateTime _startDate = DateTime.MinValue;
        string _location = String.Empty;
        string _contactName = String.Empty;
        bool _shown = false;
        bool _allDayEvent = false;
        int _color = 0;
        DateTime _endDate = DateTime.MinValue;
        int _subtype = 0;
        int _priority = 0;
        int _access = 0;
        DateTime _nextReminder = DateTime.MinValue;
        int _type = 0;
        string _dueIn = String.Empty;
        Guid _contactGuid = Guid.Empty;

        public DateTime CompletionDate
        {
            get { return _completionDate; }
            set { _completionDate = value; }
        }

        public bool Inactive
        {
            get { return _inactive; }
            set { _inactive = value; }
        }

        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public bool MarkedForDeletion
        {
            get { return _markedForDeletion; }
            set { _markedForDeletion = value; }
        }

        public String Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public String ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }

        public bool Shown
        {
            get { return _shown; }
            set { _shown = value; }
        }

        public bool AllDayEvent
        {
            get { return _allDayEvent; }
            set { _allDayEvent = value; }
        }

        public int Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        public int Subtype
        {
            get { return _subtype; }
            set { _subtype = value; }
        }

        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        public int Access
        {
            get { return _access; }
            set { _access = value; }
        }

        public DateTime NextReminder
        {
            get { return _nextReminder; }
            set { _nextReminder = value; }
        }

        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string DueIn
        {
            get { return _dueIn; }
            set { _dueIn = value; }
        }

        public Guid ContactGuid
        {
            get { return _contactGuid; }
            set { _contactGuid = value; }
        }

        /// <summary>
        /// Rebuilt on every read from the current field values; GetAppointment sets the layout.
        /// </summary>
        public String Summary_rtf
        {
            get { return this.GetAppointment(); }
        }


        /// <summary>
        /// Makes an Alert holding only an id, which is all that the Guid-only equality needs;
        /// GetAlert uses one as a search probe.
        /// </summary>
        internal Alert(Guid activityId)
        {
            _guid = activityId;
        }

        public Alert(DataRow row)
        {
            this.FromDataRow(row);
        }

        /// <summary>
        /// Each field is set only when the row's table has the matching column, so absent columns
        /// keep the current values, and a null row changes nothing. Value parsing is left to the
        /// MesaUtilsBase helpers, with 0 and false passed as the integer and boolean defaults.
        /// </summary>
        public void FromDataRow(DataRow row)
        {
            // Set alert ID.
            if (null != row)
            {
                if (row.Table.Columns.Contains("objectid"))
                {
                    _guid = MesaUtilities.MesaUtilsBase.ParseGuid(row["objectid"]);
                }

                if (row.Table.Columns.Contains("inactive"))
                {
                    _inactive = MesaUtilities.MesaUtilsBase.ParseBoolean(row["inactive"], false);
                }

                if (row.Table.Columns.Contains("name"))
                {
                    _subject = MesaUtilities.MesaUtilsBase.ParseString(row["name"]);
                }

                if (row.Table.Columns.Contains("duein"))
                {
                    _dueIn = MesaUtilities.MesaUtilsBase.ParseString(row["duein"]);
                }


                // Type
                if (row.Table.Columns.Contains("type"))
                {
                    _type = MesaUtilities.MesaUtilsBase.ParseInteger(row["type"], 0);
                }

                // Access
                if (row.Table.Columns.Contains("access"))
                {
                    _access = MesaUtilities.MesaUtilsBase.ParseInteger(row["access"], 0);
                }

                // Priority
                if (row.Table.Columns.Contains("priority"))
                {
                    _priority = MesaUtilities.MesaUtilsBase.ParseInteger(row["priority"], 0);
                }

                // Subtype
                if (row.Table.Columns.Contains("subtype"))
                {
                    _subtype = MesaUtilities.MesaUtilsBase.ParseInteger(row["subtype"], 0);
                }

                if (row.Table.Columns.Contains("color"))
                {
                    _color = MesaUtilities.MesaUtilsBase.ParseInteger(row["color"], 0);
                }

                // NextReminder
                if (row.Table.Columns.Contains("nextreminder"))
                {
                    _nextReminder = MesaUtilities.MesaUtilsBase.ParseDate(row["nextreminder"]);
                }

                // StartDate
                if (row.Table.Columns.Contains("startdate"))
                {
                    _startDate = MesaUtilities.MesaUtilsBase.ParseDate(row["startdate"]);
                }

                // EndDate
                if (row.Table.Columns.Contains("enddate"))
                {
                    _endDate = MesaUtilities.MesaUtilsBase.ParseDate(row["enddate"]);
                }

                // AllDayEvent
                if (row.Table.Columns.Contains("alldayevent"))
                {
                    _allDayEvent = MesaUtilities.MesaUtilsBase.ParseBoolean(row["alldayevent"], false);
                }

                // if an all day event then adjust dates to UTC
                if (_allDayEvent)
                {
                    // Testing for MinValue first also guards the column lookup: in an Alert built
                    // from a single row, the date leaves MinValue only when that row's table had
                    // the column.
                    if (_startDate != DateTime.MinValue && 
                        row.Table.Columns["startdate"].DataType == typeof(DateTime) &&
                        row.Table.Columns["startdate"].DateTimeMode == DataSetDateTime.UnspecifiedLocal)                               
                    {
                        _startDate = _startDate.ToUniversalTime();
                    }
                    if (_endDate != DateTime.MinValue &&
                        row.Table.Columns["enddate"].DataType == typeof(DateTime) &&
                        row.Table.Columns["enddate"].DateTimeMode == DataSetDateTime.UnspecifiedLocal)
                    {
                        _endDate = _endDate.ToUniversalTime();
                    }
                }
            }
        }

        public override string ToString()
        {
            return Subject;
        }

        /// <summary>
        /// Orders by NextReminder with the arguments reversed, so a sort puts the latest reminder
        /// first: reminders at 9:00 and 10:00 sort as 10:00, then 9:00. Any object that is not an
        /// Alert compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Alert)
            {
                Alert compare = (Alert)obj;
                return DateTime.Compare(compare.NextReminder, this.NextReminder);
            }
            return 0;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Alert);
        }

        /// <summary>
        /// Identity is the Guid alone, so two alerts with different subjects or dates but the same
        /// id are equal. The list searches in AlertsCollection rely on this, and GetHashCode hashes
        /// the same Guid to stay consistent with it.
        /// </summary>
        public bool Equals(Alert compare)
        {
            if (compare == null)
            {
                return false;
            }
            else 
            {
                return (compare._guid == this._guid);
            }
        }

        public override int GetHashCode()
        {
            return _guid.GetHashCode();
        }

        /// <summary>
        /// Creates an RTF string of alarm data.
        /// </summary>
        private string GetAppointment()
        {
            // Concatenates the header, bold title, date lines, due-in line and footer in that
            // order.
            System.Text.StringBuilder rtfContent = new System.Text.StringBuilder();

            rtfContent.Append(Alert.RtfHeader);

            rtfContent.Append(GetTitle());
            rtfContent.Append(GetDateRtf());
            rtfContent.Append(GetDueIn());

            rtfContent.Append(Alert.RtfFooter);

            return rtfContent.ToString();
        }

        /// <summary>
        /// Gets the title rtf encoded for this alarm.
        /// </summary>
        private string GetTitle()
        {
            return String.Format("{0}{1}{2}",
                RtfBoldStart,
                Subject,
                RtfBoldEnd);
        }

        /// <summary>
        /// Gets the rtf encoded date for this alarm.
        /// </summary>
        private string GetDateRtf()
        {
            // Returns an empty string when GetDate finds no date. An all-day event gets one
            // tab-indented line with the long date. Any other event gets that line plus a second
            // line with the short time, because the format reuses the tab and newline
            // placeholders: \tab date\par \tab time\par.
            string dateStr = String.Empty;
            DateTime date = GetDate();

            if (date != DateTime.MinValue)
            {
                if (_allDayEvent)
                {
                    dateStr = String.Format("{0}{1}{2}",
                        RtfTab,
                        date.ToLongDateString(),
                        RtfNewLine);
                }
                else
                {
                    dateStr = String.Format("{0}{1}{2}{0}{3}{2}",
                        RtfTab,
                        date.ToLongDateString(),
                        RtfNewLine,
                        date.ToShortTimeString());
                }
            }

            return dateStr;
        }

        /// <summary>
        /// Gets the date for this alarm.
        /// </summary>
        private DateTime GetDate()
        {
            // StartDate wins when it is set. Otherwise NextReminder is used, and MinValue comes
            // back when neither is set.
            DateTime val = DateTime.MinValue;

            if (this.StartDate == DateTime.MinValue)
            {
                if (this.NextReminder != DateTime.MinValue)
                {
                    val = this.NextReminder;
                }
            }
            else
            {
                val = this.StartDate;
            }

            return val;
        }

        /// <summary>
        /// Gets the rtf encoded due in information.
        /// </summary>
        private string GetDueIn()
        {
            // The due-in text is lowercased and written on its own tab-indented line after the
            // date lines.
            return String.Format("{0}{1}{2}",
                Alert.RtfTab,
                this.DueIn.ToString().ToLower(),
                Alert.RtfNewLine);
        }
    }

    /// <summary>
    /// Guid lookups and merges go through List.IndexOf, which uses Alert's Guid equality, so each
    /// search is linear in the count.
    /// </summary>
    public class AlertsCollection : System.Collections.Generic.List<Alert>
    {
        /// <summary>
        /// Returns true if there are any alerts that are not shown, and which
        /// will have their next reminder have elapsed.
        /// </summary>
        public bool HasUpdates()
        {
            // Counts an alert only if it has not been shown and its reminder is strictly before
            // now. An unset reminder (MinValue) always counts as passed. The first match ends the
            // scan.
            DateTime now = DateTime.Now;

            Alert item = null;
            for (int i = 0; i < this.Count; ++i)
            {
                item = this[i];
                if ((!item.Shown) && (item.NextReminder < now))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This class only stores both retrieval times: callers set and read them,
        /// GetCurrentReminders copies them and Clear resets them.
        /// </summary>
        private DateTime _lastRetrievalTime = DateTime.MinValue;

        public DateTime LastRetrievalTime
        {
            get { return _lastRetrievalTime; }
            set { _lastRetrievalTime = value; }
        }

        private DateTime _fullRetrievalTime = DateTime.MinValue;

        public DateTime FullRetrievalTime
        {
            get { return _fullRetrievalTime; }
            set { _fullRetrievalTime = value; }
        }

        public Alert this[Guid alertId]
        {
            get { return GetAlert(alertId); }
        }


        /// <summary>
        /// Searches with a probe Alert carrying just the id, which matches by Guid. Returns null
        /// when no alert has that id.
        /// </summary>
        public Alert GetAlert(Guid alertId)
        {
            Alert item = new Alert(alertId);
            int index = this.IndexOf(item);

            if (index >= 0)
            {
                return this[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike HasUpdates, this filter checks Inactive rather than Shown, and it includes a
        /// reminder equal to the current time. The result holds the same Alert objects, so changes
        /// to them show in both collections. DateTime.Now is read again for each item.
        /// </summary>
        public AlertsCollection GetCurrentReminders()
        {
            AlertsCollection val = new AlertsCollection();
            val._fullRetrievalTime = this._fullRetrievalTime;
            val._lastRetrievalTime = this._lastRetrievalTime;

            Alert item = null;
            for (int i = 0; i < this.Count; ++i)
            {
                item = this[i];

                if (!item.Inactive && item.NextReminder <= DateTime.Now)
                {
                    val.Add(item);
                }
            }

            return val;
        }

        /// <summary>
        /// Hides List.Clear with new, so the retrieval times reset only when the call goes through
        /// an AlertsCollection reference. A call through a List&lt;Alert&gt; reference empties the
        /// list but keeps both times.
        /// </summary>
        new public void Clear()
        {
            base.Clear();
            _lastRetrievalTime = DateTime.MinValue;
            _fullRetrievalTime = DateTime.MinValue;
        }

        /// <summary>
        /// When the helper accepts the data set, merges its first table into the list one row at a
        /// time. A known id is replaced by the new Alert, or removed if the row marks it inactive.
        /// An unknown id is appended unless it is inactive. Within Update, an alert leaves the list
        /// only when a row reports it inactive; ids absent from the table stay untouched.
        /// </summary>
        public void Update(DataSet alerts)
        {
            if (MesaUtilities.MesaUtilsBase.DSHasTableAndRowCount(alerts, 0, 0))
            {
                DataTable table = alerts.Tables[0];
                Alert item = null;
                int index = -1;

                for (int i = 0; i < table.Rows.Count; ++i)
                {
                    item = new Alert(table.Rows[i]);

                    // An empty list skips the search; index -1 sends the item down the add path.
                    if (this.Count > 0)
                    {
                        index = this.IndexOf(item);
                    }
                    else
                    {
                        index = -1;
                    }

                    // If the table repeats an id, the later row wins, because the earlier row's
                    // alert is already in the list by then.
                    if (index >= 0)
                    {
                        // We have it already in the collection, update it.
                        if (item.Inactive)
                        {
                            this.RemoveAt(index);
                        }
                        else
                        {
                            this[index] = item;
                        }
                    }
                    else
                    {
                        // We don't have it in our collection, add it if it is not inactive.
                        if (!item.Inactive)
                        {
                            this.Add(item);
                        }
                    }
                }
            }
        }
    }
}

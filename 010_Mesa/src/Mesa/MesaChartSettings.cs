/*
 * Holds one chart's settings and loads them from XML in one of two layouts. Assigning ChartXml
 * calls Clear, and when ReportInfo/rep_ObjectType is positive it then walks the flat legacy rep_*
 * elements. Otherwise it renames MesaChart to ChartView, hands ChartView/ChartSettings and this
 * instance to XmlSerializerCB.DeSerialize, and reads ChartView/ChartType separately. ValidChart
 * judges whether enough is set to draw a chart, and hidden category/series keys live in a list
 * that round-trips through one delimited string. ChartPage is a separate serializable record of a
 * page's properties with a flag test for vertical display.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using MesaUtilities;

namespace Mesa
{
    [Serializable]
    public class ChartPage
    {
        public Int32 ID { get; set; }
        public ChartPageType PageType { get; set; }
        public Guid OwnerId { get; set; }
        public string Name { get; set; }
        public Int32 NumberOfCharts { get; set; }
        public bool IsSystemPage { get; set; }
        public ChartPageOptions Options { get; set; }
        public bool Hidden { get; set; }

        /// <summary>
        /// True when the DisplayVertically bit is set in Options, whatever other flags are also
        /// set.
        /// </summary>
        public bool DisplayVertically
        {
            get
            {
                return (Options & ChartPageOptions.DisplayVertically) > 0;
            }
        }

    }


    [Serializable]
    public class MesaChartSettings
    {
        /// <summary>
        /// NONECOLUMN given as a category or series is treated like an empty value when
        /// hidden-group keys are built.
        /// </summary>
        public const string NONECOLUMN = "*CBNone*";
        public const string BLANKVALUE = "*CBBLANK*";

        /// <summary>
        /// Separator between keys in the HiddenGroups string form.
        /// </summary>
        private const string GROUPSTRINGSPLITTER = "*|cb|*";

        /// <summary>
        /// Codes read from a legacy rep_ChartGroup element. SetChartXML maps Class and DateRange
        /// onto CategoryField, while ItemValue leaves the category taken from rep_ItemType.
        /// </summary>
        private enum ChartGroup
        {
            Class = 0,
            ItemValue = 1,
            DateRange = 2
        }


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ChartXml
        {
            get { return _chartXml; }
            set { SetChartXML(value); }
        }

        [Browsable(false)]
        public bool ValidChart
        {
            // Valid when ObjectType and CategoryField are positive and a ValueFunction other than
            // None is chosen; Average and Sum also need a positive ValueField. With ObjectType 1
            // and CategoryField 5, Count is valid at once, while Sum stays invalid until
            // ValueField is set. SeriesField is not required.
            get
            {
                bool valid = false;

                // CC-1826 does not need a series for all types of charts
                if (_objectType > 0 && CategoryField > 0)
                {
                    if (ValueFunction != ChartAggregate.None)
                    {
                        if (ValueFunction == ChartAggregate.Average || ValueFunction == ChartAggregate.Sum)
                        {
                            if (ValueField > 0)
                                valid = true;
                        }
                        else
                        {
                            valid = true;
                        }
                    }
                }
                return valid;
            }
        }


        [Browsable(false)]
        public string ChartName { get { return _chartName; } set { _chartName = value; } }

        [Browsable(false)]
        public ChartType ChartType { get { return _chartType; } set { _chartType = value; } }

        [Browsable(false)]
        public int ObjectType { get { return _objectType; } set { _objectType = value; } }

        [Browsable(false)]
        public int CategoryField { get; set; }

        /// <summary>
        /// GroupItemType, FunctionType and FunctionItemType are second names for CategoryField,
        /// ValueFunction and ValueField. They share storage, so writing either name changes both.
        /// </summary>
        [Browsable(false)]
        public int GroupItemType { get { return CategoryField; } set { CategoryField = value; } }

        [Browsable(false)]
        public int GroupDateInterval { get { return _groupDateInterval; } set { _groupDateInterval = value; } }

        [Browsable(false)]
        public DateUnits GroupDateUnit { get { return _groupDateUnit; } set { _groupDateUnit = value; } }

        [Browsable(false)]
        public bool IncludeEmptyDates { get { return _includeEmptyDates; } set { _includeEmptyDates = value; } }

        public int SeriesField { get; set; }

        public ChartAggregate ValueFunction { get; set; }

        [Browsable(false)]
        public ChartAggregate FunctionType { get { return ValueFunction; } set { ValueFunction = value; } }

        public int ValueField { get; set; }

        [Browsable(false)]
        public int FunctionItemType { get { return ValueField; } set { ValueField = value; } }

        [Browsable(false)]
        public int QueryId { get { return _queryId; } set { _queryId = value; } }

        [Browsable(false)]
        public bool ShowColumnValues
        {
            get { return _showColumnValues; }
            set { _showColumnValues = value; }
        }

        [Browsable(false)]
        public string HiddenGroups
        {
            get { return GetGroupString(); }
            set { SetGroupString(value); }
        }

        /// <summary>
        /// Joins the hidden keys with GROUPSTRINGSPLITTER. With no hidden groups the result is an
        /// empty string, which SetGroupString turns back into a null list.
        /// </summary>
        private string GetGroupString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (HasHiddenGroups())
            {
                for (int i = 0; i < _hiddenGroups.Count; i++)
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(GROUPSTRINGSPLITTER);

                    stringBuilder.Append(_hiddenGroups[i]);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Null or empty sets the list to null. Otherwise the string is split on the separator with
        /// StringSplitOptions.None, so "A*|cb|*B" gives the keys A and B and empty pieces are kept.
        /// </summary>
        private void SetGroupString(string value)
        {
            if (string.IsNullOrEmpty(value))
                _hiddenGroups = null;
            else
                _hiddenGroups = new List<string>(value.Split(new string[] { GROUPSTRINGSPLITTER }, StringSplitOptions.None));
        }


        public bool HasHiddenGroups()
        {
            return (_hiddenGroups != null && _hiddenGroups.Count > 0);
        }

        /// <summary>
        /// Builds the key the same way AddHiddenGroup does and looks it up with ordinal,
        /// case-sensitive string comparison.
        /// </summary>
        public bool GroupIsHidden(string category, string series, bool hasSeries)
        {
            if (!HasHiddenGroups())
                return false;

            string key = GetHiddenGroupKey(category, series, hasSeries);
            return (_hiddenGroups.Contains(key));
        }

        /// <summary>
        /// Creates the list on first use and skips a key already present, so each key appears once.
        /// </summary>
        public void AddHiddenGroup(string category, string series, bool hasSeries)
        {
            string key = GetHiddenGroupKey(category, series, hasSeries);
            if (_hiddenGroups != null)
            {
                if (_hiddenGroups.Contains(key))
                    return;
            }
            else
            {
                _hiddenGroups = new List<string>();
            }

            _hiddenGroups.Add(key);
        }

        /// <summary>
        /// Treats empty or NONECOLUMN values as missing, then returns category_series when a series
        /// is present, the category alone otherwise, or an empty string. With a series but no
        /// category the placeholder stands in. For example, ("Open", "High", true) gives
        /// "Open_High", (NONECOLUMN, "High", true) gives "**NoCBCategory**_High", and ("Open", "",
        /// true) gives "Open".
        /// </summary>
        private string GetHiddenGroupKey(string category, string series, bool hasSeries)
        {
            const string noCategoryMatch = "**NoCBCategory**";

            if (string.IsNullOrEmpty(category) || MesaUtilsBase.StringsAreEqual(category, NONECOLUMN))
            {
                category = null;
            }

            if (hasSeries)
            {
                if (string.IsNullOrEmpty(series) || MesaUtilsBase.StringsAreEqual(series, NONECOLUMN))
                {
                    series = null;
                    hasSeries = false;
                }
            }

            if (hasSeries && category == null)
                category = noCategoryMatch;

            if (hasSeries)
                return String.Format("{0}_{1}", category, series);
            else if (category != null)
                return category;
            else
                return string.Empty;
        }


        [Browsable(false)]
        public ChartSortBy SortBy { get { return _sortBy; } set { _sortBy = value; } }

        [Browsable(false)]
        public SortDirection SortType { get { return _sortType; } set { _sortType = value; } }


        #region Private fields
        private string _chartXml = string.Empty;

        private string _chartName = string.Empty;
        private ChartType _chartType = ChartType.ColumnChart;
        private int _objectType = 0;
        private int _groupDateInterval = 0;
        private DateUnits _groupDateUnit = DateUnits.None;
        private bool _includeEmptyDates = false;
        private int _queryId = -1;
        private bool _showColumnValues = false;
        private List<string> _hiddenGroups = null;
        private ChartSortBy _sortBy = ChartSortBy.Group;
        private SortDirection _sortType = SortDirection.Ascending;
        #endregion


        /// <summary>
        /// The empty XML runs SetChartXML, whose Clear sets ValueFunction to Count, so a new
        /// instance starts with Count rather than default(ChartAggregate).
        /// </summary>
        public MesaChartSettings() : this(string.Empty)
        {
        }

        public MesaChartSettings(string chartXml)
        {
            this.ChartXml = chartXml;
        }

        /// <summary>
        /// Resets most settings to their field defaults, with ValueFunction set to Count.
        /// IncludeEmptyDates, SeriesField and the hidden groups are not reset, so they keep their
        /// values when ChartXml is assigned.
        /// </summary>
        public void Clear()
        {
            _chartName = string.Empty;
            _chartType = ChartType.ColumnChart;
            _objectType = 0;

            CategoryField = 0;
            _groupDateInterval = 0;
            _groupDateUnit = DateUnits.None;

            ValueFunction = ChartAggregate.Count;
            ValueField = 0;

            _queryId = -1;
            _showColumnValues = false;

            _sortBy = ChartSortBy.Group;
            _sortType = SortDirection.Ascending;
        }

        public void SetChartXML(string chartXml)
        {
            // Clear runs before the new XML is stored, so settings the XML does not mention go
            // back to their defaults; null or empty XML stops right after that.
            Clear();
            _chartXml = chartXml;

            if (string.IsNullOrEmpty(chartXml))
                return;

            // A positive ReportInfo/rep_ObjectType marks the legacy layout and also supplies the
            // object type.
            _objectType = GetLegacyObjectType(chartXml);
            bool wasLegacyChart = (_objectType > 0);

            if (wasLegacyChart)
            {
                XmlTextReader tr = new XmlTextReader(new StringReader(chartXml));
                // With no resolver, the reader does not fetch external resources such as DTDs
                // named in the XML.
                tr.XmlResolver = null;

                // Elements are matched by name at any depth, and for most of them a later
                // occurrence overwrites an earlier one.
                while (tr.Read())
                {
                    if (tr.NodeType == XmlNodeType.Element)
                    {
                        switch (tr.Name)
                        {
                            case "rep_DataType":
                                ValueFunction = MesaUtilsBase.ParseEnumerator<ChartAggregate>(tr.ReadString(), ChartAggregate.Count);
                                break;
                            case "rep_ItemTypeSubTotal":
                                ValueField = MesaUtilsBase.ParseInteger(tr.ReadString(), 0);
                                break;
                            case "rep_ShowColumnValues":
                                _showColumnValues = MesaUtilsBase.ParseBoolean(tr.ReadString(), false);
                                break;
                            case "rep_ChartType":
                                _chartType = MesaUtilsBase.ParseEnumerator<ChartType>(tr.ReadString(), ChartType.ColumnChart);
                                break;
                            case "rep_ChartSortBy":
                                _sortBy = MesaUtilsBase.ParseEnumerator<ChartSortBy>(tr.ReadString(), ChartSortBy.Group);
                                break;
                            case "rep_SortDirection":
                                _sortType = MesaUtilsBase.ParseEnumerator<SortDirection>(tr.ReadString(), SortDirection.Ascending);
                                break;
                            case "rep_ItemType":
                                // rep_ItemType applies only while CategoryField is 0, but
                                // rep_ChartGroup Class or DateRange sets it outright. Such a group
                                // therefore decides the category whichever element comes first;
                                // otherwise the first rep_ItemType with a non-zero value wins.
                                if (CategoryField == 0)
                                    CategoryField = MesaUtilsBase.ParseInteger(tr.ReadString(), 0);
                                break;
                            case "rep_DateInterval":
                                _groupDateInterval = MesaUtilsBase.ParseInteger(tr.ReadString(), 0);
                                break;
                            case "rep_DateUnit":
                                _groupDateUnit = MesaUtilsBase.ParseEnumerator<DateUnits>(tr.ReadString(), DateUnits.None);
                                break;
                            case "rep_ChartGroup":
                                // Values below zero, including the -1 default, are skipped.
                                // ItemValue and codes outside the enum leave CategoryField
                                // unchanged.
                                int chartGroup = MesaUtilsBase.ParseInteger(tr.ReadString(), -1);
                                if (chartGroup >= 0)
                                {
                                    switch ((ChartGroup)chartGroup)
                                    {
                                        case ChartGroup.Class:
                                            CategoryField = 2;
                                            break;

                                        case ChartGroup.DateRange:
                                            CategoryField = 3;
                                            break;
                                    }
                                }
                                break;
                            case "rep_QueryID":
                                _queryId = MesaUtilsBase.ParseInteger(tr.ReadString(), -1);
                                break;
                        }
                    }
                }
            }
            else
            {
                // String.Replace rewrites every occurrence of MesaChart in the text, values
                // included, so documents rooted at either MesaChart or ChartView are read through
                // the ChartView paths.
                string tempXml = chartXml.Replace("MesaChart", "ChartView");
                string xPath = "ChartView/ChartSettings";
                XmlSerializerCB.DeSerialize(tempXml, xPath, this);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(tempXml);

                // Only the first matching ChartType node is used, and empty text keeps the type
                // Clear set.
                xPath = "ChartView/ChartType";
                XmlNodeList xNodeList = doc.SelectNodes(xPath);
                foreach (XmlNode node in xNodeList)
                {
                    if (node.Name == "ChartType")
                    {
                        if (node.InnerText != string.Empty)
                        {
                            _chartType = MesaUtilsBase.ParseEnumerator<ChartType>(node.InnerText, ChartType.ColumnChart);
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A query id counts only when positive; Clear and the field default use -1 for none.
        /// </summary>
        public bool HasQueryID()
        { return (_queryId > 0); }

        public static bool IsLegacyChart(string chartXml)
        {
            int type = GetLegacyObjectType(chartXml);
            return (type > 0);
        }

        /// <summary>
        /// Returns 0 for null or empty XML, and otherwise the integer at ReportInfo/rep_ObjectType
        /// with 0 as default. IsLegacyChart and SetChartXML treat any positive result as the legacy
        /// layout.
        /// </summary>
        private static int GetLegacyObjectType(string chartXml)
        {
            int type = 0;

            if (!string.IsNullOrEmpty(chartXml))
                type = MesaUtils.GetXmlValueInt(chartXml, "ReportInfo/rep_ObjectType", 0);

            return type;
        }

        /// <summary>
        /// Returns false only for the listed types and true for any other chart type.
        /// </summary>
        public static bool SupportsSeries(ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.PieChart:
                case ChartType.DoughnutChart:
                case ChartType.Radial:
                case ChartType.Gauge:
                case ChartType.Speedometer:
                case ChartType.FunnelChart:
                case ChartType.Tagcloud:
                case ChartType.Colorscale:
                case ChartType.Calendar:
                    // ignore series for these chart types
                    return false;
            }
            return true;
        }
    }
}

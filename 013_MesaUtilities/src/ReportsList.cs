/*
 * Data model for reports: tabs and collections group Report definitions, and each Report carries
 * its columns, groups, rows and footer cells. ReportInfo pairs a report with a results id, a row
 * count and pages. A Report moves to and from text through XmlSerializer in GetXML and FromXML.
 * AddCalculatedColumns turns a report's calculated columns into expression columns of a DataTable,
 * so their values are computed from the other columns of each row. The permission classes carry
 * per-user access to a tab's reports, with separate lists of users to add and to remove.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Linq;

namespace MesaUtilities
{
    public class ReportsList
    {
        /// <summary>
        /// Starts empty from the constructor, so it is not null on a newly created list.
        /// </summary>
        public System.Collections.Generic.List<ReportsCollection> Reports { get; set; }

        public ReportsList()
        {
            this.Reports = new System.Collections.Generic.List<ReportsCollection>();
        }
    }

    public class ReportTabPermissions
    {
        public bool HasAccessAllReports { get; set; }
        public int ParentId { get; set; }
        public Guid UserId { get; set; }

        public ReportTabPermissions()
        {
            // A user is taken to lack access to all reports until this is set otherwise.
            HasAccessAllReports = false;
        }
    }

    public class ReportSaveTabPermissions
    {
        public int ParentId { get; set; }
        /// <summary>
        /// Users and DeletedUsers are not created by the constructor and stay null until assigned.
        /// </summary>
        public System.Collections.Generic.List<Guid> Users { get; set; }
        public System.Collections.Generic.List<Guid> DeletedUsers { get; set; }

        public ReportSaveTabPermissions()
        {

        }
    }

    public class ReportsCollection
    {
        public int ReportId { get; set; }
        public string Name { get; set; }
        public string Summary { get; set; }
        public bool Active { get; set; }
        public bool Visible { get; set; }
        public int SortOrder { get; set; }
        public System.Collections.Generic.List<Report> Reports { get; set; }

        public ReportsCollection()
        {
			// A new collection is active, visible, sorted first with SortOrder 1 and holds an
			// empty list of reports.
			this.Active = true;
			this.Visible = true;
			this.SortOrder = 1;
            Reports = new System.Collections.Generic.List<Report>();
        }
    }

    public class ReportInfo
    {
        public Report Report { get; set; }
        public Guid ResultsId { get; set; }
        public int RowCount { get; set; }
        public System.Collections.Generic.List<ReportPage> ReportPages { get; set; }

        public ReportInfo()
        {
            // RowCount starts at -1 and ResultsId at Guid.Empty, values a caller can test to tell
            // that no results have been attached yet; the nested Report takes its own constructor
            // defaults.
            this.Report = new Report();
            this.ResultsId = Guid.Empty;
            this.RowCount = -1;
            this.ReportPages = new System.Collections.Generic.List<ReportPage>();
        }
    }

    public class ReportDataTable
    {
        public DataTable Table { get; set; }

        public ReportDataTable()
        {
            Table = new DataTable();
        }
    }

    public class Report
    {
        public int ReportId { get; set; }
        public int ParentId { get; set; }
        public int ObjectType { get; set; }
        public string ActionKey { get; set; }
        public string Name { get; set; }
        public string Summary { get; set; }
        public bool ShowSummary { get; set; }
        public bool ShowSummaryPrint { get; set; }
        public bool RunOnOpen { get; set; }
        public bool Active { get; set; }
        public bool Visible { get; set; }
        public int SortOrder { get; set; }
        public string PreviewThumbnail { get; set; }
        public string Preview { get; set; }
        public int AccessCount { get; set; }
        /// <summary>
        /// A report whose ParentId is 0 counts as a collection; the constructor sets ParentId to 0,
        /// so a new Report reads as a collection until ParentId is set.
        /// </summary>
        public bool IsCollection { get { return ParentId == 0; } }
        public string StoredProcedure { get; set; }
        public int StoredQueryId { get; set; }
        /// <summary>
        /// True only for ReportId 0; the constructor starts ReportId at -1, so a freshly built
        /// Report is not new by this test until ReportId is set to 0.
        /// </summary>
        public bool IsNew { get { return ReportId == 0; } }
        public ReportTypes ReportType { get; set; }
        public ReportAlignment ReportAlignment { get; set; }
        public bool ShowReportHeader { get; set; }
        public string ReportHeaderContent { get; set; }
        public bool ShowReportFooter { get; set; }
        public string ReportFooterContent { get; set; }
        public bool ShowReportFooterSubtotal { get; set; }
        public string ReportFooterSubtotalContent { get; set; }
        public bool ShowPageHeader { get; set; }
        public string PageHeaderContent { get; set; }
        public bool ShowPageFooter { get; set; }
        public string PageFooterContent { get; set; }
        public bool PrintFiltersSection { get; set; }
        public bool PrintFilters { get; set; }
        public bool PrintRunDate { get; set; }
        public bool PrintUsername { get; set; }
        public bool PrintPageNumbers { get; set; }
        public bool PrintRecordsCount { get; set; }

        /// <summary>
        /// Not created by the constructor, so it stays null until assigned, unlike the four lists
        /// below.
        /// </summary>
        public System.Collections.Generic.List<int> FilteredAccountIds { get; set; }

        public System.Collections.Generic.List<ReportColumn> Columns { get; set; }
        public System.Collections.Generic.List<ReportGroup> ReportGroupData { get; set; }
        public System.Collections.Generic.List<ReportDataRow> ReportData { get; set; }
        public System.Collections.Generic.List<ReportDataCell> ReportFooterCells { get; set; }
        public int RecordCount { get; set; }

        /// <summary>
        /// Gets an XML representation of this object.
        /// </summary>
        public string GetXML
        {
            get
            {
                // Serializes the object through an XmlTextWriter onto a StringWriter, using the
                // runtime type so a derived instance is written with its own members; the finally
                // block closes both writers whether or not serialization throws, and the built
                // text is then read back from the StringWriter. Each read builds a new serializer
                // and runs a full serialization.
                StringWriter sw = new StringWriter();
                XmlTextWriter xtw = null;
                try
                {
                    XmlSerializer xs = new XmlSerializer(this.GetType());
                    xtw = new XmlTextWriter(sw);
                    xs.Serialize(xtw, this);
                }
                finally
                {
                    sw.Close();
                    if (xtw != null)
                    {
                        xtw.Close();
                    }
                }

                return sw.ToString();
            }
        }

        /// <summary>
        /// Converts an XML string to a Report object
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static Report FromXML(string xml)
        {
            // Parses text produced by GetXML back into a Report; if the XML does not match the
            // type, Deserialize throws and the exception leaves after the finally block has closed
            // both readers.
            StringReader sr = null;
            XmlTextReader xtr = null;

            Report o = new Report();
            try
            {
                sr = new StringReader(xml);
                XmlSerializer xs = new XmlSerializer(typeof(Report));
                xtr = new XmlTextReader(sr);
                // With DTD processing prohibited, input carrying a document type declaration
                // raises an XmlException instead of having the DTD processed.
                xtr.DtdProcessing = DtdProcessing.Prohibit;
                o = (Report)xs.Deserialize(xtr);
            }
            finally
            {
                if (xtr != null)
                {
                    xtr.Close();
                }

                if (sr != null)
                {
                    sr.Close();
                }
            }

            return o;
        }
        /// <summary>
        /// Replaces or adds one DataTable column for each calculated ReportColumn, giving it that
        /// column's Expression so ADO.NET computes the value from other columns of the same row;
        /// the table is changed in place.
        /// </summary>
        public static void AddCalculatedColumns(ref System.Data.DataTable dt, Report report)
        {
            foreach (var c in report.Columns.Where(a => a.Calculated))
            {
                // Custom reports key the column by Name, all other report types by FieldCleaned;
                // for Field "amt.total" that is "C_amt_total".
                string columnName = report.ReportType == ReportTypes.CUSTOM ? c.Name : c.FieldCleaned;
				// A column that is not yet in the table is created as decimal.
				Type columnType = typeof(decimal);

				// An existing column of that name keeps its data type but is removed first,
				// because a DataTable cannot hold two columns with one name; the replacement is
				// appended, so it moves to the end of the column order.
				if (dt.Columns.Contains(columnName))
				{
					columnType = dt.Columns[columnName].DataType;
					dt.Columns.Remove(columnName);
				}
				DataColumn tempColumn = new DataColumn();
				tempColumn.DataType = columnType;
				tempColumn.ColumnName = columnName;
				// Setting Expression makes the column computed; an invalid expression throws here
				// or at the Add below, after any same-named column has already been removed.
				tempColumn.Expression = c.Expression;
				dt.Columns.Add(tempColumn);
			}
        }
    
        /// <summary>
        /// True when any group has non-empty footer content; a null or empty group list gives
        /// false.
        /// </summary>
        public bool HasGroupFooterText
        {
            get
            {
                if (ReportGroupData != null)
                {
                    return ReportGroupData.Any(g => !string.IsNullOrEmpty(g.GroupFooterContent));
                }
                return false;
            }
        }
        /// <summary>
        /// Looks at the first column in list order that is visible and not groupable and returns
        /// its GroupFooterShow; when Columns is null or no column qualifies, the result is false.
        /// </summary>
        public bool FirstVisibleColumnIsInGroupFooter
        {
            get
            {
                if (Columns != null)
                {
                    var column = Columns.Where(c => !c.Groupable && c.Visible).FirstOrDefault();
                    if (column != null)
                    {
                        return column.GroupFooterShow;
                    }
                }
                return false;
            }
        }

        public Report()
        {
			// Starts with ReportId and StoredQueryId at -1, ReportType INVALID and ParentId 0, all
			// header, footer and print options off except ShowSummary, and the four data lists
			// empty, so Columns and ReportGroupData can be enumerated at once.
			this.ReportId = -1;
            this.ReportType = ReportTypes.INVALID;
			this.ParentId = 0;
			this.ShowSummary = true;
			this.RunOnOpen = false;
			this.Active = true;
			this.Visible = true;
			this.AccessCount = 0;
			this.SortOrder = 1;
			this.ShowReportHeader = false;
			this.ShowReportFooter = false;
			this.ShowPageHeader = false;
			this.ShowPageFooter = false;
			this.PrintFiltersSection = false;
            this.PrintFilters = false;
            this.PrintRunDate = false;
            this.PrintUsername = false;
            this.PrintPageNumbers = false;
            this.PrintRecordsCount = false;
            this.Columns = new System.Collections.Generic.List<ReportColumn>();
            this.ReportData = new System.Collections.Generic.List<ReportDataRow>();
            this.ReportGroupData = new System.Collections.Generic.List<ReportGroup>();
            this.ReportFooterCells = new System.Collections.Generic.List<ReportDataCell>();
            this.StoredQueryId = -1;
        }
    }

    /// <summary>
    /// Represents a Tab that could contain one or more report collections.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ReportTab
    {
        /// <summary>
        /// Every property carries DataMember, so a data-contract serializer reads and writes all of
        /// them; SortedReportIds is not created by the constructor and stays null until set.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int TabId { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Summary { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool IsActive { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool IsVisible { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int SortOrder { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool ToBeDeleted { get; set; }

        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<int> SortedReportIds { get; set; }

        public ReportTab()
        {
            ToBeDeleted = false;
        }
    }

    public class ReportGroup
    {
        public int ReportId { get; set; }
        public int GroupLevelId { get; set; }
        public int GroupLevel { get; set; }
        public string GroupLabel { get; set; }
        public int ColumnId { get; set; }
        public int ParentId { get; set; }
        public bool ShowGroupHeader { get; set; }
        public string GroupHeaderContent { get; set; }
        public bool ShowGroupFooter { get; set; }
        public bool ShowGroupRecords { get; set; }
        public string GroupFooterContent { get; set; }
        public string GroupHeaderCSSClass { get; set; }
        public string GroupFooterCSSClass { get; set; }
        public ReportSortDirection SortDirection { get; set; }
        public bool ToBeDeleted { get; set; }
        public bool FirstVisibleColumnIsInGroupFooter { get; set; }

        public ReportGroup()
        { 
            // New groups start at GroupLevelId 1 and not marked for deletion; header and footer
            // contents and CSS classes stay null until set.
            GroupLevelId = 1;
            ToBeDeleted = false;
            FirstVisibleColumnIsInGroupFooter = false;
        }
    }

    public class ReportColumn
    {
        public int ColumnId { get; set; }
        public int ReportId { get; set; }
        public string Label { get; set; }
        public string DataType { get; set; }
        public int ColumnOrder { get; set; }
        public string Name { get; set; }
        public string Field { get; set; }
		/// <summary>
		/// Builds a column key from Field: replaces each ':', '.' and ',' with '_', trims the ends
		/// and prefixes "C_", so Field "a.b:c" gives "C_a_b_c". A null or empty Field is returned
		/// unchanged.
		/// </summary>
		public string FieldCleaned 
        { 
            get 
            { 
                return !string.IsNullOrEmpty(Field) ? "C_" + Field.Replace(':', '_').Replace('.', '_').Replace(',', '_').Trim() : Field; 
            } 
        }

        public bool Visible { get; set; }
        public bool Printable { get; set; }
        public bool Exportable { get; set; }

        public bool Sortable { get; set; }
        /// <summary>
        /// Derived only from SortDirection: any value other than NONE counts as sorted, and both
        /// constructors start at NONE.
        /// </summary>
        public bool SortedBy { get { return SortDirection != ReportSortDirection.NONE; } }
        public ReportSortDirection SortDirection { get; set; }
        public int SortOrder { get; set; }

        public bool Groupable { get; set; }
        public int GroupId { get; set; }

        public bool Filterable { get; set; }
        public ReportFilterTypes FilterType { get; set; }
        public string FilterDefault { get; set; }
        public int FilterOrder { get; set; }
        public System.Collections.Generic.List<CBKeyValuePair> FilterConditions { get; set; }
        public bool FilterShowOnPrint { get; set; }
        public int FilterColumnWidth { get; set; }
        public string FilterSqlParamName { get; set; }
        public bool FilterSqlParamInData { get; set; }
        public string SqlProcName { get; set; }

        public bool Calculated { get; set; }
        public string Expression { get; set; }
        

        public string CssClass { get; set; }
        public string CssClassHeader { get; set; }
        public string CellsFormat { get; set; }
        public int CellsFormatDecimals { get; set; }

        public bool GroupFooterShow { get; set; }
        public ReportAggregateTypes GroupFooterAggregate { get; set; }

        public bool ReportFooterShow { get; set; }
        public ReportAggregateTypes ReportFooterAggregate { get; set; }

        public string ColumnWidth { get; set; }
        public string ColumnAlignment { get; set; }
        public string ColumnHeaderAlign { get; set; }
        public bool NoWrap { get; set; }
        public bool ToBeDeleted { get; set; }

        public bool IsBlankColumn { get; set; }
        /// <summary>
        /// Defaults a column to visible with group and report footers shown as SUM, no sorting,
        /// zero filter width and order, and an empty condition list; Label, Field, Exportable and
        /// similar members keep their type defaults.
        /// </summary>
        public ReportColumn()
        {
            Visible = true;
            
            GroupFooterShow = true;
            GroupFooterAggregate = ReportAggregateTypes.SUM;

            ReportFooterShow = true;
            ReportFooterAggregate = ReportAggregateTypes.SUM;

            FilterConditions = new System.Collections.Generic.List<CBKeyValuePair>();
            FilterOrder = 0;
            FilterColumnWidth = 0;

            CellsFormat = string.Empty;
            CellsFormatDecimals = 0;

            ToBeDeleted = false;

            Sortable = false;
            SortOrder = 0;
            SortDirection = ReportSortDirection.NONE;

            NoWrap = false;

            IsBlankColumn = false;
        }

        /// <summary>
        /// Builds a column from its label, which becomes both Label and Name; the remaining
        /// defaults match the parameterless constructor.
        /// </summary>
        public ReportColumn(string label, string dataType, int columnOrder, int groupId = 0, bool groupable = false, string cellsFormat = "", int cellsFormatDecimals = 0, int columnId = -1, bool exportable = true, string width = "")
        {
            this.Label = label;
            this.Name = label;
            this.DataType = dataType;
            this.ColumnOrder = columnOrder;
            // A negative columnId falls back to the column order: columnOrder 3 with the default
            // -1 gives ColumnId 3, while columnId 0 is kept as 0.
            this.ColumnId = columnId >= 0 ? columnId : columnOrder;
            this.Exportable = exportable;
            this.Groupable = groupable;
            this.GroupId = groupId;
            this.CellsFormat = cellsFormat;
            this.CellsFormatDecimals = cellsFormatDecimals;
            this.ColumnWidth = width;
            
            this.Visible = true;
            
            this.GroupFooterShow = true;
            this.GroupFooterAggregate = ReportAggregateTypes.SUM;

            this.ReportFooterShow = true;
            this.ReportFooterAggregate = ReportAggregateTypes.SUM;

            this.FilterConditions = new System.Collections.Generic.List<CBKeyValuePair>();
            this.FilterOrder = 0;
            this.FilterColumnWidth = 0;
 
            this.ToBeDeleted = false;

            this.Sortable = false;
            this.SortOrder = 0;
            this.SortDirection = ReportSortDirection.NONE;

            this.NoWrap = false;

            this.IsBlankColumn = false;
        }
    }
}

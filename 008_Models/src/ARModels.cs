/*
 * Models for the AR report. ARReportData holds one row as loaded. ARColumns copies that row's
 * identifying values and turns them into string dictionaries keyed by grid DataField. The print
 * classes form a tree of named sections whose rows hold string column values.
 * ARReportPrintModel.CalculateSubTotals walks that tree: each ARReportPrintSection sums its
 * sub-sections recursively, adds either its own rows or its stored SubTotalRow, and stores the
 * result for its parent. The model then adds the top-level results into TotalRow, and
 * ARReportPrintRow.GetDisplayValue picks which ColValues key feeds each grid column.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Models
{
    /// <summary>
    /// One report row as loaded; its AdditionalFields list becomes ARColumns.RequestedFields when
    /// an ARColumns is built from it.
    /// </summary>
    public class ARReportData
    {
        public Guid UniqueId { get; set; }
        public int UniqueType { get; set; }
        public Guid InvoicePaymentId { get; set; }
        public int InvoicePaymentType { get; set; }
        public string Originators { get; set; }
        public int DaysDiff { get; set; }
        public decimal Balance { get; set; }
        public bool IsPayment { get; set; }
        public DateTime RelatedDate { get; set; }
        public string Name { get; set; }
        public Guid TimekeeperRowGuid { get; set; }
        public string InvoicePaymentName { get; set; }
        public List<BasicField> AdditionalFields { get; set; }

        /// <summary>
        /// Picks the id a grid row is keyed by. With details on, the "Timekeeper" view uses
        /// TimekeeperRowGuid and any other view uses InvoicePaymentId; with details off, both use
        /// UniqueId. Example: viewMode "Invoice" with showDetails true returns InvoicePaymentId.
        /// </summary>
        public Guid GetRowId(bool showDetails, string viewMode)
        {
            Guid rowId;

            // string.Equals here is ordinal and case-sensitive, so "timekeeper" takes the else
            // branch; a null viewMode throws NullReferenceException.
            if (viewMode.Equals("Timekeeper"))
            {
                if (showDetails) { rowId = TimekeeperRowGuid; }
                else { rowId = UniqueId; }
            }
            else
            {
                if (showDetails) { rowId = InvoicePaymentId; }
                else { rowId = UniqueId; }
            }

            return rowId;
        }
    }

    /// <summary>
    /// Text projection of one ARReportData row; Balance, DaysDiff, IsPayment and RelatedDate are
    /// not copied.
    /// </summary>
    public class ARColumns
    {
        public Guid UniqueId { get; set; }
        public int UniqueType { get; set; }
        public Guid InvoicePaymentId { get; set; }
        public int InvoicePaymentType { get; set; }
        public string Name { get; set; }
        public string InvoicePaymentName { get; set; }
        public string Originators { get; set; }

        public List<ARReportAdditionalColumn> AdditionalFields { get; set; }
        public List<BasicField> RequestedFields { get; set; }

        /// <summary>
        /// RequestedFields is the same list object as data.AdditionalFields, so a later change to
        /// either list shows in both; additionalFields is stored as given. data must be non-null.
        /// </summary>
        public ARColumns(ARReportData data, List<ARReportAdditionalColumn> additionalFields)
        {
            UniqueId = data.UniqueId;
            UniqueType = data.UniqueType;
            InvoicePaymentId = data.InvoicePaymentId;
            InvoicePaymentType = data.InvoicePaymentType;
            Name = data.Name;
            InvoicePaymentName = data.InvoicePaymentName;
            Originators = data.Originators;
            RequestedFields = data.AdditionalFields;
            AdditionalFields = additionalFields;
        }

        /// <summary>
        /// Emits the same seven keys whatever the grid settings are; Name, InvoicePaymentName and
        /// Originators may map to null values.
        /// </summary>
        public Dictionary<string, string> ToStringDictionary()
        {
            return new Dictionary<string, string>()
            {
                { "UniqueId", UniqueId.ToString() },
                { "UniqueType", UniqueType.ToString() },
                { "InvoicePaymentId", InvoicePaymentId.ToString() },
                { "InvoicePaymentType", InvoicePaymentType.ToString() },
                { "Name", Name },
                { "InvoicePaymentName", InvoicePaymentName },
                { "Originators", Originators },
            };
        }

        /// <summary>
        /// Emits entries only for columns whose DataField matches one of the seven property names;
        /// any other DataField, such as "NumberField" or a custom field, is skipped, so the result
        /// can have fewer entries than gridSettings.Columns.
        /// </summary>
        public Dictionary<string, string> ToDictionary(ARReportGridSettings gridSettings)
        {
            // The capacity is only a hint. Two columns with the same matching DataField make Add
            // throw ArgumentException, so the settings must not repeat one.
            Dictionary<string, string> results = new Dictionary<string, string>(gridSettings.Columns.Count);
            foreach (GridColumn column in gridSettings.Columns)
            {
                switch (column.DataField)
                {
                    case "UniqueId":
                        results.Add(column.DataField, UniqueId.ToString());
                        break;
                    case "UniqueType":
                        results.Add(column.DataField, UniqueType.ToString());
                        break;
                    case "InvoicePaymentId":
                        results.Add(column.DataField, InvoicePaymentId.ToString());
                        break;
                    case "InvoicePaymentType":
                        results.Add(column.DataField, InvoicePaymentType.ToString());
                        break;
                    case "Name":
                        results.Add(column.DataField, Name);
                        break;
                    case "InvoicePaymentName":
                        results.Add(column.DataField, InvoicePaymentName);
                        break;
                    case "Originators":
                        results.Add(column.DataField, Originators);
                        break;
                }
            }
            return results;
        }
    }

    public class ARReportAdditionalColumn
    {
        public string Label { get; set; }
        public decimal Value { get; set; }
        public int MinTime { get; set; }
        public int MaxTime { get; set; }
    }

    /// <summary>
    /// Root of the print tree; TotalRow stays null until CalculateSubTotals runs.
    /// </summary>
    public class ARReportPrintModel
    {
        #region ****************** Properties ****************

        public List<ARReportPrintSection> PrintSections { get; set; }
        public Dictionary<string, decimal> TotalRow { get; set; }
        public ARReportGridSettings ColumnsSettings { get; set; }
        public bool ShowDetails { get; set; }
        public DateTime? AsOfDate { get; set; }

        #endregion

        #region **************** Public Methods ********

        /// <summary>
        /// Builds the grand total: each key starts at 0, each top-level section computes its own
        /// subtotal recursively, and the section results are added per key. Example: keys
        /// ["Balance"] with sections totalling 100.00 and 25.50 give TotalRow["Balance"] = 125.50.
        /// A key that no row carries still ends at 0. PrintSections must be non-null, and a
        /// repeated key in numberFieldKeys makes Add throw.
        /// </summary>
        public void CalculateSubTotals(List<string> numberFieldKeys, bool areRowsPreCalculated = false)
        {
            Dictionary<string, decimal> totals = new Dictionary<string, decimal>();
            foreach (string key in numberFieldKeys)
            {
                totals.Add(key, 0);
            }

            foreach (var section in PrintSections)
            {
                // As a side effect, this call replaces each section's SubTotalRow with the
                // dictionary it returns.
                Dictionary<string, decimal> dict = section.CalculateSubTotals(numberFieldKeys, areRowsPreCalculated);
                foreach (string key in numberFieldKeys)
                {
                    decimal subTotalValue;
                    if (dict.TryGetValue(key, out subTotalValue))
                    {
                        decimal runningTotalValue;
                        if (totals.TryGetValue(key, out runningTotalValue))
                        {
                            totals[key] = runningTotalValue + subTotalValue;
                        }
                        else
                        {
                            totals[key] = subTotalValue;
                        }
                    }
                }
            }
            TotalRow = totals;
        }

        #endregion
    }

    /// <summary>
    /// A node of the print tree: a group label, nested sub-sections keyed by name, this section's
    /// own rows, and the last computed subtotals.
    /// </summary>
    public class ARReportPrintSection
    {
        #region ****************** Data Members ****************

        private string _groupName;

        #endregion

        #region ****************** Properties ****************

        /// <summary>
        /// Null or empty input is stored as "None"; before any set, the getter returns null.
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _groupName = "None";
                }
                else { _groupName = value; }
            }
        }
        public Dictionary<string, ARReportPrintSection> SubSections { get; set; }
        public List<ARReportPrintRow> RowsInSection { get; set; }
        public Dictionary<string, decimal> SubTotalRow { get; set; }

        #endregion

        #region ****************** Constructor ****************

        /// <summary>
        /// All three collections start empty, so the tree methods can read Count directly unless a
        /// caller assigns null to one of them.
        /// </summary>
        public ARReportPrintSection()
        {
            SubSections = new Dictionary<string, ARReportPrintSection>();
            RowsInSection = new List<ARReportPrintRow>();
            SubTotalRow = new Dictionary<string, decimal>();
        }

        #endregion

        #region ***************** Public Methods *******************

        /// <summary>
        /// Gets the first row in this section
        /// </summary>
        public ARReportPrintRow GetFirstRowInSection()
        {
            ARReportPrintRow firstRow = null;

            // Descends only into the first sub-section that Dictionary enumerates at each level,
            // and sub-sections take priority over this section's own rows. If that first branch
            // holds no rows, the result is null even when a later sub-section has rows. A section
            // with neither sub-sections nor rows also returns null.
            if (SubSections.Count > 0)
            {
                var section = SubSections.First().Value;
                firstRow = section.GetFirstRowInSection();
            }
            else if (RowsInSection.Count > 0)
            {
                firstRow = RowsInSection[0];
            }

            return firstRow;
        }

        /// <summary>
        /// Recursive method to create the summed subRows, and return the sums of the variables requested
        /// </summary>
        public Dictionary<string, decimal> CalculateSubTotals(List<string> numberFieldKeys, bool areRowsPreCalculated = false)
        {
            // Every key is seeded with 0, so the returned dictionary holds each requested key even
            // when nothing below carries it; a repeated key makes Add throw.
            Dictionary<string, decimal> runningTotal = new Dictionary<string, decimal>();
            foreach (string key in numberFieldKeys)
            {
                runningTotal.Add(key, 0);
            }

            // Sub-sections are summed recursively first, and each recursive call replaces that
            // child's SubTotalRow.
            if (SubSections.Count > 0)
            {
                foreach (ARReportPrintSection section in SubSections.Values)
                {
                    Dictionary<string, decimal> dict = section.CalculateSubTotals(numberFieldKeys, areRowsPreCalculated);
                    foreach (string key in numberFieldKeys)
                    {
                        decimal subTotalValue;
                        if (dict.TryGetValue(key, out subTotalValue))
                        {
                            decimal runningTotalValue;

                            if (runningTotal.TryGetValue(key, out runningTotalValue))
                            {
                                runningTotal[key] = runningTotalValue + subTotalValue;
                            }
                            else
                            {
                                runningTotal[key] = subTotalValue;
                            }
                        }

                    }
                }
            }
            // areRowsPreCalculated chooses between this section's rows and its stored subtotal;
            // sub-section totals are added in both cases.
            if (areRowsPreCalculated)
            {
                // Here the SubTotalRow already on this section counts as its own contribution. It
                // is added to the sub-section sums and then replaced by the combined result below.
                foreach (string key in numberFieldKeys)
                {
                    decimal subTotalsValue;
                    if (SubTotalRow.TryGetValue(key, out subTotalsValue))
                    {
                        decimal runningTotalValue;
                        if (runningTotal.TryGetValue(key, out runningTotalValue))
                        {
                            runningTotal[key] = runningTotalValue + subTotalsValue;
                        }
                        else
                        {
                            runningTotal[key] = subTotalsValue;
                        }
                    }
                }
            }
            else
            {
                // Each row adds the parsed value of every key it holds, and a row missing a key
                // adds nothing for it. Example: rows with Balance "10.50" and "4.25" give 14.75.
                // decimal.Parse uses the current culture and throws on null or non-numeric text.
                foreach (ARReportPrintRow row in RowsInSection)
                {
                    foreach (string key in numberFieldKeys)
                    {
                        string strValue;
                        if (row.ColValues.TryGetValue(key, out strValue))
                        {
                            decimal runningTotalValue;

                            if (runningTotal.TryGetValue(key, out runningTotalValue))
                            {
                                runningTotal[key] = runningTotalValue + decimal.Parse(strValue);
                            }
                            else
                            {
                                runningTotal[key] = decimal.Parse(strValue);
                            }
                        }
                    }
                }
            }

            // The stored and returned dictionaries are the same object, so a caller that changes
            // the result also changes SubTotalRow.
            SubTotalRow = runningTotal;
            return SubTotalRow;
        }

        #endregion
    }

    /// <summary>
    /// One printed row; every value is a string keyed by column key, and numeric values must parse
    /// as decimal for CalculateSubTotals.
    /// </summary>
    public class ARReportPrintRow
    {
        #region ****************** Properties ****************

        public Dictionary<string, string> ColValues { get; set; }

        #endregion

        #region ****************** constructor ***********

        public ARReportPrintRow()
        {
            ColValues = new Dictionary<string, string>();
        }

        #endregion

        #region ****************** Public Methods *************

        /// <summary>
        /// Returns the formated value for the column based on requested column structure
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public string GetDisplayValue(GridColumn column)
        {
            string strValue;

            // The checks run in this order and the first match decides the key. Number columns
            // read by Label, linkable columns by LinkNameProperty, columns with a FieldId or a
            // positive ItemType by Label, and all others by DataField. Each lookup uses the
            // indexer, so a missing key throws KeyNotFoundException.
            if ("NumberField".Equals(column.DataField))
            {
                strValue = ColValues[column.Label];
            }
            else if (column.Linkable)
            {
                strValue = ColValues[column.LinkNameProperty];
                // A null or empty link name shows as "None" and skips the type lookup.
                if (string.IsNullOrEmpty(strValue))
                {
                    strValue = "None";
                }
                else
                {
                    string extra;
                    // The type is parsed from ColValues[LinkTypeProperty], which must exist and
                    // hold an integer or this throws. Codes 30, 47 and 48 add a label prefix and
                    // other codes leave the name bare. Example: name "A-17" with type "47" gives
                    // "Credit: A-17".
                    switch (int.Parse(ColValues[column.LinkTypeProperty]))
                    {
                        case 30:
                            extra = "Invoice";
                            break;
                        case 47:
                            extra = "Credit";
                            break;
                        case 48:
                            extra = "Payment";
                            break;
                        default:
                            extra = null;
                            break;
                    }
                    if (extra != null) strValue = $@"{extra}: {strValue}";
                }
            }
            else if (column.FieldId != null || column.ItemType > 0)
            {
                strValue = ColValues[column.Label];
            }
            else
            {
                strValue = ColValues[column.DataField];
            }

            return strValue;
        }

        #endregion
    }
}

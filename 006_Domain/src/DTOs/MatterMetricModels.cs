/*
 * Plain property classes with no logic, built to nest: a MatterMetricsModel holds MatterMetric
 * entries, each keyed by Year and DateRangeValue and carrying its own MatterMetricDetail rows,
 * while a report response holds rows of cells. Nothing here fills or checks them, so every list
 * stays null until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public class MatterMetricSettings
    {
        public string MatterUserLookupLabel { get; set; }
        public string MatterProjectedFeesFieldLabel { get; set; }
    }

    public class MatterMetricSettingsDropDowns
    {
    }

    public class MatterMetricHistoryItem
    {
    }

    /// <summary>
    /// The budgets of one matter: each period's metric and the totals per detail.
    /// </summary>
    public class MatterMetricsModel
    {
        public List<MatterMetric> Metrics { get; set; }
        /// <summary>
        /// Uses the same MatterMetricDetail type as each metric's Details, so a total row carries
        /// both a BudgetValue and an ActualValue, just as a period row does.
        /// </summary>
        public List<MatterMetricDetail> DetailTotals { get; set; }
    }

    public class MatterMetric
    {
        public int Year { get; set; }
        public int DateRangeValue { get; set; }
        public List<MatterMetricDetail> Details { get; set; }
    }

    public class MatterMetricDetail
    {
        public MatterMetricDetailType DetailType { get; set; }
        public MatterMetricSeparatorType SeparatorType { get; set; }
        /// <summary>
        /// Read together with SeparatorType; the string is kept exactly as given, with no parsing
        /// or check here.
        /// </summary>
        public string SeparatorValue { get; set; }
        public decimal BudgetValue { get; set; }
        public decimal ActualValue { get; set; }
    }

    public class MatterMetricPeriod
    {
        public string PeriodName { get; set; }
        public int Year { get; set; }
        public int Value { get; set; }
    }

    public class MatterMetricReportFilter
    {
    }

    public class MatterMetricReportColumn
    {
        public string Format { get; set; }
    }

    public class MatterMetricReportResponse
    {
        public List<MatterMetricReportRow> Rows { get; set; }
    }

    public class MatterMetricReportRow
    {
        public List<MatterMetricReportCell> Data { get; set; }
    }

    public class MatterMetricReportCell
    {
        /// <summary>
        /// DataValue holds the number and DisplayValue the text; no code in this file derives one
        /// from the other or applies a column Format to them.
        /// </summary>
        public decimal DataValue { get; set; }
        public string DisplayValue { get; set; }
    }
}

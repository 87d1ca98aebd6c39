/*
 * Builds the fee receipts report. GetReport makes the payment-received date range inclusive on the
 * shared filter, loads sections grouped by originator and moves sections whose originators include
 * "None" to the end. GetStaffSummary reads those sections, so it must run after GetReport, and it
 * totals the allocation amounts per time keeper. TranslateToReport takes the filter from JSON,
 * runs both steps in that order and lays out a ReportInfo. The layout has one group per section
 * (its lines, Total, Less Task and Total Net Task), a grand total, a staff summary group and a
 * second grand total.
 */
using MesaUtilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.Abstract;

namespace Domain.DTOs
{
    public class FeeReceiptsReportModel : ILegacyReportAdapter
    {
        public bool Print { get; set; }
        /// <summary>
        /// GetReport writes its normalized dates back into this object, so each call starts from
        /// the values the previous call left.
        /// </summary>
        public RevenueAndCommissionsReportFilter filter;
        public List<FeeReceiptGroupSection> reportSections;
        public List<FeeReceiptPaymentAllocationLine> staffSummaryLines;
        private ICBRequestManager _requestManager;

        public string filtersText = "";
        private Models.CBInfo CBSettings;

        /// <summary>
        /// Leaves filter and the request manager null. TranslateToReport assigns both before it
        /// calls GetReport.
        /// </summary>
        public FeeReceiptsReportModel()
        {
            Print = false;
        }


        public FeeReceiptsReportModel(ICBRequestManager requestManager, RevenueAndCommissionsReportFilter filterVal, Models.CBInfo cbSettings)
        {
            filter = filterVal;
            _requestManager = requestManager;
            Print = false;
            CBSettings = cbSettings;
        }

        public FeeReceiptsReportModel(ICBRequestManager requestManager, RevenueAndCommissionsReportFilter filterVal)
        {
            filter = filterVal;
            _requestManager = requestManager;
            Print = false;
        }

        public void GetReport()
        {
            // Makes the end date inclusive: an end date of 31 March at midnight becomes 31 March
            // 23:59:59, so receipts from that whole day count. With no end date, the range stops
            // at midnight today.
            if (filter.paymentReceivedDateEnd.HasValue)
            {
                filter.paymentReceivedDateEnd = filter.paymentReceivedDateEnd.Value.AddDays(1).AddSeconds(-1);
            }
            else
            {
                filter.paymentReceivedDateEnd = DateTime.Today;
            }

            if (!filter.paymentReceivedDateStart.HasValue)
            {
                // A missing start date falls back to a fixed early date, which leaves the range
                // open at the start.
                filter.paymentReceivedDateStart = new DateTime(1753, 1, 1);
            }

            reportSections = new List<FeeReceiptGroupSection>();

            var data = _requestManager.GetFeeReceiptReportData(filter);
            reportSections.AddRange(data);
            var hasNoneGroup = false;
            // The first section whose originators include "None" sets hasNoneGroup.
            foreach (var rs in reportSections)
            {
                if (rs.originatorGroup.originatorsNames.Contains("None"))
                {
                    hasNoneGroup = true;
                    break;
                }
            }

            // Where and RemoveAll use the same predicate and both keep order, so [A, None, B]
            // becomes [A, B, None].
            if (hasNoneGroup)
            {

                // All sections naming "None" are removed and re-added at the end, in their order.
                var noneSections = reportSections.Where(c => c.originatorGroup.originatorsNames.Contains("None")).ToList();
                reportSections.RemoveAll(c => c.originatorGroup.originatorsNames.Contains("None"));
                // move it to the bottom
                reportSections.AddRange(noneSections);
            }

        }

        /// <summary>
        /// Needs reportSections from GetReport. As an example, lines (A 100 group 1), (B 50), (A 30
        /// group 2) become A 130 with group 1 and B 50, sorted by timeKeeper. Only the first line's
        /// grpId survives in each group.
        /// </summary>
        public void GetStaffSummary()
        {
            staffSummaryLines = new List<FeeReceiptPaymentAllocationLine>();
            foreach (var rs in reportSections)
            {
                staffSummaryLines.AddRange(rs.allocationLines);
            }

            staffSummaryLines = staffSummaryLines.GroupBy(l => l.timeKeeper).Select(cl =>
                new FeeReceiptPaymentAllocationLine(cl.Key, cl.Sum(c => c.amount), cl.First().grpId)).OrderBy(x => x.timeKeeper).ToList();
        }

        /// <summary>
        /// Replaces any filter and request manager already set, then rebuilds the sections and the
        /// staff summary before the layout.
        /// </summary>
        public ReportInfo TranslateToReport(ICBRequestManager requestManager, string filters)
        {
            filter = JsonConvert.DeserializeObject<RevenueAndCommissionsReportFilter>(filters);
            _requestManager = requestManager;

            Print = true;
            GetReport();
            GetStaffSummary();

            var re = new ReportInfo();
            re.Report.Name = "Fee Receipts Report";
            re.Report.ShowSummary = false;

            // The third argument of each column is its index, 0 to 4, which the ReportDataCell
            // column ids below refer to. C2 formats currency and P2 formats percent.
            re.Report.Columns.Add(new ReportColumn("Originating Staff", "TEXT", 0, 0, false, "", 0, -1, true, ""));
            re.Report.Columns.Add(new ReportColumn("Task Staff", "TEXT", 1, 0, false, "", 0, -1, true, ""));
            re.Report.Columns.Add(new ReportColumn("Fee Receipt", "DECIMAL", 2, 0, false, "C2", 0, -1, true, ""));
            re.Report.Columns.Add(new ReportColumn("% of Originating Fees", "DECIMAL", 3, 0, false, "P2", 0, -1, true, ""));
            re.Report.Columns.Add(new ReportColumn("% of Total Fess", "DECIMAL", 4, 0, false, "P2", 0, -1, true, ""));

            var g = new ReportGroup();
            g.GroupLevel = 1;
            g.GroupLevelId = 1;
            g.GroupLabel = "Originating Staff";
            g.ColumnId = 0;
            g.ShowGroupFooter = false;
            g.ShowGroupHeader = true;
            g.ShowGroupRecords = true;
            g.FirstVisibleColumnIsInGroupFooter = true;
            re.Report.ReportGroupData.Add(g);

            // Used as the divisor for each section's share; when every total is zero each share
            // shows as zero.
            var allTotal = reportSections.Sum(a => a.total);

            // Each section becomes one header row that holds child rows. RowCount counts the
            // header and every child row, while RecordCount counts only the child rows. The
            // header's RowId is the count before the increment.
            foreach (var s in reportSections)
            {
                var rowData = new ReportDataRow();
                rowData.RowId = re.RowCount;
                rowData.GroupLevelId = 1;
                re.RowCount++;
                rowData.GroupHeaderContent = s.originatorGroup.originatorsDisplayString;

                foreach (var t in s.allocationLines)
                {
                    var itemRow = new ReportDataRow();
                    itemRow.DataCells.Add(new ReportDataCell(1, t.timeKeeper, t.timeKeeper));
                    itemRow.DataCells.Add(new ReportDataCell(2, t.amount.ToString("C2"), t.amount));
                    itemRow.DataCells.Add(new ReportDataCell(3, t.percentOfOriginatingFee,
                        t.percentOfOriginatingFee));
                    rowData.DataRows.Add(itemRow);
                    re.Report.RecordCount++;
                    re.RowCount++;
                }

                var totalRow = new ReportDataRow();
                // The "0.00%" format multiplies by 100, so a section total of 250 out of 1000
                // shows as "25.00%".
                var percent = (allTotal == 0M ? 0M : s.total / allTotal).ToString("0.00%");
                totalRow.DataCells.Add(new ReportDataCell(1, "Total", "Total"));
                totalRow.DataCells.Add(new ReportDataCell(2, s.total.ToString("C2"), s.total));
                totalRow.DataCells.Add(new ReportDataCell(4, percent, percent));
                rowData.DataRows.Add(totalRow);
                re.Report.RecordCount++;
                re.RowCount++;
                // less task total
                var lessTaskRow = new ReportDataRow();
                var lessTask = 0M;
                // Less Task is non-zero only when a section has exactly one originator who also
                // has an allocation line in it. Single expects at most one such line, and more
                // than one makes it throw.
                if (s.originatorGroup.originatorsNames.Count == 1)
                {
                    var oriName = s.originatorGroup.originatorsNames.First();
                    if (s.allocationLines.Select(x => x.timeKeeper).ToList().Contains(oriName))
                    {
                        lessTask = s.allocationLines.Where(x => x.timeKeeper.Equals(oriName))
                            .Select(y => y.amount).Single();
                    }
                }
                lessTaskRow.DataCells.Add(new ReportDataCell(1, "Less Task", "Less Task"));
                lessTaskRow.DataCells.Add(new ReportDataCell(2, lessTask.ToString("C2"), lessTask));
                rowData.DataRows.Add(lessTaskRow);
                re.Report.RecordCount++;
                re.RowCount++;

                var totalNetTaskRow = new ReportDataRow();
                // For example, a Total of 1000 with the originator's own line at 300 gives a Total
                // Net Task of 700.
                var totalNetTaskValue = s.total - lessTask;
                totalNetTaskRow.DataCells.Add(new ReportDataCell(1, "Total Net Task", "Total Net Task"));
                totalNetTaskRow.DataCells.Add(new ReportDataCell(2, (totalNetTaskValue).ToString("C2"), totalNetTaskValue));
                rowData.DataRows.Add(totalNetTaskRow);
                re.Report.RecordCount++;
                re.RowCount++;

                re.Report.ReportData.Add(rowData);
            }

            // This grand total row is added straight to ReportData, with no RowId or GroupLevelId,
            // so it sits outside every group.
            var gTotal = new ReportDataRow();
            gTotal.DataCells.Add(new ReportDataCell(1, "Grand Total", "Grand Total"));
            gTotal.DataCells.Add(new ReportDataCell(2, allTotal.ToString("C2"), allTotal));
            re.Report.ReportData.Add(gTotal);
            re.RowCount++;

            // staff summary
            var sumRowgData = new ReportDataRow();
            sumRowgData.RowId = re.RowCount;
            sumRowgData.GroupLevelId = 1;
            re.RowCount++;
            sumRowgData.GroupHeaderContent = "Staff Summary";
            // Summary cells go in column 0, the originating staff column, instead of column 1,
            // which the section lines use.
            foreach (var s in staffSummaryLines)
            {
                var itemRow = new ReportDataRow();
                itemRow.DataCells.Add(new ReportDataCell(0, s.timeKeeper, s.timeKeeper));
                itemRow.DataCells.Add(new ReportDataCell(2, s.amount.ToString("C2"), s.amount));
                sumRowgData.DataRows.Add(itemRow);
                re.Report.RecordCount++;
                re.RowCount++;
            }
            re.Report.ReportData.Add(sumRowgData);

            var gTotalStaff = new ReportDataRow();
            gTotalStaff.DataCells.Add(new ReportDataCell(0, "Grand Total", "Grand Total"));
            // Repeats allTotal, the sum of the section totals, rather than adding up the staff
            // lines.
            gTotalStaff.DataCells.Add(new ReportDataCell(2, allTotal.ToString("C2"), allTotal));
            re.Report.ReportData.Add(gTotalStaff);
            re.RowCount++;

            return re;
        }
    }
}

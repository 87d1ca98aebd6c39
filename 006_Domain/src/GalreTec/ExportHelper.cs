using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MesaUtilities;
using Syncfusion.XlsIO;
using System.Text.RegularExpressions;

namespace Domain.GalreTec
{
    public class ExportHelper
    {
        private readonly ICBRequestManager _requestManager;
        private readonly bool _getCSV;
        private const string ExcelFileExt = "xlsx";
        private const string CSVFileExt = "csv";
        private const string ExcelContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        private const string CSVContentType = "text/csv";


        /// <summary>
        /// getCSV selects CSV output for every export made by this instance. It controls styling,
        /// the save format and the content type together.
        /// </summary>
        public ExportHelper(ICBRequestManager requestManager, bool getCSV = false)
        {
            _requestManager = requestManager;
            _getCSV = getCSV;
        }

        /// <summary>
        /// Creates a excel or csv file from a list.
        /// </summary>
        /// <param name="memoryStream">The memory stream to populate with a excel or csv file.</param>
        /// <param name="gridName">Name of the data grid.</param>
        /// <param name="listSettings">The settings for the list.</param>
        /// <param name="gridData">The data to use when creating the excel or csv file.</param>
        /// <param name="contentType">out parm for the content type.</param>
        /// <param name="fileExt">out parm for the file extension.</param>
        public void CreateCustomGridExport(ref MemoryStream memoryStream, string gridName, CBCustomizeListModel listSettings, BasicObject[] gridData, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;
            int totalCols = 0;

            PrepareDownloadDetails(out contentType, out fileExt);

            // Without column settings the sheet stays empty, but it is still saved.
            if (listSettings != null && !MesaUtilsBase.CollectionIsNullOrEmpty(listSettings.GridColumns))
            {
                totalCols = listSettings.GridColumns.Length;

                //don't add the title or bold font for csv
                if (!_getCSV)
                {
                    titleFont = GetTitleFont(ref workbook);
                    boldFont = GetBoldFont(ref workbook);
                }

                //set name of worksheet
                worksheet.Name = gridName;

                //add title within a merged set of cells at the first row and starting at first column
                PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, gridName, totalCols, titleFont);

                //add run date
                string runDateLabel = String.Format("Run at {0}", DateTime.Now.ToString("MMM dd, yyyy HH:mm:ss"));
                MergeCellsInRow(ref worksheet, ref sheetRow, runDateLabel, 1, totalCols, boldFont);
                // The row moves by 2, which leaves a blank row before the column headers.
                sheetRow += 2;

                for(int i = 0; i < totalCols; i++)
                {
                    int sheetCol = i + 1;
                    FieldInformation colInfo = listSettings.GridColumns[i];
                    string label = !string.IsNullOrEmpty(colInfo.CustomLabel) ? colInfo.CustomLabel : colInfo.Label;

                    worksheet.Range[sheetRow, sheetCol].Text = label;

                    if(!_getCSV)
                    {
                        worksheet.Range[sheetRow, sheetCol].CellStyle.Font.Bold = boldFont.Bold;
                        worksheet.Range[sheetRow, sheetCol].CellStyle.Font.Size = boldFont.Size;
                        worksheet.Range[sheetRow, sheetCol].HorizontalAlignment = CustomGrid_GetAlignmentFromField(colInfo);
                    }
                }
                sheetRow += 1;

                if(gridData!=null && !MesaUtilsBase.CollectionIsNullOrEmpty(gridData))
                {
                    for(int j = 0; j < gridData.Length; j++)
                    {
                        BasicObject gridRow = gridData[j];
                        
                        for (int i = 0; i < totalCols; i++)
                        {
                            int sheetCol = i + 1;
                            FieldInformation curField = listSettings.GridColumns[i];
                            
                            // Fields are matched by FieldId. A missing field leaves the cell blank
                            // but keeps the column position.
                            if (gridRow.Fields.Where(x=>x.FieldId == curField.FieldId).Any())
                            {
                                BasicField curData = gridRow.Fields.Where(x => x.FieldId == curField.FieldId).FirstOrDefault();
                                IRange range = worksheet.Range[sheetRow, sheetCol];

                                if (curField.DataType == "Date" || curField.DataType == "DateTime")
                                {
                                    // The raw DataValue is preferred for parsing. DisplayValue is
                                    // used when it is empty.
                                    string rawDate = !String.IsNullOrEmpty(curData.DataValue) ? curData.DataValue : curData.DisplayValue;
                                    AddDateCellToRow(ref range, rawDate, curField.FormatString);
                                }
                                else if (curField.DataType == "Numeric")
                                {
                                    string rawNumber = !String.IsNullOrEmpty(curData.DataValue) ? curData.DataValue : curData.DisplayValue;
                                    AddAmountCellToRow(ref range, rawNumber, curData.DisplayValue, null, curField.FormatString);
                                }
                                else
                                {
                                    range.Text = curData.DisplayValue;
                                }

                                if (!_getCSV)
                                {
                                    range.HorizontalAlignment = CustomGrid_GetAlignmentFromField(curField);
                                }
                            }
                        }
                        sheetRow++;
                    }
                }
            }

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Creates a excel or csv file from a list.
        /// </summary>
        /// <param name="memoryStream">The memory stream to populate with a excel or csv file.</param>
        /// <param name="listSettings">The settings for the list.</param>
        /// <param name="gridData">The data to use when creating the excel or csv file.</param>
        /// <param name="contentType">out parm for the content type.</param>
        /// <param name="fileExt">out parm for the file extension.</param>
        public void CreateCustomGridTabsExport(ref MemoryStream memoryStream, List<CBCustomizeListModel> listSettings,
            List<BasicObject[]> gridData, out string contentType, out string fileExt, string userName = null, bool isConflictCheck = false, string searchCriteriaString = null)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            // One worksheet is created per list setting, named by GridName in the same order.
            // gridData must have an entry at every index of listSettings.
            IWorkbook workbook = application.Workbooks.Create(listSettings.Select(l=>l.GridName).ToArray());

            // All tabs go into one workbook, so the download is always an Excel file.
            contentType = ExcelContentType;
            fileExt = ExcelFileExt;

            // Fonts are always created here, but cell styles are still skipped when _getCSV is
            // set.
            IFont titleFont = GetTitleFont(ref workbook);
            IFont boldFont = GetBoldFont(ref workbook);

            string searchTextForWorksheet = isConflictCheck ? " from Conflict Check" : " from Global Search";

            for (int tabCount = 0; tabCount < listSettings.Count; tabCount++)
            {
                IWorksheet worksheet = workbook.Worksheets[tabCount];
                FillCustomGridWorksheet(ref worksheet, listSettings[tabCount], gridData[tabCount], titleFont, boldFont, userName, searchTextForWorksheet, searchCriteriaString);
            }

            // All tabs are saved with workbook.SaveAs. ConcludeWorkbook, which holds the CSV and
            // autofit handling, is not used here.
            workbook.SaveAs(memoryStream);
            workbook.Close();
            //dispose of excel services
            excelEngine.Dispose();
        }
        #region helper methods

        /// <summary>
        /// Appends the gridData and listSettings to the given worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to add data to.</param>
        /// <param name="listSettings">The settings for the list.</param>
        /// <param name="gridData">The data to use when creating the excel or csv file.</param>
        private void FillCustomGridWorksheet(ref IWorksheet worksheet,CBCustomizeListModel listSettings, BasicObject[] gridData, IFont titleFont, IFont boldFont, string userName = null, string searchSourceString = null, string searchCriteriaString = null)
        {
            int sheetRow = 1;
            int totalCols = 0;

            if (listSettings != null && !MesaUtilsBase.CollectionIsNullOrEmpty(listSettings.GridColumns))
            {
                totalCols = listSettings.GridColumns.Length;

                //set name of worksheet
                worksheet.Name = listSettings.GridName;

                if (!string.IsNullOrEmpty(searchSourceString))
                    listSettings.GridName = listSettings.GridName + searchSourceString;

                //add title within a merged set of cells at the first row and starting at first column
                PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, listSettings.GridName, totalCols, titleFont);
                
                //add run date
                string runDateLabel = String.Format("Run at {0}", DateTime.Now.ToString("MMM dd, yyyy HH:mm:ss"));
                if(!String.IsNullOrEmpty(userName))
                {
                    runDateLabel += " by " + userName;
                }
                MergeCellsInRow(ref worksheet, ref sheetRow, runDateLabel, 1, totalCols, boldFont);
                sheetRow++;
                if (!string.IsNullOrEmpty(searchCriteriaString))
                {
                    MergeCellsInRow(ref worksheet, ref sheetRow, searchCriteriaString, 1, totalCols, boldFont);
                    sheetRow++;
                }
                // This adds a blank row between the run and criteria lines and the column headers.
                sheetRow++;
                for (int i = 0; i < totalCols; i++)
                {
                    int sheetCol = i + 1;
                    FieldInformation colInfo = listSettings.GridColumns[i];
                    string label = !string.IsNullOrEmpty(colInfo.CustomLabel) ? colInfo.CustomLabel : colInfo.Label;

                    worksheet.Range[sheetRow, sheetCol].Text = label;

                    if (!_getCSV)
                    {
                        worksheet.Range[sheetRow, sheetCol].CellStyle.Font.Bold = boldFont.Bold;
                        worksheet.Range[sheetRow, sheetCol].CellStyle.Font.Size = boldFont.Size;
                        worksheet.Range[sheetRow, sheetCol].HorizontalAlignment = CustomGrid_GetAlignmentFromField(colInfo);
                    }
                }
                sheetRow++;

                if (gridData != null && !MesaUtilsBase.CollectionIsNullOrEmpty(gridData))
                {
                    for (int j = 0; j < gridData.Length; j++)
                    {
                        BasicObject gridRow = gridData[j];

                        for (int i = 0; i < totalCols; i++)
                        {
                            int sheetCol = i + 1;
                            FieldInformation curField = listSettings.GridColumns[i];

                            // Row values are matched to columns by FieldId. A row without that
                            // field leaves the cell blank.
                            if (gridRow.Fields.Where(x => x.FieldId == curField.FieldId).Any())
                            {
                                BasicField curData = gridRow.Fields.Where(x => x.FieldId == curField.FieldId).FirstOrDefault();
                                IRange range = worksheet.Range[sheetRow, sheetCol];

                                if (curField.DataType == "Date" || curField.DataType == "DateTime")
                                {
                                    // Dates and numbers prefer the raw DataValue and fall back to
                                    // DisplayValue when it is empty, so typed cells are built from
                                    // unformatted data where possible.
                                    string rawDate = !String.IsNullOrEmpty(curData.DataValue) ? curData.DataValue : curData.DisplayValue;
                                    AddDateCellToRow(ref range, rawDate, curField.FormatString);
                                }
                                else if (curField.DataType == "Numeric")
                                {
                                    string rawNumber = !String.IsNullOrEmpty(curData.DataValue) ? curData.DataValue : curData.DisplayValue;
                                    AddAmountCellToRow(ref range, rawNumber, curData.DisplayValue, null, curField.FormatString);
                                }
                                else
                                {
                                    range.Text = curData.DisplayValue;
                                }

                                if (!_getCSV)
                                {
                                    range.HorizontalAlignment = CustomGrid_GetAlignmentFromField(curField);
                                }
                            }
                        }
                        sheetRow++;
                    }
                }
            }

            // Each tab is autofitted here, because the tabbed export does not call
            // ConcludeWorkbook.
            worksheet.UsedRange.AutofitColumns();
            worksheet.UsedRange.AutofitRows();
        }

        /// <summary>
        /// Determine the horizontal alignment of the cell based on the field information
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns>The horizontal alignment of the cell</returns>
        private ExcelHAlign CustomGrid_GetAlignmentFromField(FieldInformation field)
        {
            // A null field or any alignment other than Right or Center gives left alignment.
            if (field != null)
            {
                switch (field.Alignment)
                {
                    case HorizontalAlignment.Right:
                        return ExcelHAlign.HAlignRight;
                    case HorizontalAlignment.Center:
                        return ExcelHAlign.HAlignCenter;
                }
            }

            return ExcelHAlign.HAlignLeft;
        }

        #endregion

        /// <summary>
        /// Creates a excel or csv file from a list.
        /// </summary>
        /// <param name="memoryStream">The memory stream to populate with a excel or csv file.</param>
        /// <param name="report">Profit Loss data report to use when creating the excel or csv file.</param>
        public void CreatePLReportExport(ref MemoryStream memoryStream, ProfitLossReport report, string startDate, string endDate, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;
            // Three label columns are merged, so totals land in column 4, the Amount column.
            int totalColsForAmounts = 3; //important to remember that columns start at index(1)
            int totalCols = 4;

            //set name of worksheet
            worksheet.Name = "Profit Loss Report";

            PrepareDownloadDetails(out contentType, out fileExt);

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, worksheet.Name, totalCols, titleFont);

            //add dates
            string dateString = String.Format("From {0} to {1}", startDate, endDate);
            MergeCellsInRow(ref worksheet, ref sheetRow, dateString, 1, totalCols, boldFont);
            sheetRow++;

            //add data
            for (int i = 0; i < report.Sections.Count; i++)
            {
                ProfitLossSection section = report.Sections[i];
                string sectionName = section.Name;

                // boldFont is passed as the header font as well, so section titles in this report
                // are bold but not enlarged.
                InsertAccountReportSectionHeader(ref worksheet, ref sheetRow, sectionName, boldFont, boldFont);

                for (int j = 0; j < section.LineItems.Count; j++)
                {
                    PLReport_AddLineItems(ref worksheet, ref sheetRow, sectionName, section.LineItems[j], 1, boldFont);
                }

                AddTotalRowAndAdvance(ref worksheet, ref sheetRow, "Total: " + sectionName, section.SectionTotal, totalColsForAmounts, boldFont, true);

                //add new line and grand totals after each type is done
                if (section.Order == 2)
                {
                    sheetRow += 1;
                    AddTotalRowAndAdvance(ref worksheet, ref sheetRow, "Grand Total: Gross Profit", report.GrossProfit, totalColsForAmounts, boldFont, false, true);
                }
                else if (section.Order == 3)
                {
                    sheetRow += 1;
                    AddTotalRowAndAdvance(ref worksheet, ref sheetRow, "Grand Total: Net Operating Income", report.NetOperatingIncome, totalColsForAmounts, boldFont, false, true);
                }
            }

            //add new line before adding total
            sheetRow += 1;
            AddTotalRowAndAdvance(ref worksheet, ref sheetRow, "Grand Total: Net Income", report.NetIncome, totalColsForAmounts, boldFont, false, true);
            sheetRow += 1;

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Recursive method.
        /// Appends the report given to the workbook sheet.
        /// Clients should not call this directly, rather they should use CreatePLReportExport.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="dataRow">The data row to use.</param>
        /// <param name="reportColumns">The preloaded report columns to use.</param>
        /// <param name="hierarchyLevel">The data row's level in the hierarchy.</param>
        private void PLReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, AccountReportWithSubAccountsLineItem lineItem, int hierarchyLevel, IFont boldFont = null)
        {
            int addToSheetIndex = 2;
            // The line has Section, Account and Parent Account. The amount goes in column 4, and
            // indentation applies to the Account column.
            List<string> lineValues = new List<string>() { sectionName, lineItem.AccountName, lineItem.ParentAccountName };

            AddRowToSheet(ref worksheet, ref currRow, lineValues);
            IndentCell(ref worksheet, addToSheetIndex, currRow, hierarchyLevel);

            IRange amountCell = worksheet.Range[currRow, lineValues.Count + 1];
            AddAmountCellToRow(ref amountCell, lineItem.Amount, lineItem.AmountString);

            currRow++;

            // A parent with children gets a "Total:" row after them, drawn one level shallower
            // than the children.
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(lineItem.ChildLines))
            {
                hierarchyLevel++;

                for (int i = 0; i < lineItem.ChildLines.Count; i++)
                {
                    PLReport_AddLineItems(ref worksheet, ref currRow, sectionName, lineItem.ChildLines[i], hierarchyLevel, boldFont);
                }

                // The total row's first and third cells are blank, which keeps the total label in
                // the Account column.
                List<string> totalValues = new List<string>() { "", "Total: " + lineItem.AccountName, "" };
                AddRowToSheet(ref worksheet, ref currRow, totalValues, boldFont);
                IRange sumCell = worksheet.Range[currRow, totalValues.Count + 1];
                AddAmountCellToRow(ref sumCell, lineItem.TotalAmount, "", boldFont);

                hierarchyLevel--;
                IndentCell(ref worksheet, addToSheetIndex, currRow, hierarchyLevel);
                currRow++;
            }
        }

        /// <summary>
        /// Creates a excel or csv file from a list. Used for P&L Comparison Report.
        /// </summary>
        /// <param name="memoryStream">The memory stream to populate with a excel or csv file.</param>
        /// <param name="report">Profit Loss data report to use when creating the excel or csv file.</param>
        public void CreatePLComparisonReportExport(ref MemoryStream memoryStream, ProfitLossReport report, string startDate, string endDate, PLComparePeriods comparePeriod, int change, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;
            // change is 1 for $ change only, 2 for % change only and 3 for both. Any value below 3
            // gives 6 columns.
            int totalCols = 7; //Section, Account, Parent Account, AmountSt1, AmountSt2, $ Change, % Change
            string changes = "Both";
            if (change < 3)
            {
                totalCols = 6;  //Section, Account, Parent Account, AmountSt1, AmountSt2, $ or % Change
                if (change == 1)
                    changes = "$ Change";
                else
                    changes = "% Change";
            }

            //set name of worksheet
            worksheet.Name = "Profit Loss Comparison Report";

            // The comparison period column title ends with (PP) by default, (PY) for previous year
            // and (YTD) for previous year to date.
            string compareFrom0 = "(PP)";
            if (comparePeriod == PLComparePeriods.PreviousYear)
                compareFrom0 = "(PY)";
            else if (comparePeriod == PLComparePeriods.YearToDate)
                compareFrom0 = "(YTD)";

            PrepareDownloadDetails(out contentType, out fileExt);

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, worksheet.Name, totalCols, titleFont);
            sheetRow++;

            int totalColsForAmounts = 4; //important to remember that columns start at index(1)
            List<string> totals = new List<string>();
            for (int i = 0; i < report.Sections.Count; i++)
            {
                ProfitLossSection section = report.Sections[i];
                string sectionName = section.Name;

                //add section
                sheetRow++;
                // Section titles merge across the first four columns only, whatever the full
                // column count.
                PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, sectionName, 4, boldFont);
                sheetRow++;

                //add dates
                string compareFrom1 = startDate + " - " + endDate;
                // A missing report start or end date shows 01/01/1753 or 12/31/9999 in the column
                // title.
                string compareFrom2 = report.StartDate.HasValue ? MesaUtilsBase.ParseDate(report.StartDate).ToShortDateString() : "01/01/1753";
                string compareFrom3 = report.EndDate.HasValue ? MesaUtilsBase.ParseDate(report.EndDate).ToShortDateString() : "12/31/9999";

                if (change == 3)
                    AddRowToSheet(ref worksheet, ref sheetRow, new List<string>() { "Section", "Account", "Parent Account", compareFrom1, compareFrom2 + " - " + compareFrom3 + compareFrom0, "$ Change", "% Change" }, boldFont);
                else
                    AddRowToSheet(ref worksheet, ref sheetRow, new List<string>() { "Section", "Account", "Parent Account", compareFrom1, compareFrom2 + " - " + compareFrom3 + compareFrom0, changes }, boldFont);

                //add background color for header columns
                if (!_getCSV)
                {
                    worksheet.Range[sheetRow, 1, sheetRow, totalCols].CellStyle.Color = System.Drawing.Color.LightGray;
                }

                sheetRow++;

                for (int j = 0; j < section.LineItems.Count; j++)
                {
                    PLComparisonReport_AddLineItems(ref worksheet, ref sheetRow, sectionName, section.LineItems[j], 1, boldFont, comparePeriod, change);
                }

                totalColsForAmounts = 4; //important to remember that columns start at index(1)
                totals = new List<string>();
                totals.Add("Total:" + sectionName);
                AddRowToSheet(ref worksheet, ref sheetRow, totals, boldFont);
                // Section totals start at column 4, after Section, Account and Parent Account. The
                // counter moves one column per amount written.
                IRange amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                AddAmountCellToRow(ref amountCell, section.SectionTotal, "", boldFont);
                amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                AddAmountCellToRow(ref amountCell, section.ComparisonAmountSectionTotal, "", boldFont);
                if (change == 1 || change == 3)
                {
                    amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                    AddAmountCellToRow(ref amountCell, section.ComparisonAmountSectionTotalDiff, "", boldFont);
                }
                if (change == 2 || change == 3)
                {
                    amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                    decimal percent = 0;
                    // A zero comparison total shows 0%. Otherwise the value is diff / comparison ×
                    // 100. For example, a diff of 50 against 200 gives 25, which shows as 25.00%.
                    if (section.ComparisonAmountSectionTotal != 0)
                    {
                        percent = section.ComparisonAmountSectionTotalDiff / section.ComparisonAmountSectionTotal * 100;
                    }
                    // The percent is passed already multiplied by 100. SetupNumberCell divides it
                    // back for the "%" format.
                    AddAmountCellToRow(ref amountCell, percent, percent.ToString(), boldFont, "P");
                }

                IRange headerColumn = null;
                //add new line and grand totals after each type is done
                if (section.Order == 2)
                {
                    sheetRow++;
                    totalColsForAmounts = 4;
                    totals = new List<string>();
                    totals.Add("Grand Total: Gross Profit");
                    AddRowToSheet(ref worksheet, ref sheetRow, totals, boldFont);
                    amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                    AddAmountCellToRow(ref amountCell, report.GrossProfit, "", boldFont);
                    amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                    AddAmountCellToRow(ref amountCell, report.GrossComparisonProfit, "", boldFont);
                    if (change == 1 || change == 3)
                    {
                        amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, report.GrossProfitDiff, "", boldFont);
                    }
                    if (change == 2 || change == 3)
                    {
                        amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                        decimal percent = 0;
                        if (report.GrossComparisonProfit != 0)
                        {
                            percent = report.GrossProfitDiff / report.GrossComparisonProfit * 100;
                        }
                        AddAmountCellToRow(ref amountCell, percent, percent.ToString(), boldFont, "P");
                    }

                    headerColumn = worksheet.Range[sheetRow, 1, sheetRow, totalCols];

                    //add color for this total row
                    if (!_getCSV)
                        headerColumn.CellStyle.Color = System.Drawing.Color.LightBlue;
                }
                else if (section.Order == 3)
                {
                    sheetRow++;
                    totalColsForAmounts = 4;
                    totals = new List<string>();
                    totals.Add("Grand Total: Net Operating Income");
                    AddRowToSheet(ref worksheet, ref sheetRow, totals, boldFont);
                    amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                    AddAmountCellToRow(ref amountCell, report.NetOperatingIncome, "", boldFont);
                    amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                    AddAmountCellToRow(ref amountCell, report.NetOperatingComparisonIncome, "", boldFont);
                    if (change == 1 || change == 3)
                    {
                        amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, report.NetOperatingIncomeDiff, "", boldFont);
                    }
                    if (change == 2 || change == 3)
                    {
                        amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                        decimal percent = 0;
                        if (report.NetOperatingComparisonIncome != 0)
                        {
                            percent = report.NetOperatingIncomeDiff / report.NetOperatingComparisonIncome * 100;
                        }
                        AddAmountCellToRow(ref amountCell, percent, percent.ToString(), boldFont, "P");
                    }

                    headerColumn = worksheet.Range[sheetRow, 1, sheetRow, totalCols];

                    //add color for this total row
                    if (!_getCSV)
                        headerColumn.CellStyle.Color = System.Drawing.Color.LightBlue;
                }

                sheetRow++;
            }

            //add new line before adding total
            sheetRow++;
            totalColsForAmounts = 4;
            totals = new List<string>();
            totals.Add("Grand Total: Net Income");
            AddRowToSheet(ref worksheet, ref sheetRow, totals, boldFont);
            IRange netIncomeCell = worksheet.Range[sheetRow, totalColsForAmounts++];
            AddAmountCellToRow(ref netIncomeCell, report.NetIncome, "", boldFont);
            netIncomeCell = worksheet.Range[sheetRow, totalColsForAmounts++];
            AddAmountCellToRow(ref netIncomeCell, report.NetComparisonIncome, "", boldFont);
            if (change == 1 || change == 3)
            {
                netIncomeCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                AddAmountCellToRow(ref netIncomeCell, report.NetIncomeDiff, "", boldFont);
            }
            if (change == 2 || change == 3)
            {
                netIncomeCell = worksheet.Range[sheetRow, totalColsForAmounts++];
                decimal percent = 0;
                if (report.NetComparisonIncome != 0)
                {
                    percent = report.NetIncomeDiff / report.NetComparisonIncome * 100;
                }
                AddAmountCellToRow(ref netIncomeCell, percent, percent.ToString(), boldFont, "P");
            }

            IRange headerColumn2 = worksheet.Range[sheetRow, 1, sheetRow, totalCols];

            if (!_getCSV)
                //add color for this total row
                headerColumn2.CellStyle.Color = System.Drawing.Color.LightBlue;

            sheetRow++;

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Recursive method. Used for P&L Comparison Report.
        /// Appends the report given to the workbook sheet.
        /// Clients should not call this directly, rather they should use CreatePLReportExport.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="dataRow">The data row to use.</param>
        /// <param name="reportColumns">The preloaded report columns to use.</param>
        /// <param name="hierarchyLevel">The data row's level in the hierarchy.</param>
        private void PLComparisonReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, AccountReportWithSubAccountsLineItem lineItem, int hierarchyLevel, IFont boldFont = null, PLComparePeriods comparePeriod = PLComparePeriods.PreviousYear, int change = 3)
        {
            int addToSheetIndex = 2;
            List<string> lineValues = new List<string>() { sectionName, lineItem.AccountName, lineItem.ParentAccountName };

            AddRowToSheet(ref worksheet, ref currRow, lineValues);
            IndentCell(ref worksheet, addToSheetIndex, currRow, hierarchyLevel);

            IRange amountCell = worksheet.Range[currRow, lineValues.Count + 1];
            AddAmountCellToRow(ref amountCell, lineItem.Amount, lineItem.AmountString);
            amountCell = worksheet.Range[currRow, lineValues.Count + 2];
            AddAmountCellToRow(ref amountCell, lineItem.ComparisonAmount, lineItem.ComparisonAmountString);
            // The counter starts on the comparison column (5). Each enabled change column is added
            // after incrementing it, so $ goes to column 6 and % goes to column 6 or 7.
            int totalColsForAmounts = lineValues.Count + 2;
            if (change == 1 || change == 3)
            {
                totalColsForAmounts++;
                amountCell = worksheet.Range[currRow, totalColsForAmounts];
                AddAmountCellToRow(ref amountCell, lineItem.ComparisonAmountDiff, lineItem.ComparisonAmountDiff.ToString("C"));
            }
            if (change == 2 || change == 3)
            {
                totalColsForAmounts++;
                amountCell = worksheet.Range[currRow, totalColsForAmounts];
                decimal percent = 0;
                // A zero comparison amount gives 0%, which avoids a division by zero.
                if (lineItem.ComparisonAmount != 0)
                {
                    percent = lineItem.ComparisonAmountDiff / lineItem.ComparisonAmount * 100;
                }
                AddAmountCellToRow(ref amountCell, percent, percent.ToString(), null, "P");
            }
            currRow++;

            if (!MesaUtilsBase.CollectionIsNullOrEmpty(lineItem.ChildLines))
            {
                hierarchyLevel++;

                for (int i = 0; i < lineItem.ChildLines.Count; i++)
                {
                    PLComparisonReport_AddLineItems(ref worksheet, ref currRow, sectionName, lineItem.ChildLines[i], hierarchyLevel, boldFont, comparePeriod, change);
                }

                List<string> totalValues = new List<string>() { "", "Total: " + lineItem.AccountName, "" };
                AddRowToSheet(ref worksheet, ref currRow, totalValues, boldFont);
                IRange sumCell = worksheet.Range[currRow, totalValues.Count + 1];
                AddAmountCellToRow(ref sumCell, lineItem.TotalAmount, "", boldFont);
                sumCell = worksheet.Range[currRow, totalValues.Count + 2];
                AddAmountCellToRow(ref sumCell, lineItem.TotalComparisonAmount, "", boldFont);
                totalColsForAmounts = totalValues.Count + 2;
                if (change == 1 || change == 3)
                {
                    totalColsForAmounts++;
                    sumCell = worksheet.Range[currRow, totalColsForAmounts];
                    AddAmountCellToRow(ref sumCell, lineItem.TotalComparisonAmountDiff, "", boldFont);
                }
                if (change == 2 || change == 3)
                {
                    totalColsForAmounts++;
                    sumCell = worksheet.Range[currRow, totalColsForAmounts];
                    decimal percent = 0;
                    if (lineItem.TotalComparisonAmount != 0)
                    {
                        percent = lineItem.TotalComparisonAmountDiff / lineItem.TotalComparisonAmount * 100;
                    }
                    AddAmountCellToRow(ref sumCell, percent, percent.ToString(), boldFont, "P");
                }

                hierarchyLevel--;
                IndentCell(ref worksheet, addToSheetIndex, currRow, hierarchyLevel);
                currRow++;
            }
        }

        /// <summary>
        /// Creates a excel or csv file from a list. Used for P&L Account Segment Report.
        /// </summary>
        /// <param name="memoryStream">The memory stream to populate with a excel or csv file.</param>
        /// <param name="report">Profit Loss data report to use when creating the excel or csv file.</param>
        public void CreatePLAccountSegmentReportExport(ref MemoryStream memoryStream, ProfitLossReport report, string startDate, string endDate, int accountSegment, out string contentType, out string fileExt)
        {
            // Instantiate the spreadsheet creation engine.
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;

            // New Excel workbook - create an empty worksheet.
            int sheetRow = 1;
            // Account column, report account segments, the firm segment
            int totalCols = report.AccountSegmentInfo.Count();  //important to remember that columns start at index(1)

            // Set name of worksheet
            worksheet.Name = "P&L Account Segment Report";

            PrepareDownloadDetails(out contentType, out fileExt);

            // Don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            // Add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, worksheet.Name, totalCols + 2, titleFont);

            // Add dates
            string dateString = String.Format("From {0} to {1}", startDate, endDate);
            MergeCellsInRow(ref worksheet, ref sheetRow, dateString, 1, totalCols, boldFont);
            sheetRow++;

            // Add headers: Account(1), Account segments(accountSegment count), Firm(1)
            List<string> headers = new List<string>();
            headers.Add("Account");
            for (int i = 0; i < report.AccountSegmentInfo.Count(); i++)
            {
                headers.Add(report.AccountSegmentInfo[i].Label);
            }
            headers.Add("Firm");

            AddRowToSheet(ref worksheet, ref sheetRow, headers, boldFont);

            // Add background color for header columns
            if (!_getCSV)
                worksheet.Range[sheetRow, 1, sheetRow, headers.Count()].CellStyle.Color = System.Drawing.Color.LightGray;


            // add data
            int totalsColumn = 1;
            List<string> totals = new List<string>();
            IRange amountCell = null;
            IRange headerColumn = null;
            for (int i = 0; i < report.Sections.Count; i++)
            {
                ProfitLossSection section = report.Sections[i];
                string sectionName = section.Name;

                sheetRow++;
                PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, sectionName, 4, boldFont);


                // Populate line items that have a specific segment value
                List<AccountReportWithSubAccountsLineItem> uncategorized = new List<AccountReportWithSubAccountsLineItem>();
                for (int j = 0; j < section.LineItems.Count; j++)
                {
                    // Uncategorized lines are collected and printed under their own heading after
                    // the categorized ones.
                    if (section.LineItems[j].IsUncategorized)
                    {
                        // Build a list of unassigned line items
                        uncategorized.Add(section.LineItems[j]);
                    }
                    else
                    {
                        // The count passed in is the header count (Account, one per segment,
                        // Firm), but the line method fills segments, All others and the total
                        // itself.
                        PLAccountSegReport_AddLineItems(ref worksheet, ref sheetRow, sectionName, section.LineItems[j], headers.Count(), 1, boldFont);
                    }
                }

                // Populate unassigned line items
                if (uncategorized.Count() > 0)
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, "Uncategorized", 4, boldFont);
                    for (int k = 0; k < uncategorized.Count(); k++)
                    {
                        PLAccountSegReport_AddLineItems(ref worksheet, ref sheetRow, sectionName, uncategorized[k], headers.Count(), 1, boldFont);
                    }
                }

                //adding section total
                totalsColumn = 2;
                totals = new List<string>();
                totals.Add("Total:" + sectionName);
                AddRowToSheet(ref worksheet, ref sheetRow, totals, boldFont);
                //add totals per segments
                foreach (ProfitLossAccountSegments segmentInfo in report.AccountSegmentInfo)
                {
                    amountCell = worksheet.Range[sheetRow, totalsColumn++];

                    //get total for each segment to show on section total
                    AccountReportAcctSegmentTotals secTotals = section.AccountSegmentTotals.Where(x => x.SegmentValueId == segmentInfo.SegmentValueId).FirstOrDefault();
                    if (secTotals != null)
                    {
                        AddAmountCellToRow(ref amountCell, secTotals.SegmentTotal, "", boldFont);
                    }
                    else
                    {
                        amountCell.Text = "-";
                        amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                }
                amountCell = worksheet.Range[sheetRow, totalsColumn];
                AddAmountCellToRow(ref amountCell, section.SectionTotal, "", boldFont);

                headerColumn = worksheet.Range[sheetRow, 1, sheetRow, totalsColumn];
                ApplyBottomBorder(ref headerColumn);
                //add new line and grand totals after each type is done 
                if (section.Order == 2)
                {
                    sheetRow++;
                    totalsColumn = 2;
                    totals = new List<string>();
                    totals.Add("Grand Total: Gross Profit");
                    AddRowToSheet(ref worksheet, ref sheetRow, totals, boldFont);
                    foreach (ProfitLossAccountSegments segmentInfo in report.AccountSegmentInfo)
                    {
                        amountCell = worksheet.Range[sheetRow, totalsColumn++];
                        // A zero segment figure is shown as "-" instead of $0.00. The same rule
                        // applies to the net income figures below.
                        if (segmentInfo.GrossProfit != 0)
                        {
                            AddAmountCellToRow(ref amountCell, segmentInfo.GrossProfit, "", boldFont);
                        }
                        else
                        {
                            amountCell.Text = "-";
                            amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                        }
                    }
                    amountCell = worksheet.Range[sheetRow, totalsColumn];
                    AddAmountCellToRow(ref amountCell, report.GrossProfit, "", boldFont);

                    headerColumn = worksheet.Range[sheetRow, 1, sheetRow, totalsColumn];

                    //add color for this total row
                    if (!_getCSV)
                        headerColumn.CellStyle.Color = System.Drawing.Color.LightBlue;
                }
                else if (section.Order == 3)
                {
                    sheetRow++;
                    totalsColumn = 2;
                    totals = new List<string>();
                    totals.Add("Grand Total: Net Operating Income");
                    AddRowToSheet(ref worksheet, ref sheetRow, totals, boldFont);
                    foreach (ProfitLossAccountSegments segmentInfo in report.AccountSegmentInfo)
                    {
                        amountCell = worksheet.Range[sheetRow, totalsColumn++];
                        if (segmentInfo.NetOperatingIncome != 0)
                        {
                            AddAmountCellToRow(ref amountCell, segmentInfo.NetOperatingIncome, "", boldFont);
                        }
                        else
                        {
                            amountCell.Text = "-";
                            amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                        }
                    }
                    amountCell = worksheet.Range[sheetRow, totalsColumn];
                    AddAmountCellToRow(ref amountCell, report.NetOperatingIncome, "", boldFont);

                    headerColumn = worksheet.Range[sheetRow, 1, sheetRow, totalsColumn];

                    //add color for this total row
                    if (!_getCSV)
                        headerColumn.CellStyle.Color = System.Drawing.Color.LightBlue;
                }
            }

            //add new line before adding total
            sheetRow++;

            // Grand total
            totalsColumn = 2;
            totals = new List<string>();
            totals.Add("Grand Total: Net Income");
            AddRowToSheet(ref worksheet, ref sheetRow, totals, boldFont);
            foreach (ProfitLossAccountSegments segmentInfo in report.AccountSegmentInfo)
            {
                amountCell = worksheet.Range[sheetRow, totalsColumn++];
                if (segmentInfo.NetIncome != 0)
                {
                    AddAmountCellToRow(ref amountCell, segmentInfo.NetIncome, "", boldFont);
                }
                else
                {
                    amountCell.Text = "-";
                    amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                }
            }
            amountCell = worksheet.Range[sheetRow, totalsColumn];
            AddAmountCellToRow(ref amountCell, report.NetIncome, "", boldFont);

            headerColumn = worksheet.Range[sheetRow, 1, sheetRow, totalsColumn];
            //add color for this total row
            if (!_getCSV)
                headerColumn.CellStyle.Color = System.Drawing.Color.LightBlue;
            sheetRow++;

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Appends a line item to the workbook sheet. Used for P&L Account Segment Report.
        /// Clients should not call this directly, rather they should use CreatePLAccountSegmentReportExport.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="lineItem">The line item to use.</param>
        /// <param name="hierarchyLevel">The data row's level in the hierarchy.</param>
        private void PLAccountSegReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, AccountReportWithSubAccountsLineItem lineItem, int totalColumns, int hierarchyLevel, IFont boldFont = null)
        {
            int addToSheetIndex = 1;
            List<string> lineValues = new List<string>() { lineItem.AccountName };

            AddRowToSheet(ref worksheet, ref currRow, lineValues);
            IndentCell(ref worksheet, addToSheetIndex, currRow, hierarchyLevel);

            // Segment amounts start in column 2, right after the account name, one per entry in
            // SegmentTotalPerAccount and in that order.
            int addColToSheetIndex = lineValues.Count + 1;
            if (lineItem.SegmentTotalPerAccount != null)
            {
                foreach (ProfitLossAccountSegments seg in lineItem.SegmentTotalPerAccount)
                {
                    IRange amountCell = worksheet.Range[currRow, addColToSheetIndex++];
                    if (seg.AccountSegmentAmount != 0)
                    {
                        AddAmountCellToRow(ref amountCell, seg.AccountSegmentAmount, seg.AccountSegmentAmount.ToString("C"));
                    }
                    else
                    {
                        amountCell.Text = "-";
                        amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                }
            }

            // Others (not part of the predefined account segment)
            IRange amountCellOther = worksheet.Range[currRow, addColToSheetIndex++];
            if (lineItem.AllOthersAmount != 0)
            {
                AddAmountCellToRow(ref amountCellOther, lineItem.AllOthersAmount, lineItem.AllOthersAmount.ToString("C"));
            }
            else
            {
                amountCellOther.Text = "-";
                amountCellOther.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
            }

            // Account total
            IRange amountCellAccountTotal = worksheet.Range[currRow, addColToSheetIndex++];
            AddAmountCellToRow(ref amountCellAccountTotal, lineItem.TotalAmount, lineItem.TotalAmount.ToString("C"));

            currRow++;
        }

        /// <summary>
        /// General Ledger Budget vs Actuals Report Export
        /// </summary>
        /// <param name="memoryStream"></param>
        /// <param name="report"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="interval"></param>
        /// <param name="budgetName"></param>
        /// <param name="contentType"></param>
        /// <param name="fileExt"></param>
        public void CreateGLBudgetVsActualExport(ref MemoryStream memoryStream, GLBudget report, string startDate, string endDate, Interval interval, string budgetName, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;
            // The width used for the title and date merges is the number of headers times 12.
            int totalCols = report.GLActualVsBudgetHeaders.Count() * 12;

            //set name of worksheet
            worksheet.Name = "Budget Vs Actuals-" + budgetName + "-P&L";

            PrepareDownloadDetails(out contentType, out fileExt);

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, worksheet.Name, totalCols, titleFont);

            //add dates
            string dateString = String.Format("From {0} to {1}", startDate, endDate);
            MergeCellsInRow(ref worksheet, ref sheetRow, dateString, 1, totalCols, boldFont);
            sheetRow++;

            //add blank rows
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, "", 5);
            sheetRow++;

            //empty column headings
            List<string> hasColSpanList = new List<string>() { "" };
            List<string> tableHeadersList = new List<string>() { "" };

            //loop through column headers
            for (int i = 0; i < report.GLActualVsBudgetHeaders.Count(); i++)
            {
                // Each header adds four columns, with the period label in the second so that it
                // sits over ACTUAL and BUDGET.
                hasColSpanList.AddRange(new List<string>() { "", report.GLActualVsBudgetHeaders[i].ColumnHeader, "", "" });
                tableHeadersList.AddRange(new List<string>() { "ACTUAL", "BUDGET", "OVER BUDGET", "% OF BUDGET" });
            }

            //Add totals at the last
            if (interval != Interval.Yearly)
            {
                hasColSpanList.AddRange(new List<string>() { "", "Totals", "", "" });
                tableHeadersList.AddRange(new List<string>() { "ACTUAL", "BUDGET", "OVER BUDGET", "% OF BUDGET" });
            }

            for (int i = 0; i < hasColSpanList.Count(); i++)
            {
                int sheetCol = i + 1;
                var result = worksheet.Range[sheetRow, sheetCol];
                result.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                ApplyFontToRange(ref result, boldFont);
                result.Text = hasColSpanList[i];
            }

            // Add background color for header columns
            if (!_getCSV)
                worksheet.Range[sheetRow, 1, sheetRow, hasColSpanList.Count()].CellStyle.Color = System.Drawing.Color.LightGray;

            // Add Botton Border
            IRange headerColumn = worksheet.Range[sheetRow, 1, sheetRow, hasColSpanList.Count()];
            ApplyBottomBorder(ref headerColumn);
            sheetRow++;

            // Add gl budget actual table header
            AddRowToSheet(ref worksheet, ref sheetRow, tableHeadersList, boldFont);

            // Add background color for header columns
            if (!_getCSV)
                worksheet.Range[sheetRow, 1, sheetRow, tableHeadersList.Count()].CellStyle.Color = System.Drawing.Color.LightGray;

            // Add Botton Border
            headerColumn = worksheet.Range[sheetRow, 1, sheetRow, hasColSpanList.Count()];
            ApplyBottomBorder(ref headerColumn);
            sheetRow++;

            // Add Data Rows
            for (int i = 0; i < report.GLBudgetSections.Count(); i++)
            {
                GLBudgetSection section = report.GLBudgetSections[i];
                string sectionName = section.AccountName;

                for (int j = 0; j < section.LineItems.Count(); j++)
                {
                    GLBudgetVsActualReport_AddLineItems(ref worksheet, ref sheetRow, sectionName, section.LineItems[j], 1, interval, boldFont);
                }
                sheetRow++;
            }

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Recursive method.
        /// Appends the report given to the workbook sheet.
        /// Clients should not call this directly, rather they should use CreateGLBudgetVsActualExport.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="dataRow">The data row to use.</param>
        /// <param name="reportColumns">The preloaded report columns to use.</param>
        /// <param name="hierarchyLevel">The data row's level in the hierarchy.</param>
        private void GLBudgetVsActualReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, BudgetWithSubAccountsLineItem lineItems, int hierarchyLevel, Interval interval, IFont boldFont = null)
        {
            // Line Item data starts in column 2
            IRange amountCell;
            int addToSheetIndex = 1;
            int totalColsForAmounts = 2;

            // For Total lines, update label
            if (lineItems.AccountName == null)
            {
                // Income
                if (lineItems.IsIncome == true)
                {
                    if (lineItems.AccountSubtypeName != "" && lineItems.AccountSubtypeName != null)
                    {
                        lineItems.AccountName = lineItems.AccountSubtypeName;
                    }
                    else
                    {
                        lineItems.AccountName = "Total Income";
                    }
                }
                // Expense
                else
                {
                    if (lineItems.TotalsName != "" && lineItems.TotalsName != null)
                    {
                        lineItems.AccountName = lineItems.TotalsName;
                    }
                    else if (lineItems.AccountSubtypeName != "" && lineItems.AccountSubtypeName != null)
                    {
                        lineItems.AccountName = lineItems.AccountSubtypeName;
                    }
                    else
                    {
                        lineItems.AccountName = "Total Expenses";
                    }
                }
            }

            List<string> accountNameValue = new List<string>() { lineItems.AccountName };

            // Process Parent/Child rows
            if (lineItems.GLActualVsBudgetValues != null && lineItems.GLActualVsBudgetValues.Count() > 0)
            {
                // Each value entry writes the account name again on the current row and adds four
                // cells. The column counter is not reset, so the entries run left to right across
                // one row.
                for (int i = 0; i < lineItems.GLActualVsBudgetValues.Count(); i++)
                {
                    GLActualVsBudgetValues glValues = lineItems.GLActualVsBudgetValues[i];

                    AddRowToSheet(ref worksheet, ref currRow, accountNameValue, boldFont);
                    IndentCell(ref worksheet, addToSheetIndex, currRow, hierarchyLevel);

                    // The interval picks which four properties are shown: Actual, Budget, Over
                    // budget and Percent of budget.
                    if (interval == Interval.Monthly)
                    {
                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.MonthlyActual);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.MonthlyBudget);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.MonthlyOverBudget);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.MonthlyPercentOfBudget, "", null, "P");
                    }
                    else if (interval == Interval.Quaterly)
                    {
                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.QuarterlyActual);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.QuarterlyBudget);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.QuarterlyOverbud);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.QuarterlyPerOfBud, "", null, "P");

                    }
                    else if (interval == Interval.Yearly)
                    {
                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.YearlyActual);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.YearlyBudget);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.YearlyOverbud);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.YearlyPerOfBud, "", null, "P");
                    }
                }
				//Add totals in the last if available
				if (lineItems.GLActualVsBudgetAccountTotals != null)
				{
	                for (int i = 0; i < lineItems.GLActualVsBudgetAccountTotals.Count(); i++)
	                {

	                    GLActualVsBudgetTotals glparentcValues = lineItems.GLActualVsBudgetAccountTotals[i];

	                    if (interval == Interval.Monthly)
	                    {
	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.MonthlyActualTotal);

	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.MonthlyBudgetTotal);

	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.MonthlyOverBudTotal);

	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.MonthlyPerOfBudTotal, "", null, "P");
	                    }
	                    else if (interval == Interval.Quaterly)
	                    {
	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.QuarterlyActualTotal);

	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.QuarterlyBudgetTotal);

	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.QuarterlyOverBudTotal);

	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.QuarterlyPerOfBudTotal, "", null, "P");
	                    }
	                    else if (interval == Interval.Yearly)
	                    {
	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.YearlyActualTotal);

	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.YearlyBudgetTotal);

	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.YearlyOverBudTotal);

	                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
	                        AddAmountCellToRow(ref amountCell, glparentcValues.YearlyPerOfBudTotal, "", null, "P");
	                    }
	                }
				}
                currRow++;
            }
            // Process Totals
            else if (lineItems.GLActualVsBudgetTotals != null && lineItems.GLActualVsBudgetTotals.Count() > 0)
            {
                IRange headerColumn;
                for (int i = 0; i < lineItems.GLActualVsBudgetTotals.Count(); i++)
                {
                    var glValues = lineItems.GLActualVsBudgetTotals[i];

                    int indentLevel = 1;

                    AddRowToSheet(ref worksheet, ref currRow, accountNameValue, boldFont);
                    IndentCell(ref worksheet, indentLevel, currRow, hierarchyLevel);

                    if (interval == Interval.Monthly)
                    {
                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.MonthlyActualTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.MonthlyBudgetTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.MonthlyOverBudTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.MonthlyPerOfBudTotal, "", boldFont, "P");
                    }
                    else if (interval == Interval.Quaterly)
                    {
                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.QuarterlyActualTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.QuarterlyBudgetTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.QuarterlyOverBudTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.QuarterlyPerOfBudTotal, "", boldFont, "P");
                    }
                    else if (interval == Interval.Yearly)
                    {
                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.YearlyActualTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.YearlyBudgetTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.YearlyOverBudTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.YearlyPerOfBudTotal, "", boldFont, "P");
                    }
                }
                // Added Border
                headerColumn = worksheet.Range[currRow, 1, currRow, totalColsForAmounts - 1];
                ApplyTopBorder(ref headerColumn);

                //if last account for GP, NetIncome or Net Operating Income (TBD), Apply Double Border to bottom
                if (lineItems.AccountName == "Net Income")
                    ApplyBottomDoubleBorder(ref headerColumn);

            }            
             else if (lineItems.AccountName != null)
            {
                int indentLevel = 1;

                AddRowToSheet(ref worksheet, ref currRow, accountNameValue, boldFont);
                IndentCell(ref worksheet, indentLevel, currRow, hierarchyLevel);
                // A row without figures takes its border width from the column count of the row
                // before the last used row.
                int lastRow = worksheet.UsedRange.LastRow;
                totalColsForAmounts = worksheet.Rows[lastRow - 1].Columns.Count();
                // Added Border
                IRange headerColumn = worksheet.Range[currRow, 1, currRow, totalColsForAmounts];
                ApplyTopBorder(ref headerColumn);
                currRow++;
            }

            if (!MesaUtilsBase.CollectionIsNullOrEmpty(lineItems.ChildLines))
            {
                hierarchyLevel++;

                for (int i = 0; i < lineItems.ChildLines.Count; i++)
                {
                    GLBudgetVsActualReport_AddLineItems(ref worksheet, ref currRow, sectionName, lineItems.ChildLines[i], hierarchyLevel, interval, boldFont);
                }

                // if parent has child row data, then add totals for parent else skip the row
                accountNameValue = new List<string>() { "Total " + lineItems.AccountName };

                int indentLevel = 1;
                totalColsForAmounts = 2;

                if (lineItems.GLBudgetParentChildTotals != null && lineItems.GLBudgetParentChildTotals.Count() > 0)
                {
                    for (int i = 0; i < lineItems.GLBudgetParentChildTotals.Count(); i++)
                    {
                        var glValues = lineItems.GLBudgetParentChildTotals[i];


                        AddRowToSheet(ref worksheet, ref currRow, accountNameValue, boldFont);
                        IndentCell(ref worksheet, indentLevel, currRow, hierarchyLevel);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.ActualTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.BudgetTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.OverBudgetTotal, "", boldFont);

                        amountCell = worksheet.Range[currRow, totalColsForAmounts++];
                        AddAmountCellToRow(ref amountCell, glValues.PerOfBudgetTotal, "", boldFont, "P");

                    }
                }
                hierarchyLevel--;
                currRow++;
            }
        }

        /// <summary>
        /// General Ledger Budget vs Actuals Account Segment Report Export
        /// </summary>
        /// <param name="memoryStream"></param>
        /// <param name="report"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="interval"></param>
        /// <param name="budgetName"></param>
        /// <param name="contentType"></param>
        /// <param name="fileExt"></param>
        public void CreateGLAccountSegBudgetVsActualExport(ref MemoryStream memoryStream, GLBudget report, string startDate, string endDate, Interval interval, string budgetName, int accountSegment, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;

            // Each account segment has 24 columns of data: [Actual, Budget, Variance] x12 months for monthly budget. Total(1), All Other(1), Firm(1) & 3 blank cols
            int totalCols = report.GLActualVsBudgetHeaders.Count() * 24;

            //set name of worksheet
            worksheet.Name = "Budget Vs Actuals-" + budgetName + "-P&L";

            PrepareDownloadDetails(out contentType, out fileExt);

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, worksheet.Name, totalCols, titleFont);

            //add dates
            string dateString = String.Format("From {0} to {1}", startDate, endDate);
            MergeCellsInRow(ref worksheet, ref sheetRow, dateString, 1, totalCols, boldFont);
            sheetRow++;

            //add blank rows
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, "", 5);
            sheetRow++;

            //empty column headings
            List<string> hasColSpanList = new List<string>() { "" };
            List<string> tableHeadersList = new List<string>() { "" };
            List<string> dataSegmentNames = new List<string>() { "ACTUAL", "BUDGETED", "VARIANCE" };

            //loop through column headers
            for (int m = 0; m < 3; m++)
            {
                List<string> hasColSpanListTemp = new List<string>() { "" };
                List<string> accountSegmentNameList = new List<string>();

                for (int k = 0; k < report.GLActualVsBudgetHeaders.Count(); k++)
                {
                    hasColSpanListTemp.Add("");
                    accountSegmentNameList.Add(report.GLActualVsBudgetHeaders[k].Label);
                }


                hasColSpanListTemp.Add("");
                // For example, with two segment headers the temporary list holds four blanks (a
                // lead blank, one per segment, and a trailing blank), so mid = 4 / 2 - 1 = 1. The
                // ACTUAL, BUDGETED or VARIANCE label sits near the middle of its block.
                int mid = hasColSpanListTemp.Count() / 2 - 1;
                hasColSpanListTemp[mid] = dataSegmentNames[m];

                //add account segment names
                accountSegmentNameList.Add("All others");
                accountSegmentNameList.Add("Firm");

                // ACTUAL and BUDGETED each get an extra blank column to separate them from the
                // next block. VARIANCE is last and gets none.
                if (dataSegmentNames[m] != "VARIANCE")
                {
                    hasColSpanListTemp.Add("");
                    accountSegmentNameList.Add("");
                }

                hasColSpanList.AddRange(hasColSpanListTemp);
                tableHeadersList.AddRange(accountSegmentNameList);
            }


            // Add Header Row
            for (int i = 0; i < hasColSpanList.Count(); i++)
            {
                int sheetCol = i + 1;
                var result = worksheet.Range[sheetRow, sheetCol];
                result.HorizontalAlignment = ExcelHAlign.HAlignRight;
                ApplyFontToRange(ref result, boldFont);
                result.Text = hasColSpanList[i];
            }

            // Add background color for header columns
            if (!_getCSV)
                worksheet.Range[sheetRow, 1, sheetRow, hasColSpanList.Count()].CellStyle.Color = System.Drawing.Color.LightGray;

            // Add Botton Border
            IRange headerColumn = worksheet.Range[sheetRow, 1, sheetRow, hasColSpanList.Count()];
            ApplyBottomBorder(ref headerColumn);
            sheetRow++;

            // Add gl budget actual table header
            AddRowToSheet(ref worksheet, ref sheetRow, tableHeadersList, boldFont);

            // Add background color for header columns
            if (!_getCSV)
                worksheet.Range[sheetRow, 1, sheetRow, tableHeadersList.Count()].CellStyle.Color = System.Drawing.Color.LightGray;
            worksheet.Range[sheetRow, 1, sheetRow, tableHeadersList.Count()].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignRight;

            // Add Botton Border
            headerColumn = worksheet.Range[sheetRow, 1, sheetRow, hasColSpanList.Count()];
            ApplyBottomBorder(ref headerColumn);
            sheetRow++;

            // Add Data Rows
            for (int i = 0; i < report.GLBudgetSections.Count(); i++)
            {
                GLBudgetSection section = report.GLBudgetSections[i];
                string sectionName = section.AccountName;
                List<BudgetWithSubAccountsLineItem> uncategorized = new List<BudgetWithSubAccountsLineItem>();

                // The computed summary sections (Gross Profit, Net Income, Net Operating...) get
                // no section heading row.
                if (!sectionName.StartsWith("Gross Profit") && !sectionName.StartsWith("Net Income") && !sectionName.StartsWith("Net Operating"))
                {
                    sheetRow++;
                    PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, sectionName, 1, boldFont);
                }

                // Populate line items that have a specific segment value
                for (int j = 0; j < section.LineItems.Count(); j++)
                {
                    // Uncategorized items are held back and passed along, so they are printed just
                    // before the first totals line of the section.
                    if (section.LineItems[j].IsUncategorized)
                    {
                        // Add unassigned account segment
                        uncategorized.Add(section.LineItems[j]);
                    }
                    else
                    {
                        // The same uncategorized list goes to every categorized item. It is used
                        // by the first item that has totals data.
                        GLAccSegmentBudgetVsActualReport_AddLineItems(ref worksheet, ref sheetRow, sectionName, section.LineItems[j], 1, interval, boldFont, uncategorized);
                    }
                }

                sheetRow++;
            }

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Recursive method.
        /// Appends the report given to the workbook sheet.
        /// Clients should not call this directly, rather they should use CreateGLAccountSegBudgetVsActualExport.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="dataRow">The data row to use.</param>
        /// <param name="reportColumns">The preloaded report columns to use.</param>
        /// <param name="hierarchyLevel">The data row's level in the hierarchy.</param>
        private void GLAccSegmentBudgetVsActualReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, BudgetWithSubAccountsLineItem lineItems, int hierarchyLevel, Interval interval, IFont boldFont = null, List<BudgetWithSubAccountsLineItem> uncategorizedAccounts = null)
        {
            // Line Item data starts in column 2
            IRange amountCell;
            int addToSheetIndex = 2;
            int totalColsForAmounts = 0;

            bool isTotalRow = false;
            // A row counts as a total when TotalsName is non-empty. This is checked before
            // AccountName may be filled in from it below.
            if (lineItems.TotalsName != "" && lineItems.TotalsName != null) isTotalRow = true;

            // For Total lines, update label
            if (lineItems.AccountName == null)
            {
                // Income
                if (lineItems.IsIncome == true)
                {
                    if (lineItems.AccountSubtypeName != "" && lineItems.AccountSubtypeName != null)
                    {
                        lineItems.AccountName = lineItems.AccountSubtypeName;
                    }
                    else
                    {
                        lineItems.AccountName = "Total Income";
                    }
                }
                // Expense
                else
                {
                    if (lineItems.TotalsName != "" && lineItems.TotalsName != null)
                    {
                        lineItems.AccountName = lineItems.TotalsName;
                    }
                    else if (lineItems.AccountSubtypeName != "" && lineItems.AccountSubtypeName != null)
                    {
                        lineItems.AccountName = lineItems.AccountSubtypeName;
                    }
                    else
                    {
                        lineItems.AccountName = "Total Expenses";
                    }
                }
            }

            List<string> accountNameValue = new List<string>() { lineItems.AccountName };
            IRange totalampCell = null;
            // Process Parent/Child rows
            if (lineItems.GLActualVsBudgetValues != null && lineItems.GLActualVsBudgetValues.Count() > 0)
            {
                int indentLevel = 1;
                AddRowToSheet(ref worksheet, ref currRow, accountNameValue, boldFont);
                IndentCell(ref worksheet, indentLevel, currRow, hierarchyLevel);

                // Only the yearly values are exported in the segment layout, whatever interval is
                // chosen. There is one cell per segment in list order.
                var actualRow = lineItems.GLActualVsBudgetValues.Select(x => x.YearlyActual);
                var budgetRow = lineItems.GLActualVsBudgetValues.Select(x => x.YearlyBudget);
                var overBudgetRow = lineItems.GLActualVsBudgetValues.Select(x => x.YearlyOverbud);
                //Add actuals per account segment
                foreach (var col in actualRow)
                {
                    amountCell = worksheet.Range[currRow, addToSheetIndex++];
                    // An empty segment value shows as a centred "-" instead of a blank.
                    if (col == "")
                    {
                        AddAmountCellToRow(ref amountCell, "-");
                        amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref amountCell, col);
                    }
                }
                //Add single total for account segment
                totalampCell = worksheet.Range[currRow, addToSheetIndex++];
                AddAmountCellToRow(ref totalampCell, "");

                //Add budget per account segment
                foreach (var col in budgetRow)
                {
                    amountCell = worksheet.Range[currRow, addToSheetIndex++];
                    if (col == "")
                    {
                        AddAmountCellToRow(ref amountCell, "-");
                        amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref amountCell, col);
                    }
                }
                //Add single total for account segment
                totalampCell = worksheet.Range[currRow, addToSheetIndex++];
                AddAmountCellToRow(ref totalampCell, "");

                //Add overbudget per account segment
                foreach (var col in overBudgetRow)
                {
                    amountCell = worksheet.Range[currRow, addToSheetIndex++];
                    if (col == "")
                    {
                        AddAmountCellToRow(ref amountCell, "-");
                        amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref amountCell, col);
                    }
                }

                currRow++;
                // Rows with detail values return here, so child lines and the totals branch are
                // never reached for them.
                return;


            }
            // Process Totals
            if (lineItems.GLActualVsBudgetTotals != null && lineItems.GLActualVsBudgetTotals.Count() > 0)
            {
                //Add section uncategorized account if any
                if (uncategorizedAccounts != null && uncategorizedAccounts.Count() > 0)
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref currRow, "Uncategorized", 1, boldFont);
                    for (int i = 0; i < uncategorizedAccounts.Count(); i++)
                    {
                        // Uncategorized lines are drawn at level 1 with a null list, so the
                        // recursion cannot print the Uncategorized block again.
                        GLAccSegmentBudgetVsActualReport_AddLineItems(ref worksheet, ref currRow, sectionName, uncategorizedAccounts[i], 1, interval, boldFont, null);
                    }
                }

                int indentLevel = 1;

                AddRowToSheet(ref worksheet, ref currRow, accountNameValue, boldFont);
                IndentCell(ref worksheet, indentLevel, currRow, hierarchyLevel);

                var actuals = lineItems.GLActualVsBudgetTotals.Select(x => x.YearlyActualTotal);
                var budgets = lineItems.GLActualVsBudgetTotals.Select(x => x.YearlyBudgetTotal);
                var overBudgets = lineItems.GLActualVsBudgetTotals.Select(x => x.YearlyOverBudTotal);

                //Add actual for account segment
                foreach (var col in actuals)
                {
                    amountCell = worksheet.Range[currRow, addToSheetIndex++];
                    if (col == "")
                    {
                        AddAmountCellToRow(ref amountCell, "-");
                        amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref amountCell, col, "", boldFont);
                    }
                }
                totalampCell = worksheet.Range[currRow, addToSheetIndex++];
                AddAmountCellToRow(ref totalampCell, "");

                //Add budget for account segment
                foreach (var col in budgets)
                {
                    amountCell = worksheet.Range[currRow, addToSheetIndex++];
                    if (col == "")
                    {
                        AddAmountCellToRow(ref amountCell, "-");
                        amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref amountCell, col, "", boldFont);
                    }
                }
                totalampCell = worksheet.Range[currRow, addToSheetIndex++];
                AddAmountCellToRow(ref totalampCell, "");

                //Add overbudget for account segment
                foreach (var col in overBudgets)
                {
                    amountCell = worksheet.Range[currRow, addToSheetIndex++];
                    if (col == "")
                    {
                        AddAmountCellToRow(ref amountCell, "-");
                        amountCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref amountCell, col, "", boldFont);
                    }
                }

                // Added Border
                IRange headerColumn = worksheet.Range[currRow, 1, currRow, addToSheetIndex - 1];
                ApplyTopBorder(ref headerColumn);
                // The fill applies only to rows with a TotalsName, such as the named summary
                // totals.
                if (isTotalRow && !_getCSV)
                    headerColumn.CellStyle.Color = System.Drawing.Color.LightBlue;

                //if last account for GP, NetIncome or Net Operating Income (TBD), Apply Double Border to bottom
                if (lineItems.AccountName == "Net Income")
                    ApplyBottomDoubleBorder(ref headerColumn);
            }
            else if (lineItems.AccountName != null)
            {
                int indentLevel = 1;

                AddRowToSheet(ref worksheet, ref currRow, accountNameValue, boldFont);
                IndentCell(ref worksheet, indentLevel, currRow, hierarchyLevel);
                int lastRow = worksheet.UsedRange.LastRow;
                totalColsForAmounts = worksheet.Rows[lastRow - 1].Columns.Count();
                // Added Border
                IRange headerColumn = worksheet.Range[currRow, 1, currRow, totalColsForAmounts];
                ApplyTopBorder(ref headerColumn);
            }
        }

        /// <summary>
        /// Matter Metric Export
        /// </summary>
        /// <param name="memoryStream"></param>
        /// <param name="report"></param>
        /// <param name="interval"></param>
        /// <param name="contentType"></param>
        /// <param name="fileExt"></param>
        public void CreateMatterMetricExport(ref MemoryStream memoryStream, MatterMetricsModel report, string interval, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;

            // Each Matter Metric has 4 columns of data: [Actual, Budget, Variance, % of Budget]. 1 blank col at start
            int totalCols = report.Metrics[0].Details.Count();

            //set name of worksheet
            worksheet.Name = "Matter Metrics";

            PrepareDownloadDetails(out contentType, out fileExt);

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, worksheet.Name, totalCols, titleFont);

            //add blank rows
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, "", 5);
            sheetRow++;

            //empty column headings
            List<string> hasSpanLabelList = new List<string>() { "", "Period", "", "" };
            List<string> tableHeadersList = new List<string>() { "", "", "", "" };

            //loop through column headers
            for (int i = 0; i < report.Metrics[0].Details.Count(); i++)
            {
                MatterMetricDetail detail = report.Metrics[0].Details[i];
                string label01 = "";
                if (detail.DetailType == MatterMetricDetailType.BillableHours)
                {
                    if (detail.SeparatorValue != null) //user budget field
                        label01 = detail.SeparatorValue + " Hours";
                    else if (detail.SeparatorType == MatterMetricSeparatorType.Total)
                        label01 = "Total Hours";
                    else if (detail.SeparatorType == MatterMetricSeparatorType.Other)
                        label01 = "Other Hours";

                    hasSpanLabelList.AddRange(new List<string>() { "", label01, "", "" });
                    tableHeadersList.AddRange(new List<string>() { "ACTUAL", "BUDGET", "OVER BUDGET", "% OF BUDGET" });
                }
                else if (detail.DetailType == MatterMetricDetailType.Fees)
                {
                    if (detail.SeparatorValue != null) //user budget field
                        label01 = detail.SeparatorValue + " Fees";
                    else if (detail.SeparatorType == MatterMetricSeparatorType.Total)
                        label01 = "Total Fees";
                    else if (detail.SeparatorType == MatterMetricSeparatorType.Other)
                        label01 = "Other Fees";

                    hasSpanLabelList.AddRange(new List<string>() { "", label01, "", "" });
                    tableHeadersList.AddRange(new List<string>() { "ACTUAL", "BUDGET", "OVER BUDGET", "% OF BUDGET" });
                }
                else if (detail.DetailType == MatterMetricDetailType.Expenses)
                {
                    if (detail.SeparatorType == MatterMetricSeparatorType.Total)
                        label01 = "Total Expenses";
                    else if (detail.SeparatorType == MatterMetricSeparatorType.Other)
                        label01 = "Other Expenses";

                    hasSpanLabelList.AddRange(new List<string>() { "", label01, "", "" });
                    tableHeadersList.AddRange(new List<string>() { "ACTUAL", "BUDGET", "OVER BUDGET", "% OF BUDGET" });
                }

            }

            // The label row is written with AddRowToSheet and then written again by the loop
            // below, which also centres each cell.
            AddRowToSheet(ref worksheet, ref sheetRow, hasSpanLabelList, boldFont);
            for (int i = 0; i < hasSpanLabelList.Count(); i++)
            {
                int sheetCol = i + 1;
                var result = worksheet.Range[sheetRow, sheetCol];
                result.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                ApplyFontToRange(ref result, boldFont);
                result.Text = hasSpanLabelList[i];
            }

            // Add background color for header columns
            if (!_getCSV)
                worksheet.Range[sheetRow, 1, sheetRow, hasSpanLabelList.Count()].CellStyle.Color = System.Drawing.Color.LightGray;

            // Add Botton Border
            IRange headerColumn = worksheet.Range[sheetRow, 1, sheetRow, hasSpanLabelList.Count()];
            ApplyBottomBorder(ref headerColumn);
            sheetRow++;

            // Add Matter Metric table header
            AddRowToSheet(ref worksheet, ref sheetRow, tableHeadersList, boldFont);

            // Add background color for header columns
            if (!_getCSV)
                worksheet.Range[sheetRow, 1, sheetRow, tableHeadersList.Count()].CellStyle.Color = System.Drawing.Color.LightGray;

            // Add Botton Border
            headerColumn = worksheet.Range[sheetRow, 1, sheetRow, hasSpanLabelList.Count()];
            ApplyBottomBorder(ref headerColumn);
            sheetRow++;

            // Add Data Rows
            for (int i = 0; i < report.Metrics.Count(); i++)
            {
                MatterMetric metric = report.Metrics[i];
                string budgetPeriod = $"{metric.DateRangeValue}/{metric.Year}";
                // The period label is month/year by default, the quarter enum name with the year
                // for "Quarterly", and the year alone for "Yearly".
                if (interval == "Quarterly")
                    budgetPeriod = $"{(MatterMetricQuarters)metric.DateRangeValue}-{metric.Year}";
                else if (interval == "Yearly")
                    budgetPeriod = $"{metric.Year}";

                // Column 5 follows the four leading blank columns. Each detail then takes four
                // columns, and ref count advances across the row.
                int startColIdx = 5;
                List<string> yearLabel = new List<string>() { budgetPeriod };
                AddRowToSheet(ref worksheet, ref sheetRow, yearLabel, boldFont);
                for (int j = 0; j < metric.Details.Count; j++)
                {
                    MatterMetricReport_AddLineItems(ref worksheet, ref sheetRow, budgetPeriod, metric.Details[j], interval, ref startColIdx, boldFont);
                }

                //Add Empty Row
                sheetRow++;
            }

            // The totals row uses the same column layout as the metric rows, and startColIdx ends
            // one past the last filled column.
            if (report.DetailTotals.Count > 0)
            {
                //Add Totals Row
                int startColIdx = 5;
                List<string> totalsLabel = new List<string>() { "Totals" };
                AddRowToSheet(ref worksheet, ref sheetRow, totalsLabel, boldFont);
                for (int i = 0; i < report.DetailTotals.Count; i++)
                {
                    MatterMetricReport_AddLineItems(ref worksheet, ref sheetRow, "Totals", report.DetailTotals[i], interval, ref startColIdx, boldFont);
                }
                headerColumn = worksheet.Range[sheetRow, 1, sheetRow, startColIdx - 1];
                ApplyTopBorder(ref headerColumn);
            }

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Appends the matter metric detail to the workbook sheet.
        /// Clients should not call this directly, rather they should use CreateMatterMetricExport.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="detail">The matter metric detail row to use.</param>
        /// <param name="count">The column to start from.</param>
        private void MatterMetricReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string budgetPeriod, MatterMetricDetail detail, string interval, ref int count, IFont boldFont = null)
        {
            IRange amountCell;

            // Over budget is actual minus budget. For example, actual 120 and budget 100 give 20,
            // and percent of budget is 120.
            decimal overBudget = detail.ActualValue - detail.BudgetValue;
            // A zero budget shows 0%, which avoids a division by zero.
            decimal percentOfBudget = detail.BudgetValue != 0 ? (detail.ActualValue / detail.BudgetValue) * 100 : 0;

            // Add Actual column data.
            if (detail.DetailType == MatterMetricDetailType.Expenses || detail.DetailType == MatterMetricDetailType.Fees)
            {
                amountCell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref amountCell, detail.ActualValue);
            }
            else
            {
                amountCell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref amountCell, detail.ActualValue, "", null, "F");
            }

            // Add Budget column data.            
            if (detail.DetailType == MatterMetricDetailType.Expenses || detail.DetailType == MatterMetricDetailType.Fees)
            {
                amountCell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref amountCell, detail.BudgetValue);
            }
            else
            {
                amountCell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref amountCell, detail.BudgetValue, "", null, "F");
            }

            // Add OVER/UNDER BUDGET  column data.
            amountCell = worksheet.Range[currRow, count++];
            AddAmountCellToRow(ref amountCell, overBudget, "", null, "F");


            // Add Percent of Budget  column data.
            amountCell = worksheet.Range[currRow, count++];
            AddAmountCellToRow(ref amountCell, percentOfBudget, "", null, "P");
        }

        /// <summary>
        /// Matter Metrics Report Export
        /// </summary>
        /// <param name="memoryStream"></param>
        /// <param name="contentType"></param>
        /// <param name="fileExt"></param>
        public void CreateMatterMetricReportExport(ref MemoryStream memoryStream, MatterMetricReportResponse data, MatterMetricReportColumn[] columns, List<MatterMetricPeriod> periods, List<string> columnGroups, bool displayProjectedFeesCol, int objectType, MatterMetricSettings settings, int currentDateRangeValue, int currentYear, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;
            // The sheet width is the number of report columns. Data rows come from each row's
            // DisplayValue in order.
            int totalCols = columns.Length;

            //set name of worksheet
            worksheet.Name = "Matter Metrics Report";

            PrepareDownloadDetails(out contentType, out fileExt);

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, worksheet.Name, totalCols, titleFont);

            //add Periods
            string fromToLabel = periods[0].PeriodName;
            if (periods.Count > 1)
                fromToLabel += " to " + periods[periods.Count - 1].PeriodName;

            AddRowToSheet(ref worksheet, ref sheetRow, new List<string> { fromToLabel });
            sheetRow++;

            //add blank rows
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, "", 5);
            sheetRow++;

            //empty column headings
            List<string>
                row01 = new List<string>(Enumerable.Repeat("", columns.Length)),
                row02 = new List<string>(Enumerable.Repeat("", columns.Length)),
                row03 = new List<string>(Enumerable.Repeat("", columns.Length));

            // Object type 1001 is treated as matters here. Object type 1 gets only the Timekeeper
            // column, and any other type gets no fixed headers.
            int startIdx = objectType == 1001? 4 : 1; //when object type is matters, the groupings starts after Practice Area column; otherwise starts after Timekeeper column;

            // Three blank header rows are written first so that the merges below have rows to
            // span. sheetRow ends on the third row, so sheetRow - 2 and sheetRow - 1 refer to the
            // first two.
            AddRowToSheet(ref worksheet, ref sheetRow, row01, boldFont); // Period Group Headers
            sheetRow++;
            AddRowToSheet(ref worksheet, ref sheetRow, row02, boldFont); // Budget & Actual Headers
            sheetRow++;
            AddRowToSheet(ref worksheet, ref sheetRow, row03, boldFont); // Empty row for merged cells
            
            #region grid layout
            if (objectType == 1001)
            {
                // Each fixed column is merged down through all three header rows. The label goes
                // in the top cell because a merged range shows the top-left value.
                worksheet.Range[sheetRow - 2, 1, sheetRow, 1].Merge();
                worksheet.Range[sheetRow - 2, 1].Text = "Matter";
                worksheet.Range[sheetRow - 2, 2, sheetRow, 2].Merge();
                worksheet.Range[sheetRow - 2, 2].Text = "Client";
                worksheet.Range[sheetRow - 2, 3, sheetRow, 3].Merge();
                worksheet.Range[sheetRow - 2, 3].Text = settings.MatterUserLookupLabel;
                worksheet.Range[sheetRow - 2, 4, sheetRow, 4].Merge();
                worksheet.Range[sheetRow - 2, 4].Text = "Practice Area";
            }
            else if (objectType == 1)
            {
                worksheet.Range[sheetRow - 2, 1, sheetRow, 1].Merge();
                worksheet.Range[sheetRow - 2, 1].Text = "Timekeeper";
            }

            if (displayProjectedFeesCol)
            {
                // The projected-fees column is taken to be the last entry of columns.
                worksheet.Range[sheetRow - 2, columns.Length, sheetRow, columns.Length].Merge();
                worksheet.Range[sheetRow - 2, columns.Length].Text = settings.MatterProjectedFeesFieldLabel;
            }

            //Loop through Periods
            for (int tbidx = 0; tbidx < periods.Count; tbidx++)
            {
                int groupCount = 1; // 1 -Budget only; 2 - Both; 
                // Periods up to and including the current one get two columns per group (Actual
                // and Budget). Future periods get Budget only.
                if (periods[tbidx].Year < currentYear || (periods[tbidx].Year == currentYear && periods[tbidx].Value <= currentDateRangeValue))
                    groupCount = 2;

				// Period blocks start one column after startIdx. startIdx is 4 for matters (after
				// Matter, Client, the lookup field and Practice Area) and 1 otherwise (after
				// Timekeeper).
				int headerStart = startIdx + 1;
                // For example, with startIdx 4, three column groups and groupCount 2, the period
                // spans columns 5 to 10. The next period then starts at column 11.
                int headerEnd = headerStart + (columnGroups.Count * groupCount) - 1;
                worksheet.Range[sheetRow - 2, headerStart, sheetRow - 2, headerEnd].Merge();  //Period Headers
                worksheet.Range[sheetRow - 2, headerStart].Text = periods[tbidx].PeriodName;

                for (int grpIdx = 0; grpIdx < columnGroups.Count; grpIdx++) //columns group - e.g. Participant / Fees / Hours
                {
                    // Inside a period, group k starts at headerStart + k × groupCount. With
                    // groupCount 2, group 0 covers 5 and 6, and group 1 covers 7 and 8.
                    int grpStart = headerStart + (grpIdx * groupCount);
                    int grpEnd = grpStart + groupCount -1;

                    worksheet.Range[sheetRow - 1, grpStart, sheetRow - 1, grpEnd].Merge();
                    worksheet.Range[sheetRow - 1, grpStart].Text = columnGroups[grpIdx];
                    
                    // Budget always takes the group's last column. Actual is written only when the
                    // group has two columns, in the first one.
                    worksheet.Range[sheetRow, grpEnd].Text = "Budget";
                    if (grpStart != grpEnd)
                        worksheet.Range[sheetRow, grpStart].Text = "Actual";
                }
                // The next period's headerStart becomes this headerEnd + 1, so the periods sit
                // side by side with no gap.
                startIdx = headerEnd;
            }

            // Add background color for header columns
            if (!_getCSV)
            {
                worksheet.Range[sheetRow - 2, 1, sheetRow, columns.Length].CellStyle.Color = System.Drawing.Color.LightGray;
                worksheet.Range[sheetRow - 2, 1, sheetRow, columns.Length].HorizontalAlignment = ExcelHAlign.HAlignCenter;
            }
            
            IRange headerColumn = worksheet.Range[sheetRow - 2, 1, sheetRow, columns.Length];
            headerColumn.CellStyle.Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
            headerColumn.CellStyle.Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
            headerColumn.CellStyle.Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
            headerColumn.CellStyle.Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;
            #endregion

            sheetRow++;

            // Add Data Rows
            foreach (List<string> rowDataList in data.Rows.Select(r => r.Data.Select(c => c.DisplayValue).ToList()).ToList())
            {
                AddRowToSheet(ref worksheet, ref sheetRow, rowDataList);
                sheetRow++;
            }

            // Add totals
            List<string> totalRowDataList = new List<string>(Enumerable.Repeat("", columns.Length));
            totalRowDataList[0] = "Totals";
            for (int i = 1; i < columns.Length; i++)
            {
                // Only columns with format "N" or "C2" are totalled. Column 0 holds the "Totals"
                // label, and the other columns stay blank.
                if (columns[i].Format == "N" || columns[i].Format == "C2")
                    totalRowDataList[i] = data.Rows.Select(r => r.Data[i]).Sum(c => c.DataValue).ToString(columns[i].Format);
            }

            AddRowToSheet(ref worksheet, ref sheetRow, totalRowDataList, boldFont);

            // The border goes on the row after the totals row, which is empty, so the line appears
            // below the totals.
            sheetRow++;
            headerColumn = worksheet.Range[sheetRow, 1, sheetRow, columns.Length];
            ApplyTopBorder(ref headerColumn);

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Creates a excel or csv file from a list. Used for the trial balance report.
        /// </summary>
        /// <param name="memoryStream">The memory stream to populate with a excel or csv file.</param>
        /// <param name="report">Trial balance data report to use when creating the excel or csv file.</param>
        public void CreateTBReportExport(ref MemoryStream memoryStream, TrialBalanceReport report, int visibleColumns, string endDate, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;
            int totalCols = 5; //important to remember that columns start at index(1)

            //set name of worksheet
            worksheet.Name = "Trial Balance Report";

            PrepareDownloadDetails(out contentType, out fileExt);

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, worksheet.Name, totalCols, titleFont);

            //add dates
            string dateString = String.Format("As of {0}", endDate);
            MergeCellsInRow(ref worksheet, ref sheetRow, dateString, 1, totalCols, boldFont);
            sheetRow++;

            //add headers
            AddRowToSheet(ref worksheet, ref sheetRow, new List<string>() { "Account No", "Account Name", "Category", "Debit", "Credit" }, boldFont);

            //add background color for header columns
            if (!_getCSV)
            {
                worksheet.Range[sheetRow, 1, sheetRow, totalCols].CellStyle.Color = System.Drawing.Color.LightGray;
            }
            sheetRow++;

            //add data
            for (int i = 0; i < report.LineItems.Count; i++)
            {
                TrialBalanceReportLines lineItem = report.LineItems[i];
                // Each line puts Account No, Name and Category in columns 1 to 3, Debit in column
                // 4 and Credit in column 5.
                TBReport_AddLineItems(ref worksheet, ref sheetRow, lineItem, boldFont);
            }

            // Grand Total row
            int totalColsForAmounts = 4;
            List<string> totals = new List<string>();
            totals.Add("Total");
            AddRowToSheet(ref worksheet, ref sheetRow, totals, boldFont);
            IRange amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
            AddAmountCellToRow(ref amountCell, report.TotalDebitBalance, "", boldFont);
            amountCell = worksheet.Range[sheetRow, totalColsForAmounts++];
            AddAmountCellToRow(ref amountCell, report.TotalCreditBalance, "", boldFont);
            IRange headerColumn = worksheet.Range[sheetRow, 1, sheetRow, totalCols];

            //add border for this total row
            if (!_getCSV)
                ApplyTopBorder(ref headerColumn);

            sheetRow += 1;
            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Used for trial balance report.
        /// Appends the report line given to the workbook sheet.
        /// Clients should not call this directly, rather they should use CreateTBReportExport.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="lineItem">The line item to use.</param>
        private void TBReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, TrialBalanceReportLines lineItem, IFont boldFont = null)
        {
            List<string> lineValues = new List<string>() { lineItem.TorlaroAccountNumber, lineItem.AccountName, lineItem.Category };

            AddRowToSheet(ref worksheet, ref currRow, lineValues);

            IRange amountCell = worksheet.Range[currRow, lineValues.Count + 1];
            // The debit and credit strings are shown as text only if the numbers cannot be typed.
            AddAmountCellToRow(ref amountCell, lineItem.DebitBalance, lineItem.DebitBalanceString);
            amountCell = worksheet.Range[currRow, lineValues.Count + 2];
            AddAmountCellToRow(ref amountCell, lineItem.CreditBalance, lineItem.CreditBalanceString);

            currRow++;
        }

        /// <summary>
        /// Creates a excel or csv file from a list. Used for the general ledger report.
        /// </summary>
        /// <param name="memoryStream">The memory stream to populate with a excel or csv file.</param>
        /// <param name="report">gl data report to use when creating the excel or csv file.</param>
        public void CreateGLReportExport(ref MemoryStream memoryStream, GeneralLedgerReport report, string startDate, string endDate, bool showZeroBal, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;
            int totalCols = 8;
            int totalColsForAmounts = totalCols;

            //set name of worksheet
            worksheet.Name = "General Ledger";

            decimal grandTotal = 0;

            PrepareDownloadDetails(out contentType, out fileExt);

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, worksheet.Name, totalCols, titleFont);

            //add dates
            string dateString = String.Format("From {0} to {1}", startDate, endDate);
            MergeCellsInRow(ref worksheet, ref sheetRow, dateString, 1, totalCols, boldFont);
            sheetRow++;

            //add headers
            AddRowToSheet(ref worksheet, ref sheetRow, new List<string>() { "Type", "Date", "Payee", "Ref Number", "Memo", "Split", "Amount", "Balance" }, boldFont);

            //add background color for header columns
            if (!_getCSV)
                worksheet.Range[sheetRow, 1, sheetRow, totalCols].CellStyle.Color = System.Drawing.Color.LightGray;

            sheetRow++;

            foreach (AccountOpeningBal acctInfo in report.AccountOpeningBal)
            {
                List<AccountReportWithSubAccountsLineItem> lineItems = report.Items.Where(x => x.AccountId == acctInfo.AccountId).ToList();

                #region Case 1 to 3: main accounts

                // These three branches cover a top-level account (ParentAccountId 0 or below) with
                // no lines and a non-zero balance, the same with a zero balance when showZeroBal
                // is set, and any account with lines. Accounts outside these branches produce no
                // rows.
                if (lineItems.Count == 0 && acctInfo.Balance != 0 && acctInfo.ParentAccountId <= 0)
                {
                    //add opening bal for the account this is an account w/o child
                    decimal subTotal = 0;

                    AddRowToSheet(ref worksheet, ref sheetRow, new List<string> { acctInfo.AccountName }, boldFont);
                    sheetRow++;

                    AddRowToSheet(ref worksheet, ref sheetRow, new List<string> { "Beginning Balance" }, boldFont);

                    //add if main account has balance
                    //merge to payee since this is the last column we will display which has the amount
                    IRange amountCell = worksheet.Range[sheetRow, totalCols];
                    // The balance goes in the last column (Balance). The Totals row below puts the
                    // zero subtotal one column left, in Amount.
                    AddAmountCellToRow(ref amountCell, acctInfo.Balance, acctInfo.BalanceString);
                    int addToSheetIndex = 1;
                    IndentCell(ref worksheet, addToSheetIndex, sheetRow, 2);
                    sheetRow++;

                    AddRowToSheet(ref worksheet, ref sheetRow, new List<string> { "Totals" });
                    amountCell = worksheet.Range[sheetRow, totalCols - 1];
                    AddAmountCellToRow(ref amountCell, subTotal, subTotal.ToString("C"), boldFont);
                    addToSheetIndex = 1;
                    IndentCell(ref worksheet, addToSheetIndex, sheetRow, 2);
                    amountCell = worksheet.Range[sheetRow, totalCols];
                    AddAmountCellToRow(ref amountCell, acctInfo.Balance, acctInfo.BalanceString, boldFont);
                    sheetRow++;

                    //if child row has data, populate it first
                    if (acctInfo.ChildItems != null && acctInfo.ChildItems.Count > 0)
                    {
                        // Child opening balances are listed only under a top-level account that
                        // has a non-zero balance and no lines.
                        populateAccountsWithHierarchy(ref worksheet, ref sheetRow, acctInfo.ChildItems, 2, totalCols, boldFont);
                    }
                }
                else if (lineItems.Count == 0 && acctInfo.Balance == 0 && showZeroBal == true && acctInfo.ParentAccountId <= 0)
                {
                    //add opening bal for the account this is an account w/o child
                    decimal subTotal = 0;

                    AddRowToSheet(ref worksheet, ref sheetRow, new List<string> { acctInfo.AccountName }, boldFont);
                    sheetRow++;

                    AddRowToSheet(ref worksheet, ref sheetRow, new List<string> { "Beginning Balance" }, boldFont);

                    //add if main account has balance
                    //merge to payee since this is the last column we will display which has the amount
                    IRange amountCell = worksheet.Range[sheetRow, totalCols];
                    AddAmountCellToRow(ref amountCell, acctInfo.Balance, acctInfo.BalanceString);
                    int addToSheetIndex = 1;
                    IndentCell(ref worksheet, addToSheetIndex, sheetRow, 2);
                    sheetRow++;

                    AddRowToSheet(ref worksheet, ref sheetRow, new List<string> { "Totals" });
                    amountCell = worksheet.Range[sheetRow, totalCols - 1];
                    AddAmountCellToRow(ref amountCell, subTotal, subTotal.ToString("C"), boldFont);
                    addToSheetIndex = 1;
                    IndentCell(ref worksheet, addToSheetIndex, sheetRow, 2);
                    amountCell = worksheet.Range[sheetRow, totalCols];
                    AddAmountCellToRow(ref amountCell, acctInfo.Balance, acctInfo.BalanceString, boldFont);
                    sheetRow++;
                }
                else if (lineItems.Count > 0) //has lines below it
                {

                    // Only accounts that have lines add to the grand total, and they add the sum
                    // of their lines' TotalAmount. Opening balances of accounts without lines
                    // never add to it.
                    grandTotal += lineItems.Sum(x => x.TotalAmount);

                    AddRowToSheet(ref worksheet, ref sheetRow, new List<string> { acctInfo.AccountName }, boldFont);
                    sheetRow++;

                    AddRowToSheet(ref worksheet, ref sheetRow, new List<string> { "Beginning Balance" }, boldFont);

                    //add if main account has balance
                    //merge to payee since this is the last column we will display which has the amount
                    IRange amountCell = worksheet.Range[sheetRow, totalCols];
                    AddAmountCellToRow(ref amountCell, acctInfo.Balance, acctInfo.BalanceString);
                    int addToSheetIndex = 1;
                    IndentCell(ref worksheet, addToSheetIndex, sheetRow, 2);
                    sheetRow++;

                    GLReport_AddLineItems(ref worksheet, ref sheetRow, lineItems, report.AccountOpeningBal, acctInfo.Balance, 1, totalCols, boldFont);
                }
                #endregion
            }

            // Grand Total row
            List<string> totals = new List<string>();
            totals.Add("Grand Total");
            AddRowToSheet(ref worksheet, ref sheetRow, totals);
            // The grand total goes in column 7 (Amount). totalColsForAmounts equals totalCols,
            // which is 8.
            IRange amountCell2 = worksheet.Range[sheetRow, totalColsForAmounts - 1];
            AddAmountCellToRow(ref amountCell2, grandTotal, grandTotal.ToString("C"), boldFont);
            int addToSheetIndex2 = 1;
            IndentCell(ref worksheet, addToSheetIndex2, sheetRow, 2);

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Recursive method.
        /// Populates accounts with account heirarchies
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="currRow"></param>
        /// <param name="openingBal"></param>
        /// <param name="hierarchyLevel"></param>
        /// <param name="boldFont"></param>
        private void populateAccountsWithHierarchy(ref IWorksheet worksheet, ref int currRow, List<AccountOpeningBal> openingBal, int hierarchyLevel, int totalColumns, IFont boldFont = null)
        {
            foreach (AccountOpeningBal child in openingBal)
            {
                decimal subTotal = 0;

                AddRowToSheet(ref worksheet, ref currRow, new List<string> { child.AccountName }, boldFont);
                int addToSheetIndex = 1;
                //Hard coded indentation so that we don't go overboard with indention, should not need to be more than 2 levels
                IndentCell(ref worksheet, addToSheetIndex, currRow, hierarchyLevel);
                currRow++;

                AddRowToSheet(ref worksheet, ref currRow, new List<string> { "Beginning Balance" }, boldFont);

                IRange amountCell = worksheet.Range[currRow, totalColumns];
                AddAmountCellToRow(ref amountCell, child.Balance, child.BalanceString);
                addToSheetIndex = 1;
                IndentCell(ref worksheet, addToSheetIndex, currRow, 2);
                currRow++;

                AddRowToSheet(ref worksheet, ref currRow, new List<string> { "Totals" });
                amountCell = worksheet.Range[currRow, totalColumns - 1];
                AddAmountCellToRow(ref amountCell, subTotal, subTotal.ToString("C"), boldFont);
                addToSheetIndex = 1;
                IndentCell(ref worksheet, addToSheetIndex, currRow, 2);
                amountCell = worksheet.Range[currRow, totalColumns];
                AddAmountCellToRow(ref amountCell, child.Balance, child.BalanceString, boldFont);
                currRow++;

                //When we find child hierarchy, populate it first
                if (child.ChildItems != null && child.ChildItems.Count > 0)
                {
                    // This increment stays in effect for the siblings that follow in the same
                    // loop, so later siblings are indented as if one level deeper.
                    hierarchyLevel++;
                    populateAccountsWithHierarchy(ref worksheet, ref currRow, child.ChildItems, hierarchyLevel, totalColumns, boldFont);
                }

            }
        }

        /// <summary>
        /// Recursive method.
        /// Appends the report given to the workbook sheet.
        /// Clients should not call this directly, rather they should use CreateGLReportExport.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="dataRow">The data row to use.</param>
        /// <param name="reportColumns">The preloaded report columns to use.</param>
        /// <param name="hierarchyLevel">The data row's level in the hierarchy.</param>
        private void GLReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, List<AccountReportWithSubAccountsLineItem> lineItems, List<AccountOpeningBal> openingBalInfo, decimal acctOpeningBal, int hierarchyLevel, int totalColumns, IFont boldFont = null)
        {
            decimal subTotal = 0;

            List<AccountReportWithSubAccountsLineItem> childItems = new List<AccountReportWithSubAccountsLineItem>();

            foreach (AccountReportWithSubAccountsLineItem lineItem in lineItems)
            {
                // The opening balance parameter is reused as the running balance. With opening 100
                // and amounts 20 and -5, the Balance column shows 120 and then 115, and subTotal
                // ends at 115.
                subTotal = acctOpeningBal += lineItem.Amount;

                // A line whose date equals the short form of DateTime.MinValue prints no row, but
                // its amount is still added to the running balance and its children are still
                // gathered.
                if (lineItem.TransactionDate != DateTime.MinValue.ToShortDateString())
                {
                    int addToSheetIndex = 1;

                    List<string> lineValues = new List<string>() { lineItem.TransactionType, lineItem.TransactionDate, lineItem.Payee, lineItem.RefNumber, lineItem.TransactionNotes, lineItem.Account };

                    AddRowToSheet(ref worksheet, ref currRow, lineValues);
                    IndentCell(ref worksheet, addToSheetIndex, currRow, 2);

                    IRange amountCell = worksheet.Range[currRow, lineValues.Count + 1];
                    AddAmountCellToRow(ref amountCell, lineItem.Amount, lineItem.AmountString);
                    amountCell = worksheet.Range[currRow, lineValues.Count + 2];
                    AddAmountCellToRow(ref amountCell, subTotal, subTotal.ToString("C"));

                    currRow++;
                }

                // Child lines from all items are gathered into one list and printed after this
                // account's Totals row, not under their own parents.
                if (!MesaUtilsBase.CollectionIsNullOrEmpty(lineItem.ChildLines))
                {
                    childItems.AddRange(lineItem.ChildLines);
                }
            }

            AddRowToSheet(ref worksheet, ref currRow, new List<string> { "Totals" });
            IRange amountCell2 = worksheet.Range[currRow, totalColumns - 1];
            // The Amount total is the plain sum of line amounts. The Balance total beside it is
            // the running balance, which includes the opening balance.
            AddAmountCellToRow(ref amountCell2, lineItems.Sum(x => x.Amount), lineItems.Sum(x => x.Amount).ToString("C"), boldFont);
            int addToSheetIndex2 = 1;
            IndentCell(ref worksheet, addToSheetIndex2, currRow, 2);
            amountCell2 = worksheet.Range[currRow, totalColumns];
            AddAmountCellToRow(ref amountCell2, subTotal, subTotal.ToString("C"), boldFont);
            currRow++;

            if (childItems != null && childItems.Count > 0)
            {
                hierarchyLevel++;
                GLReport_AddChildLineItems(ref worksheet, ref currRow, childItems, openingBalInfo, hierarchyLevel, boldFont);
            }
            // This leaves one blank row after each account block that has lines.
            currRow++;
        }

        private void GLReport_AddChildLineItems(ref IWorksheet worksheet, ref int currRow, List<AccountReportWithSubAccountsLineItem> lineItems, List<AccountOpeningBal> openingBalInfo, int hierarchyLevel, IFont boldFont = null)
        {
            decimal subTotal = 0;
            decimal openingBalance = 0;
            string sumAmtCol = "";

            List<int> accountIds = lineItems.Select(x => x.AccountId).Distinct().ToList();

            List<AccountOpeningBal> acctOpeningBal = openingBalInfo.Where(x => accountIds.Contains(x.AccountId)).ToList();

            List<AccountReportWithSubAccountsLineItem> childItems1 = new List<AccountReportWithSubAccountsLineItem>();

            List<AccountReportWithSubAccountsLineItem> childItems2 = new List<AccountReportWithSubAccountsLineItem>();

            foreach (AccountOpeningBal acctInfo in acctOpeningBal)
            {
                // The opening balance is looked up per account and then used as the running
                // balance for that account's lines.
                openingBalance = openingBalInfo.Where(a => a.AccountId == acctInfo.AccountId).Select(a => a.Balance).FirstOrDefault();
                // Lines with fewer children come first, so leaf transactions print before lines
                // that lead into deeper accounts.
                childItems1 = lineItems.Where(a => a.AccountId == acctInfo.AccountId).OrderBy(c=>c.ChildLines.Count).ToList();
                childItems2.Clear();
                sumAmtCol = childItems1.Select(x => x.Amount).Sum().ToString("C");

                AddRowToSheet(ref worksheet, ref currRow, new List<string> { acctInfo.AccountName }, boldFont);
                int addToSheetIndex = 1;
                //Hard coded indentation so that we don't go overboard with indention, should not need to be more than 2 levels
                IndentCell(ref worksheet, addToSheetIndex, currRow, hierarchyLevel);
                currRow++;

                AddRowToSheet(ref worksheet, ref currRow, new List<string> { "Beginning Balance" }, boldFont);

                // Column 7 is the Amount column and column 8 is the Balance column of the 8-column
                // General Ledger layout. They are fixed numbers here rather than derived from
                // totalCols.
                IRange amountCell2 = worksheet.Range[currRow, 7];
                AddAmountCellToRow(ref amountCell2, acctInfo.Balance, acctInfo.BalanceString);
                addToSheetIndex = 1;
                IndentCell(ref worksheet, addToSheetIndex, currRow, 2);
                currRow++;

                foreach (AccountReportWithSubAccountsLineItem lineItem in childItems1)
                {
                    subTotal = openingBalance += lineItem.Amount;

                    if (lineItem.TransactionDate != DateTime.MinValue.ToShortDateString())
                    {
                        // The columns match GLReport_AddLineItems. Amount and Balance land in
                        // columns 7 and 8 from lineValues.Count.
                        List<string> lineValues = new List<string>() { lineItem.TransactionType, lineItem.TransactionDate, lineItem.Payee, lineItem.RefNumber, lineItem.TransactionNotes, lineItem.Account };

                        AddRowToSheet(ref worksheet, ref currRow, lineValues);
                        IndentCell(ref worksheet, addToSheetIndex, currRow, 2);

                        IRange amountCell = worksheet.Range[currRow, lineValues.Count + 1];
                        AddAmountCellToRow(ref amountCell, lineItem.Amount, lineItem.AmountString);
                        amountCell = worksheet.Range[currRow, lineValues.Count + 2];
                        AddAmountCellToRow(ref amountCell, subTotal, subTotal.ToString("C"));

                        currRow++;
                    }

                    if (!MesaUtilsBase.CollectionIsNullOrEmpty(lineItem.ChildLines))
                    {
                        childItems2.AddRange(lineItem.ChildLines);
                    }
                }

                AddRowToSheet(ref worksheet, ref currRow, new List<string> { "Total " + acctInfo.AccountName });
                IRange amountCell3 = worksheet.Range[currRow, 7];
                AddAmountCellToRow(ref amountCell3, (from items in childItems1 select items.Amount).Sum(), sumAmtCol, boldFont);
                IndentCell(ref worksheet, addToSheetIndex, currRow, 2);
                amountCell3 = worksheet.Range[currRow, 8];
                AddAmountCellToRow(ref amountCell3, subTotal, subTotal.ToString("C"), boldFont);
                currRow++;

                // childItems2 is cleared at the start of each account, so it holds only this
                // account's children.
                if (childItems2 != null && childItems2.Count() > 0)
                {
                    hierarchyLevel++;
                    // Children are grouped by AccountId so that each child account gets its own
                    // block and recursive call.
                    var childIds = childItems2.Select(acc => acc.AccountId).Distinct().ToList();
                    foreach (int accId in childIds)
                    {
                        List<AccountReportWithSubAccountsLineItem> accountChildItems = childItems2.Where(x => x.AccountId == accId).ToList();
                        GLReport_AddChildLineItems(ref worksheet, ref currRow, accountChildItems, openingBalInfo, hierarchyLevel, boldFont);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a excel or csv file from a list. Used for balance sheet report.
        /// </summary>
        /// <param name="memoryStream">The memory stream to populate with a excel or csv file.</param>
        /// <param name="report">Balance Sheet data report to use when creating the excel or csv file.</param>
        public void CreateBalanceSheetExport(ref MemoryStream memoryStream, BalanceSheetReport report, string endDate, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;
            // Section totals merge the label over columns 1 to 3 and put the amount in column 4,
            // the Amount column of the four-column header.
            int totalLabelColSpanSection = 3;
            int totalLabelColSpanLastTotal = 4;

            //set name of worksheet
            worksheet.Name = "Balance Sheet";

            PrepareDownloadDetails(out contentType, out fileExt);

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, worksheet.Name, totalLabelColSpanLastTotal, titleFont);

            //add dates
            string dateString = String.Format("As of {0}", endDate);
            MergeCellsInRow(ref worksheet, ref sheetRow, dateString, 1, totalLabelColSpanLastTotal, boldFont);
            sheetRow++;

            //add data
            InsertAccountReportSectionHeader(ref worksheet, ref sheetRow, "Assets", titleFont, boldFont);
            foreach (BalanceSheetSection section in report.Assets)
            {
                BalanceSheet_PopulateSection(ref worksheet, ref sheetRow, section, totalLabelColSpanSection, boldFont);
                sheetRow++;
            }

            InsertAccountReportSectionHeader(ref worksheet, ref sheetRow, "Liabilities", titleFont, boldFont);
            foreach (BalanceSheetSection section in report.Liabilities)
            {
                BalanceSheet_PopulateSection(ref worksheet, ref sheetRow, section, totalLabelColSpanSection, boldFont);
                sheetRow++;
            }

            InsertAccountReportSectionHeader(ref worksheet, ref sheetRow, "Equities", titleFont, boldFont);
            foreach (BalanceSheetSection section in report.Equities)
            {
                BalanceSheet_PopulateSection(ref worksheet, ref sheetRow, section, totalLabelColSpanSection, boldFont);
            }
            foreach (BalanceSheetSection section in report.ProfitAndLoss)
            {
                BalanceSheet_PopulateSection(ref worksheet, ref sheetRow, section, totalLabelColSpanSection, boldFont);
            }

            //add new line before adding total
            sheetRow++;

            //add left-side total
            decimal equitySum = report.Equities.Sum(a => a.SectionTotal) + report.ProfitAndLoss.Sum(a => a.SectionTotal);
            AddTotalRowAndAdvance(ref worksheet, ref sheetRow, "Total: Equity", equitySum, totalLabelColSpanSection, boldFont, false, true);

            //add new line before adding total
            sheetRow++;

            //add left side total
            AddTotalRowAndAdvance(ref worksheet, ref sheetRow, "Grand Total: Assets", report.TotalLeftSide, totalLabelColSpanSection, boldFont, false, true);

            //add right side total
            AddTotalRowAndAdvance(ref worksheet, ref sheetRow, "Grand Total: Liabilities & Equity", report.TotalRightSide, totalLabelColSpanSection, boldFont, false, true);

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Appends a label for the report section to the worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="currRow">Current row to start appending from.</param>
        /// <param name="label">The section label.</param>
        /// <param name="headerFont">The font to use for the report title.</param>
        /// <param name="boldFont">The font to use for the columns header.</param>
        private void InsertAccountReportSectionHeader(ref IWorksheet worksheet, ref int currRow, string label, IFont headerFont = null, IFont boldFont = null)
        {
            // This leaves a blank row before and after the merged section title, then writes a
            // four-column header.
            currRow++;
            PrintMergedLineAndAdvance(ref worksheet, ref currRow, label, 4, headerFont);

            currRow++;
            AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Section", "Account", "Parent Account", "Amount" }, boldFont);

            //add background color for header columns
            if (!_getCSV)
            {
                worksheet.Range[currRow, 1, currRow, 4].CellStyle.Color = System.Drawing.Color.LightGray;
            }

            currRow++;
        }

        /// <summary>
        /// Appends the section to the worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="currRow">The current row to start appending the section from.</param>
        /// <param name="section">The section to append to the worksheet.</param>
        /// <param name="totalLabelColSpan">The column span for the total label.</param>
        /// <param name="boldFont"></param>
        private void BalanceSheet_PopulateSection(ref IWorksheet worksheet, ref int currRow, BalanceSheetSection section, int totalLabelColSpan, IFont boldFont = null)
        {
            // Trust subtypes are labelled with their subtype name, and other sections with their
            // type name.
            string sectionName = section.IsTrustSubtype ? section.SubtypeName : section.TypeName;
            BalanceSheet_AddLineItems(ref worksheet, ref currRow, sectionName, section.Items, 1, boldFont);
            AddTotalRowAndAdvance(ref worksheet, ref currRow, "Total: " + sectionName, section.SectionTotal, totalLabelColSpan, boldFont, true, false);
        }

        /// <summary>
        /// Recursive method.
        /// Appends the report given to the workbook sheet.
        /// Clients should not call this directly, rather they should use CreateBalanceSheetExport.
        /// </summary>
        /// <param name="worksheet">The worksheet to use</param>
        /// <param name="currRow">The current row to use.</param>
        /// <param name="sectionName">The section the data is in.</param>
        /// <param name="items">The list of items to append to the worksheet.</param>
        /// <param name="hierarchyLevel">The data row's level in the hierarchy.</param>
        /// <param name="boldFont"></param>
        private void BalanceSheet_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, IList<AccountReportWithSubAccountsLineItem> items, int hierarchyLevel, IFont boldFont)
        {
            int amountCellColSpan = 2;

            foreach (AccountReportWithSubAccountsLineItem lineItem in items)
            {
                List<string> lineItemValues = new List<string>() { sectionName, lineItem.AccountName, lineItem.ParentAccountName };
                AddRowToSheet(ref worksheet, ref currRow, lineItemValues);
                // Indentation goes to column 2 (Account), one step per hierarchy level above 1.
                IndentCell(ref worksheet, amountCellColSpan, currRow, hierarchyLevel);

                IRange amountCell = worksheet.Range[currRow, lineItemValues.Count + 1];
                AddAmountCellToRow(ref amountCell, lineItem.Amount, lineItem.AmountString);
                currRow++;

                if (!MesaUtilsBase.CollectionIsNullOrEmpty(lineItem.ChildLines))
                {
                    // The level is raised for the children and lowered again before the parent's
                    // total row, so the total lines up with the parent.
                    hierarchyLevel++;
                    BalanceSheet_AddLineItems(ref worksheet, ref currRow, sectionName, lineItem.ChildLines, hierarchyLevel, boldFont);

                    List<string> lineTotalValues = new List<string>() { "", "Total: " + lineItem.AccountName, "" };
                    AddRowToSheet(ref worksheet, ref currRow, lineTotalValues, boldFont);
                    IRange amountTotalCell = worksheet.Range[currRow, lineTotalValues.Count + 1];
                    AddAmountCellToRow(ref amountTotalCell, lineItem.TotalAmount, "", boldFont);

                    hierarchyLevel--;
                    IndentCell(ref worksheet, amountCellColSpan, currRow, hierarchyLevel);
                    currRow++;
                }
            }
        }

        /// <summary>
        /// Creates a excel or csv file from a list.
        /// </summary>
        /// <param name="memoryStream">The memory stream to populate with a excel or csv file.</param>
        /// <param name="reportInfo">The report data to build a csv/excel file with from.</param>
        public void CreateGeneratedReportExport(ref MemoryStream memoryStream, ReportInfo reportInfo, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;
            int totalCols = 0;

            PrepareDownloadDetails(out contentType, out fileExt);

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            if (reportInfo != null && reportInfo.Report != null)
            {
                List<ReportColumn> allReportColumns = reportInfo.Report.Columns;
                List<ReportDataRow> reportData = reportInfo.Report.ReportData;
                List<ReportGroup> reportGroupData = reportInfo.Report.ReportGroupData;
                List<ReportDataCell> reportFooterCells = reportInfo.Report.ReportFooterCells;

                //set name of worksheet
                //**Remove any invalid char
                worksheet.Name = reportInfo.Report.Name
                                           .Replace(" ", "_")
                                           .Replace(".", "_")
                                           .Replace("<", "_")
                                           .Replace(">", "_")
                                           .Replace(":", "_")
                                           .Replace(@"\", "_")
                                           .Replace(@"/", "_")
                                           .Replace("<", "_")
                                           .Replace("|", "_")
                                           .Replace("?", "_")
                                           .Replace("*", "_")
                                           .Replace("\"", "_");

                // Only visible, non-groupable columns become sheet columns, in ColumnOrder.
                // Grouping columns appear only as group headers and footers.
                List<ReportColumn> reportColumns = allReportColumns.Where(a => a.Visible == true && a.Groupable == false).OrderBy(a => a.ColumnOrder).ToList<ReportColumn>();
                totalCols = reportColumns.Count;

                //add title within a merged set of cells at the first row and starting at first column
                PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, reportInfo.Report.Name, totalCols, titleFont);

                //add Summary if available
                if (reportInfo.Report.ShowSummary && !String.IsNullOrEmpty(reportInfo.Report.Summary))
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, reportInfo.Report.Summary, totalCols);
                }

                if (reportInfo.Report.ShowReportHeader && !String.IsNullOrEmpty(reportInfo.Report.ReportHeaderContent))
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, reportInfo.Report.ReportHeaderContent, totalCols);
                }
                sheetRow++;

                //Report Header Row
                //add headers
                for (int i = 0; i < reportColumns.Count; i++)
                {
                    int sheetCol = i + 1;
                    ReportColumn colInfo = reportColumns[i];
                    IRange range = worksheet.Range[sheetRow, sheetCol];

                    range.Text = colInfo.Label;

                    if (!_getCSV)
                    {
                        range.CellStyle.Color = System.Drawing.Color.Silver;
                        range.CellStyle.Font.Bold = boldFont.Bold;
                        range.CellStyle.Font.Size = boldFont.Size;
                        range.HorizontalAlignment = GeneratedReport_GetAlignment(colInfo.ColumnHeaderAlign);
                    }
                }

                sheetRow++;

                //Results
                for (int i = 0; i < reportData.Count; i++)
                {
                    if (!reportData[i].IsGroup)
                    {
                        List<ReportDataCell> dataCells = reportData[i].DataCells;
                        IRange range = null;
                        int sheetCol = 0;
                        ReportDataCell dataCell = null;

                        for (int j = 0; j < reportColumns.Count; j++)
                        {
                            // A column with no matching cell leaves its sheet cell blank but keeps
                            // its position.
                            dataCell = GeneratedReport_GetCell(dataCells, reportColumns[j]);

                            if (dataCell != null)
                            {
                                sheetCol = j + 1;
                                range = worksheet.Range[sheetRow, sheetCol];

                                GeneratedReport_AddCell(ref range, reportColumns[j], dataCell);
                            }
                        }

                        sheetRow++;
                    }
                    else
                    {
                        // A group writes its header, then its nested rows, then its footer,
                        // followed by one blank row.
                        GeneratedReport_GroupHeader(ref worksheet, ref sheetRow, totalCols, reportData[i], reportGroupData, boldFont);
                        GeneratedReport_GroupedResults(ref worksheet, ref sheetRow, totalCols, allReportColumns, reportData[i], reportGroupData, boldFont);
                        GeneratedReport_GroupFooter(ref worksheet, ref sheetRow, allReportColumns, reportData[i], reportGroupData, boldFont);

                        //add space between groups
                        sheetRow++;
                    }
                }
                sheetRow++;
                GeneratedReport_DrawFooter(ref worksheet, ref sheetRow, reportColumns, reportFooterCells, boldFont);
                if (!String.IsNullOrEmpty(reportInfo.Report.ReportFooterContent))
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, reportInfo.Report.ReportFooterContent, totalCols);
                }
            }

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        #region helper methods

        /// <summary>
        /// Checks if the generated report has any ReportGroup footers containing text.
        /// </summary>
        /// <param name="groupData">The list of ReportGroup.</param>
        /// <returns>Returns true if there is at least one footer containing text, otherwise returns false</returns>
        private bool GeneratedReport_HasGroupFooterText(List<ReportGroup> groupData)
        {
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(groupData))
            {
                // Any group with footer text counts, whatever its level.
                var query = groupData.Where(x => !String.IsNullOrEmpty(x.GroupFooterContent));
                return query.Any();
            }
            return false;
        }

        /// <summary>
        /// Checks if the first visible, non-groupable column has Show Footer option enabled.
        /// </summary>
        /// <param name="groupData">The Generate Report ReportGroup data.</param>
        /// <param name="columns">The Generate Report ReportColumn data.</param>
        /// <returns>True if the the first visible, non-groupable column has Show Footer is enabled. False otherwise.</returns>
        private bool GeneratedReport_FirstVisibleColumnIsInGroupFooter(List<ReportGroup> groupData, List<ReportColumn> columns)
        {
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(groupData) && !MesaUtilsBase.CollectionIsNullOrEmpty(columns))
            {
                if (columns.Where(x => !x.Groupable).Any())
                {
                    // The first non-groupable column in list order decides the result, whether or
                    // not it is visible.
                    return columns.Where(x => !x.Groupable).Select(x => x.GroupFooterShow).FirstOrDefault();
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the group header content to a worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="currRow">The current row to start from.</param>
        /// <param name="numColumns">The number of columns in the worksheet.</param>
        /// <param name="reportData">The data row that contains the group header structure.</param>
        private void GeneratedReport_GroupHeader(ref IWorksheet worksheet, ref int currRow, int numColumns, ReportDataRow reportData, List<ReportGroup> groupData, IFont boldFont)
        {
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(groupData))
            {
                for (int i = 0; i < groupData.Count; i++)
                {
                    if (groupData[i].ShowGroupHeader && groupData[i].GroupLevelId == reportData.GroupLevelId)
                    {
                        MergeCellsInRow(ref worksheet, ref currRow, reportData.GroupHeaderContent, 1, numColumns, boldFont, true);
                        if (!_getCSV)
                        {
                            // The group header indent follows GroupLevel, using the same (level -
                            // 1) × 2 steps.
                            IndentCell(ref worksheet, 1, currRow, groupData[i].GroupLevel);
                            worksheet.Range[currRow, 1, currRow, numColumns].CellStyle.Color = System.Drawing.Color.LightGray;
                        }
                        currRow++;
                    }
                }
            }
        }

        /// <summary>
        /// Recursive method.
        /// Adds group data to the worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="currRow">The current row to use.</param>
        /// <param name="numColumns">The number of columns in the worksheet.</param>
        /// <param name="columns">The report columns to use.</param>
        /// <param name="reportData">The report data row to use.</param>
        private void GeneratedReport_GroupedResults(ref IWorksheet worksheet, ref int currRow, int numColumns, List<ReportColumn> columns, ReportDataRow reportData, List<ReportGroup> groupData, IFont boldFont)
        {
            for (int i = 0; i < reportData.DataRows.Count; i++)
            {
                // A row that has child rows is a subgroup and is handled recursively. The first
                // leaf row hands the whole list to ReportResults, which writes every leaf, so the
                // loop stops there.
                if (reportData.DataRows[i].DataRows.Count > 0)
                {
                    GeneratedReport_GroupHeader(ref worksheet, ref currRow, numColumns, reportData.DataRows[i], groupData, boldFont);
                    GeneratedReport_GroupedResults(ref worksheet, ref currRow, numColumns, columns, reportData.DataRows[i], groupData, boldFont);
                    GeneratedReport_GroupFooter(ref worksheet, ref currRow, columns, reportData.DataRows[i], groupData, boldFont);
                }
                else
                {  //No subgroup, get the records
                    List<ReportColumn> reportColumns = columns.Where(a => a.Visible == true && a.Groupable == false).OrderBy(a => a.ColumnOrder).ToList<ReportColumn>();
                    GeneratedReport_ReportResults(ref worksheet, ref currRow, reportColumns, reportData, groupData);
                    return;
                }
            }
        }

        /// <summary>
        /// Adds group footer content for a given ReportDataRow (group) to a worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="currRow">The current row to use.</param>
        /// <param name="columns">The list of report columns.</param>
        /// <param name="reportData">The group data.</param>
        private void GeneratedReport_GroupFooter(ref IWorksheet worksheet, ref int currRow, List<ReportColumn> columns, ReportDataRow reportData, List<ReportGroup> groupData, IFont boldFont)
        {
            bool hasFooterText = GeneratedReport_HasGroupFooterText(groupData);
            bool firstColIsInFooter = GeneratedReport_FirstVisibleColumnIsInGroupFooter(groupData, columns);

            if (!MesaUtilsBase.CollectionIsNullOrEmpty(groupData))
            {
                List<ReportDataCell> footerData = reportData.GroupFooterCells;
                for (int i = 0; i < groupData.Count; i++)
                {
                    if (groupData[i].ShowGroupFooter && groupData[i].GroupLevelId == reportData.GroupLevelId)
                    {
                        bool addedFooterText = false;
                        bool hasInsertedFooterText = false;
                        int sheetCol = 0;
                        ReportColumn reportColumn = null;
                        ReportDataCell reportCell = null;
                        IRange range = null;
                        bool added = false;

                        ReportColumn groupColumn = columns.Where(item => item.Groupable == true && item.Visible == true).FirstOrDefault();
                        // This changes the caller's column list, and the change remains for later
                        // groups. The visible grouping column moves to index 1 when an expander
                        // column (id -10) exists, and to index 0 when it does not.
                        if (columns.IndexOf(groupColumn) >= 0)
                        {
                            ReportColumn firstVisibleCol = columns.Where(item => item.ColumnId == -10).FirstOrDefault();
                            int columnIndex = columns.IndexOf(firstVisibleCol);
                            columns.Remove(groupColumn);
                            if (columnIndex >= 0)
                                columns.Insert(1, groupColumn);
                            else
                                columns.Insert(0, groupColumn);
                        }

                        for (int j = 0; j < columns.Count; j++)
                        {
                            reportColumn = columns[j];
                            reportCell = GeneratedReport_GetCell(footerData, reportColumn);

                            // When the expander column comes first, the grouping column is marked
                            // not visible on the shared column object, so it stays hidden for the
                            // rest of the export.
                            if (j == 0 && reportColumn.ColumnId == -10) //First Column is Expander Column, which is not visible
                            {
                                groupColumn = columns.Where(item => item.Groupable == true && item.Visible == true).FirstOrDefault();
                                if (groupColumn != null)
                                    groupColumn.Visible = false;
                            }

                            added = false;
                            sheetCol++;
                            range = worksheet.Range[currRow, sheetCol];

                            // Footer text goes once per footer row, into the first grouping column
                            // that has a cell.
                            if (reportCell != null && reportColumn.Groupable == true && reportColumn.Visible == true && hasFooterText && hasInsertedFooterText == false)
                            {
                                //Insert footer text in the first column
                                added = GeneratedReport_AddCell(ref range, reportColumn, reportCell, true, boldFont);
                                if (added)
                                {
                                    // When footer text was placed and the first data column has no
                                    // footer of its own, the next visible column is skipped so
                                    // that the text is not covered by an empty cell.
                                    addedFooterText = (!firstColIsInFooter && reportColumn.Groupable == true);
                                    IndentCell(ref worksheet, sheetCol, currRow, groupData[i].GroupLevel);
                                }
                                hasInsertedFooterText = true; //don't insert footer text again
                            }
                            else if (reportCell != null && columns[j].GroupFooterShow == true)
                            {
                                //Insert Column Footer value
                                added = GeneratedReport_AddCell(ref range, reportColumn, reportCell, false, boldFont);
                            }
                            else if (reportColumn.IsBlankColumn && reportColumn.Visible == true && reportColumn.Groupable == false)
                            {
                                //For Blank Column, show emty cell
                                GeneratedReport_AddEmptyCell(ref range);
                                added = true;
                            }
                            else if (reportCell != null && reportColumn.Visible == true && reportColumn.Groupable == false)
                            {
                                //No header footer text, but another column is in footer
                                if (addedFooterText == true)
                                {
                                    addedFooterText = false;
                                }
                                else
                                {
                                    GeneratedReport_AddEmptyCell(ref range);
                                    added = true;
                                }
                            }
                            
                            if (added == true)
                            {
                                ApplyTopBorder(ref range);
                            }
                            else
                            {
                                // When nothing is written, the column counter steps back, so the
                                // next written value takes this column and the footer cells stay
                                // contiguous.
                                sheetCol--;     //reset column
                            }
                        }
                    }
                }
                // The row advances once per call when group data exists, even when no footer
                // matched this level.
                currRow++;  //add footer row
            }
        }

        /// <summary>
        /// Adds report data to a worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="currRow">The current row to use.</param>
        /// <param name="columns">The report columns.</param>
        /// <param name="reportData">The results data.</param>
        private void GeneratedReport_ReportResults(ref IWorksheet worksheet, ref int currRow, List<ReportColumn> columns, ReportDataRow reportData, List<ReportGroup> groupData)
        {
            for (int i = 0; i < reportData.DataRows.Count; i++)
            {
                if (reportData.DataRows[i].DataRows.Count <= 0)
                {
                    List<ReportDataCell> dataCells = reportData.DataRows[i].DataCells;
                    ReportGroup group = null;
                    int sheetCol = 0;
                    ReportColumn column = null;
                    ReportDataCell dataCell = null;

                    //Get Group Info
                    for (int j = 0; j < groupData.Count; j++)
                    {
                        // Records are written only for the group definition at this row's level
                        // that has ShowGroupRecords set.
                        if (groupData[j].GroupLevelId == reportData.GroupLevelId && groupData[j].ShowGroupRecords)
                        {
                            group = groupData[j];
                            bool indentGroupValue = true;
                            IRange range = null;
                            for (int k = 0; k < columns.Count; k++)
                            {
                                column = columns[k];
                                if (!column.Groupable)
                                {
                                    dataCell = GeneratedReport_GetCell(dataCells, column);
                                    if (dataCell != null)
                                    {
                                        sheetCol = k + 1;
                                        range = worksheet.Range[currRow, sheetCol];
                                        if (GeneratedReport_AddCell(ref range, column, dataCell))
                                        {
                                            // Only the first written cell of each record row is
                                            // indented, to the group's level.
                                            if (indentGroupValue)
                                            {
                                                IndentCell(ref worksheet, sheetCol, currRow, group.GroupLevel);
                                                indentGroupValue = false;
                                            }
                                        }
                                    }
                                }
                            }
                            currRow++;
                        }
                    }
                }
            }
        }

        private void GeneratedReport_DrawFooter(ref IWorksheet worksheet, ref int currRow, List<ReportColumn> columns, List<ReportDataCell> reportFooterCells, IFont boldFont)
        {
            bool added = false;
            int sheetCol = 0;
            ReportDataCell dataCell = null;
            ReportColumn column = null;
            IRange range = null;

            for (int i = 0; i < columns.Count; i++)
            {
                column = columns[i];
                dataCell = GeneratedReport_GetCell(reportFooterCells, column);
                if (dataCell != null)
                {
                    sheetCol = i + 1;
                    added = false;
                    range = worksheet.Range[currRow, sheetCol];

                    // Columns without a report footer value still get an empty bordered cell when
                    // visible and not groupable, so the top border runs across the row.
                    if (column.ReportFooterShow)
                    {
                        added = GeneratedReport_AddCell(ref range, column, dataCell, false, boldFont);                        
                    }
                    else if (column.Visible == true && column.Groupable == false)
                    {
                        GeneratedReport_AddEmptyCell(ref range);
                        added = true;
                    }
                    
                    if (added)
                    {
                        ApplyTopBorder(ref range);
                    }
                }
            }
            currRow++;
        }

        private ReportDataCell GeneratedReport_GetCell(List<ReportDataCell> dataCells, ReportColumn column)
        {
            if (dataCells != null && column != null)
            {
                ReportDataCell reportCell = null;
                // A cell is matched to its column by ColumnId, and the first match wins.
                var query = dataCells.Where(x => x.ColumnId == column.ColumnId);
                if (query.Any())
                    reportCell = query.FirstOrDefault();

                return reportCell;
            }

            return null;
        }

        private bool GeneratedReport_AddCell(ref IRange range, ReportColumn column, ReportDataCell cell, bool skipGroupableCheck = false, IFont font = null)
        {
            // Hidden columns are never written. Groupable columns are written only when
            // skipGroupableCheck is set, as in group footers. The return value tells the caller
            // whether a cell was used.
            if (column.Visible && (!column.Groupable || skipGroupableCheck))
            {
                bool cellSetup = false;

                range.HorizontalAlignment = GeneratedReport_GetAlignment(column.ColumnAlignment);

                // Numeric and date typing happens only for Excel. CSV always gets the display
                // text.
                if (!_getCSV)
                {
                    ApplyFontToRange(ref range, font);

                    if (column.DataType == "DECIMAL")
                    {
                        bool isNumberValue = false;
                        // A decimal DataValue is used directly. Otherwise the display text is
                        // parsed, and the cell is typed only if that parse succeeds.
                        double numberValue = (cell.DataValue is decimal) ? (double)(decimal)cell.DataValue : MesaUtilsBase.ParseDouble(cell.DisplayValue, out isNumberValue);
                        if (isNumberValue || cell.DataValue is decimal)
                        {
                            cellSetup = SetupNumberCell(ref range, column.CellsFormat, numberValue, column.CellsFormatDecimals);
                        }
                    }
                    else if (column.DataType == "DATE" || column.DataType == "DATETIME")
                    {
                        bool isDateValue = false;
                        DateTime dateValue = MesaUtilsBase.ParseDate(cell.DisplayValue, ref isDateValue);
                        if (isDateValue)
                        {
                            cellSetup = SetupDateCell(ref range, dateValue, column.CellsFormat);
                        }
                    }
                }

                if (!cellSetup)
                {
                    range.Text = cell.DisplayValue;
                }

                return true;
            }

            return false;
        }

        private void GeneratedReport_AddEmptyCell(ref IRange range)
        {
            range.Text = string.Empty;
        }

        private ExcelHAlign GeneratedReport_GetAlignment(string columnAlignment)
        {
            // Only the exact upper-case strings "RIGHT" and "CENTER" match. Anything else is
            // left-aligned.
            switch (columnAlignment)
            {
                case "RIGHT":
                    return ExcelHAlign.HAlignRight;
                case "CENTER":
                    return ExcelHAlign.HAlignCenter;
                default:
                    return ExcelHAlign.HAlignLeft;
            }
        }

        #endregion

        public void ConflictCheckExport(ref MemoryStream memoryStream, string gridName, string filterCriteria, ConflictCheckSearchResultItem[] gridData, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int sheetRow = 1;
            int totalCols = 0;

            PrepareDownloadDetails(out contentType, out fileExt);

            List<FieldInformation> Fields = new List<FieldInformation>();
            Fields.Add(new FieldInformation
            {
                CustomLabel = "Name",
                Alignment = HorizontalAlignment.Left,
                DataType = "text",
                FieldId = "objectName"
            });
            Fields.Add(new FieldInformation
            {
                CustomLabel = "Type",
                Alignment = HorizontalAlignment.Left,
                DataType = "text",
                FieldId = "objectTypeName"
            });
            Fields.Add(new FieldInformation
            {
                CustomLabel = "Field",
                Alignment = HorizontalAlignment.Left,
                DataType = "text",
                FieldId = "fieldName"
            });
            Fields.Add(new FieldInformation
            {
                CustomLabel = "Match",
                Alignment = HorizontalAlignment.Left,
                DataType = "Html",
                FieldId = "highlights"
            });

            totalCols = Fields.Count;

            //don't add the title or bold font for csv
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //set name of worksheet
            worksheet.Name = gridName;

            //add title within a merged set of cells at the first row and starting at first column
            PrintMergedLineAndAdvance(ref worksheet, ref sheetRow, gridName, totalCols, titleFont);

            //add run date
            string runDateLabel = String.Format("Run at {0} by {1}", DateTime.Now.ToString("MMM dd, yyyy HH:mm:ss"), _requestManager.UserData.DisplayName);
            MergeCellsInRow(ref worksheet, ref sheetRow, runDateLabel, 1, totalCols, boldFont);
            sheetRow++;

            //add filter criteria
            MergeCellsInRow(ref worksheet, ref sheetRow, filterCriteria, 1, totalCols, boldFont);
            sheetRow++;
            sheetRow++;

            for (int i = 0; i < totalCols; i++)
            {
                int sheetCol = i + 1;
                FieldInformation colInfo = Fields[i];
                string label = !string.IsNullOrEmpty(colInfo.CustomLabel) ? colInfo.CustomLabel : colInfo.Label;

                worksheet.Range[sheetRow, sheetCol].Text = label;

                if (!_getCSV)
                {
                    worksheet.Range[sheetRow, sheetCol].CellStyle.Font.Bold = boldFont.Bold;
                    worksheet.Range[sheetRow, sheetCol].CellStyle.Font.Size = boldFont.Size;
                    worksheet.Range[sheetRow, sheetCol].HorizontalAlignment = CustomGrid_GetAlignmentFromField(colInfo);
                }
            }
            sheetRow += 1;

            if (gridData != null && !MesaUtilsBase.CollectionIsNullOrEmpty(gridData))
            {
                for (int j = 0; j < gridData.Length; j++)
                {
                    ConflictCheckSearchResultItem row = gridData[j];

                    for (int i = 0; i < totalCols; i++)
                    {
                        int sheetCol = i + 1;
                        FieldInformation curField = Fields[i];

                        // The column's FieldId must match a string property name on
                        // ConflictCheckSearchResultItem exactly, because it is read by reflection
                        // and cast to string.
                        string curData = (string)row.GetType().GetProperty(curField.FieldId).GetValue(row, null);
                        IRange range = worksheet.Range[sheetRow, sheetCol];
                        if (curField.DataType == "Date" || curField.DataType == "DateTime")
                        {
                            AddDateCellToRow(ref range, curData, curField.FormatString);
                        }
                        else if (curField.DataType == "Numeric")
                        {
                            AddAmountCellToRow(ref range, curData, curData, null, curField.FormatString);
                        }
                        else if (curField.DataType == "Html")
                        {
                            try
                            {
                                // Remove all unsupported Characters
                                curData = Regex.Replace(curData, @"[^\u0009\u000A\u000D\u0020-\u007E]", "");
                                // "&" is escaped after stripping and before the HtmlString
                                // assignment, so a literal ampersand in a match is read as text
                                // and not as the start of an entity.
                                curData = curData.Replace("&", "&amp;");
                                range.HtmlString = curData;
                            }
                            catch (System.Exception)
                            {
                                range.Text = curData;
                            }
                        }
                        else
                        {
                            range.Text = curData;
                        }

                        if (!_getCSV)
                        {
                            range.HorizontalAlignment = CustomGrid_GetAlignmentFromField(curField);
                        }
                    }
                    sheetRow++;
                }
            }

            // The CSV path uses the default encoding here, not the explicit encoding that
            // ConcludeWorkbook uses, and it skips autofit and fixed widths.
            if (_getCSV)
            {
                worksheet.SaveAs(memoryStream, ",");
            }
            else
            {
                worksheet.UsedRange.AutofitColumns();
                worksheet.UsedRange.AutofitRows();
                // Columns 1 (Name) and 4 (Match) get a fixed width of 50 after autofit, so long
                // values do not widen those columns without limit.
                worksheet.SetColumnWidth(1, 50);
                worksheet.SetColumnWidth(4, 50);
                workbook.SaveAs(memoryStream);
            }

            workbook.Close();
            //dispose of excel services
            excelEngine.Dispose();
        }

        public void CreateGeneratedRateTableTemplateExport(ref MemoryStream memoryStream, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];

            PrepareDownloadDetails(out contentType, out fileExt);

            worksheet.Name = "Import Rate Tables Template";
            // Row 1 holds only the import column headers. The import reads these exact header
            // texts.
            worksheet.Range[1, 1].Text = "RateTableName";
            worksheet.Range[1, 2].Text = "ImportID";
            worksheet.Range[1, 3].Text = "UserName";
            worksheet.Range[1, 4].Text = "GroupName";
            worksheet.Range[1, 5].Text = "Rate";
            worksheet.Range[1, 6].Text = "EffectiveDate";

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        public void CreateGeneratedChartOfAccountsTemplateExport(ref MemoryStream memoryStream, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];

            PrepareDownloadDetails(out contentType, out fileExt);

            //~Fill Excel Page
            //Headers
            worksheet.Name = "Import Chart of Accounts Template";
            worksheet.Range[1, 1].Text = "AccountName";
            worksheet.Range[1, 2].Text = "CBAccountNumber";
            worksheet.Range[1, 3].Text = "ParentAccountName";
            worksheet.Range[1, 4].Text = "AccountType";
            worksheet.Range[1, 5].Text = "AccountSubType";
            worksheet.Range[1, 6].Text = "FinancialInstitution";
            worksheet.Range[1, 7].Text = "RoutingNumber";
            worksheet.Range[1, 8].Text = "BankAccountNumber";
            worksheet.Range[1, 9].Text = "NextCheckNumber";
            worksheet.Range[1, 10].Text = "Description";
            worksheet.Range[1, 11].Text = "OpeningBalance";

            //Sample data
            //Basic Income
            worksheet.Range[2, 1].Text = "Income";
            worksheet.Range[2, 4].Text = "Income";
            worksheet.Range[2, 5].Text = "Other Income";

            //Basic Income deducted for other income
            worksheet.Range[3, 1].Text = "Misc Income";
            worksheet.Range[3, 3].Text = "Income";
            worksheet.Range[3, 10].Text = "For random income";

            //Bank with opening balance
            worksheet.Range[4, 1].Text = "BOA Checking";
            worksheet.Range[4, 4].Text = "Bank";
            worksheet.Range[4, 5].Text = "Checking";
            worksheet.Range[4, 6].Text = "Bank of America";
            worksheet.Range[4, 7].Text = "123454321";
            worksheet.Range[4, 8].Text = "112233123321";
            worksheet.Range[4, 9].Text = "110";
            worksheet.Range[4, 10].Text = "My Bank of America checking account";
            worksheet.Range[4, 11].Text = "15000";

            //Instructions
            worksheet.Range[6, 1].Text = "****** Delete instructions and example accounts before import *****";
            worksheet.Range[7, 1].Text = "1. Accounts are matched by name. For example, if you include an account here with the name \"Travel Expenses\" and there is already a \"Travel Expenses\" in Torlaro, it will be updated.";
            worksheet.Range[8, 2].Text = "If there is no existing \"Travel Expenses\" account, it will be added to Torlaro.";
            worksheet.Range[9, 2].Text = "The Retained Earnings account is an exception. There can only be one of this type in Torlaro. It will be matched on type, not name.";
            worksheet.Range[10, 2].Text = "If you include an account here with type \"Retained Earnings\" and there is an existing such account, it will be updated.";
            worksheet.Range[11, 1].Text = "2. Do not delete any column header.";
            worksheet.Range[12, 1].Text = "3. Required for every account: AccountName, AccountType.";
            worksheet.Range[13, 2].Text = "If the account exists in Torlaro, or the account's parent exists, you do not need to specify AccountType.";
            worksheet.Range[14, 1].Text = "4. If you do not have data to input for an optional column, leave the cell blank.";
            worksheet.Range[15, 1].Text = "5. Any account with type Bank requires AccountSubType.";
            worksheet.Range[16, 1].Text = "6. Bank accounts cannot have parent accounts.";
            worksheet.Range[17, 1].Text = "7. If you specify OpeningBalance for any account, you will be prompted for the opening balance date before the import begins.";

            //Reference
            worksheet.Range[19, 1].Text = "Valid AccountType: Current Asset; Current Liability; Income; Expense; Equity Contributions; Equity Withdrawals; Long Term Liability; Other Asset; Fixed Asset; Bank; Retained Earnings; Credit Card.";
            worksheet.Range[20, 1].Text = "Valid AccountSubType for \"Current Liability\": Trust.";
            worksheet.Range[21, 1].Text = "Valid AccountSubType for \"Income\": Other Income.";
            worksheet.Range[22, 1].Text = "Valid AccountSubType for \"Expense\": COGS; Other Expense.";
            worksheet.Range[23, 1].Text = "Valid AccountSubType for \"Bank\": Checking; Money Market; Savings; Trust Account.";
            worksheet.Range[24, 1].Text = "***** ***** ***** ***** ***** ***** ***** ***** ***** ***** *****";

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Appends the given data to the worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="sheetIdx">The column to indent from.</param>
        /// <param name="currRow">The current row.</param>
        /// <param name="groupLevel">The indent factor.</param>
        private void IndentCell(ref IWorksheet worksheet, int sheetIdx, int currRow, int groupLevel)
        {
            if (!_getCSV)
            {
                // Level 1 and below give no indent. Level n gives (n - 1) × 2 indent steps, so
                // level 3 gives 4. CSV output has no indentation at all.
                int indentLevel = groupLevel - 1;
                if (indentLevel > 0)
                {
                    worksheet.Range[currRow, sheetIdx].IndentLevel = indentLevel * 2;
                }
            }
        }

        /// <summary>
        /// Appends the given label (merged) to the worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="currRow">The current row to use.</param>
        /// <param name="label">The text to add to the worksheet.</param>
        /// <param name="lastColToMerge">The last column to merge the text in.</param>
        /// <param name="font">The text's font.</param>
        private void PrintMergedLineAndAdvance(ref IWorksheet worksheet, ref int currRow, string label, int lastColToMerge, IFont font = null)
        {
            MergeCellsInRow(ref worksheet, ref currRow, label, 1, lastColToMerge, font);
            currRow++;
        }

        /// <summary>
        /// Appends the given data to the worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="currRow">The current row to use.</param>
        /// <param name="cells">The list of strings to add.</param>
        /// <param name="font">The font to use when adding the data.</param>
        /// <param name="advanceToNextRow">Flags to advance after adding the data</param>
        private void AddRowToSheet(ref IWorksheet worksheet, ref int currRow, List<string> cells, IFont font = null, bool advanceToNextRow = false)
        {
            // Columns are filled from column 1, one per string. Cells past the list are left as
            // they are, so later amount cells can be added on the same row.
            for (int i = 0; i < cells.Count; i++)
            {
                int sheetCol = i + 1;
                IRange range = worksheet.Range[currRow, sheetCol];

                ApplyFontToRange(ref range, font);

                range.Text = cells[i];
            }

            // Most callers leave this false and move the row themselves, because they write amount
            // cells on the same row after the labels.
            if (advanceToNextRow)
            {
                currRow++;
            }
        }

        /// <summary>
        /// Appends the total row to the worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet to use.</param>
        /// <param name="currRow">The current row to use.</param>
        /// <param name="label">The total label.</param>
        /// <param name="amount">The total amount value.</param>
        /// <param name="labelColSpan">The column span for the total lable (generally 5 unless this is the last row then its number of closing parens).</param>
        /// <param name="font">The font to use when adding the data.</param>
        /// <param name="hasTopBorder">Flag for adding top border.</param>
        /// <param name="hasBackground">Flags for adding a backgroud.</param>
        private void AddTotalRowAndAdvance(ref IWorksheet worksheet, ref int currRow, string label, decimal amount, int labelColSpan, IFont font = null, bool hasTopBorder = false, bool hasBackground = false)
        {
            MergeCellsInRow(ref worksheet, ref currRow, label, 1, labelColSpan, font);
            // The label is right-aligned so that it reads next to the amount.
            worksheet.Range[currRow, 1].HorizontalAlignment = ExcelHAlign.HAlignRight;

            //add total amount in the last column, which is amounts column + 1
            int totalRowColIdx = labelColSpan + 1;
            IRange amountCell = worksheet.Range[currRow, totalRowColIdx];
            AddAmountCellToRow(ref amountCell, amount, "", font);

            //add borders or background
            IRange headerColumn = worksheet.Range[currRow, 1, currRow, totalRowColIdx];
            if (!_getCSV)
            {
                if (hasTopBorder)
                    ApplyTopBorder(ref headerColumn);

                if (hasBackground)
                    headerColumn.CellStyle.Color = System.Drawing.Color.LightBlue;
            }

            currRow++;
        }

        /// <summary>
        /// Merges the range of cells in a given row.
        /// </summary>
        /// <param name="worksheet">The worksheet to use</param>
        /// <param name="currRow">The row to use.</param>
        /// <param name="cellText">The text to add to the merged cell.</param>
        /// <param name="startCol">The start column.</param>
        /// <param name="endCol">The end column.</param>
        /// <param name="font">The font to use for the text.</param>
        private void MergeCellsInRow(ref IWorksheet worksheet, ref int currRow, string cellText, int startCol, int endCol, IFont font = null, bool hasBottomBorder = false, bool hasTopBorder = false)
        {
            IRange range = worksheet.Range[currRow, startCol, currRow, endCol];
            // The text goes in the start cell because a merged range shows only its top-left
            // value.
            range.Merge();
            worksheet.Range[currRow, startCol].Text = cellText;
            ApplyFontToRange(ref range, font);

            if (!_getCSV)
            {
                if (hasBottomBorder)
                    ApplyBottomBorder(ref range);

                if(hasTopBorder)
                    ApplyTopBorder(ref range);
            }

        }

        /// <summary>
        /// Applies Botton border to a given range
        /// </summary>
        /// <param name="cellRange">The cell to apply border</param>
        private void ApplyBottomBorder(ref IRange cellRange)
        {
            cellRange.CellStyle.Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;
        }

        /// <summary>
        /// Applies top border to a given range
        /// </summary>
        /// <param name="cellRange">The cell to apply border</param>
        private void ApplyTopBorder(ref IRange cellRange)
        {
            cellRange.CellStyle.Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
        }

        /// <summary>
        /// Apply bottom double border to a given range
        /// </summary>
        /// <param name="cellRange">The cell to apply border</param>
        private void ApplyBottomDoubleBorder(ref IRange cellRange)
        {
            cellRange.CellStyle.Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Double;
        }

        /// <summary>
        /// Apply right side border to a given range
        /// </summary>
        /// <param name="cellRange">The cell to apply border</param>
        private void ApplyRightBorder(ref IRange cellRange)
        {
            cellRange.CellStyle.Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Medium;
        }

        /// <summary>
        /// Creates a title font. (Bold with size of 14).
        /// </summary>
        /// <param name="workbook">The workbook to use.</param>
        /// <returns>Title IFont</returns>
        private IFont GetTitleFont(ref IWorkbook workbook)
        {
            // Each call creates a new font object in the workbook. Only its Bold and Size are
            // copied onto cells.
            IFont titleFont = workbook.CreateFont();
            titleFont.Bold = true;
            titleFont.Size = 14;
            return titleFont;
        }

        /// <summary>
        /// Creates a bold title font.
        /// </summary>
        /// <param name="workbook">The workbook to use.</param>
        /// <returns>Bold IFont</returns>
        private IFont GetBoldFont(ref IWorkbook workbook)
        {
            IFont boldFont = workbook.CreateFont();
            boldFont.Bold = true;
            return boldFont;
        }

        /// <summary>
        /// Sets up the cell to be formated as a number.
        /// </summary>
        /// <param name="range">The range to use.</param>
        /// <param name="cellsFormat">The formatting to use (Currency, Numeric, Float).</param>
        /// <param name="cellNumberValue">The double value to use. This value gets divided by 100 when using percents.</param>
        /// <param name="cellDecimalPlaces">The number of decimal places to format.</param>
        /// <returns>True if the cell is created, otherwise false.</returns>
        private bool SetupNumberCell(ref IRange range, string cellsFormat, double cellNumberValue, int cellDecimalPlaces = 2)
        {
            bool cellSetup = false;
            string cellNumberFormat = "#,###,###,##0";
            string cellDecimals = string.Empty;

            // A format such as "C2" or "P1" splits here into a letter and a decimal count. "P1"
            // becomes "P" with 1 decimal place. A single letter keeps the cellDecimalPlaces
            // argument. The format must not be null, because Length is read here.
            if (cellsFormat.Length > 1)
            {
                // If the suffix does not parse as an integer, 2 decimal places are used.
                cellDecimalPlaces = MesaUtilsBase.ParseInteger(cellsFormat.Substring(1), 2);
                cellsFormat = MesaUtilsBase.ParseString(cellsFormat[0]);
            }

            // A count of 0 or less adds no decimal point, so "N0" gives "#,###,###,##0" and whole
            // numbers only.
            if (cellDecimalPlaces > 0)
            {
                cellDecimals = ".";
                for (int i = 0; i < cellDecimalPlaces; i++)
                {
                    cellDecimals += "0";
                }
            }

            switch (cellsFormat)
            {
                case "C": //currency data
                    range.NumberFormat = String.Format("${0}{1}", cellNumberFormat, cellDecimals);
                    cellSetup = true;
                    break;
                case "N": //numeric data
                    range.NumberFormat = String.Format("{0}{1}", cellNumberFormat, cellDecimals);
                    cellSetup = true;
                    break;
                case "P": //percent data
                    range.NumberFormat = String.Format("0{0}%", cellDecimals);
                    cellSetup = true;
                    // The caller passes percents already multiplied by 100, so this step divides
                    // by 100 again because the Excel "%" format multiplies by 100 when it displays
                    // the value. For example, 12.5 is stored as 0.125 and shows as "12.50%" with
                    // two decimals.
                    cellNumberValue = cellNumberValue / 100;
                    break;
                case "F": //float data
                    range.NumberFormat = "General";
                    cellSetup = true;
                    break;
                // Any unknown format letter, including an empty string, still counts as set up and
                // shows as General. This means the text fallback in the callers never runs for a
                // parsed number.
                default:  //by default is the same as Float
                    range.NumberFormat = "General";
                    cellSetup = true;
                    break;
            }

            // The number is written only after NumberFormat is chosen, so the cell shows the new
            // format at once.
            if (cellSetup)
            {
                range.Number = cellNumberValue;
            }

            return cellSetup;
        }

        /// <summary>
        /// Sets up the cell to be formated as a date.
        /// </summary>
        /// <param name="range">The range to use.</param>
        /// <param name="cellDateValue">The DateTime value to use.</param>
        /// <param name="cellsFormat">The formatting to use. Reference MesaUtilities.MesaUtilsBase.Formats.FormatDateTime.String (lower and uppercase are considered).</param>
        /// <returns>True if the cell is created, otherwise false.</returns>
        private bool SetupDateCell(ref IRange range, DateTime cellDateValue, string cellsFormat)
        {
            bool cellSetup = false;

            // Only the eight listed .NET standard format letters map to Excel formats. Any other
            // value, including null, returns false so that the caller writes text.
            switch (cellsFormat)
            {
                case "d": // Format String 'd'. Date (Short). Example: 12/27/1992
                    range.NumberFormat = "m/d/yyyy";
                    cellSetup = true;
                    break;
                case "D": // Format String 'D'. Date (Long). Example: Sunday, December 27, 1992
                    range.NumberFormat = "dddd, mmmm d, yyyy";
                    cellSetup = true;
                    break;
                case "f": // Format String 'f'. Full Date/Time (Short). Example: Sunday, December 27, 1992 3:22 PM
                    range.NumberFormat = "dddd, mmmm d, yyyy h:mm AM/PM";
                    cellSetup = true;
                    break;
                case "F": // Format String 'F'. Full Date/Time (Long). Example: Sunday, December 27, 1992 3:22:07 PM
                    range.NumberFormat = "dddd, mmmm d, yyyy h:mm:ss AM/PM";
                    cellSetup = true;
                    break;
                case "g": // Format String 'g'. General Date/Time (Short). Example: 12/27/1992 3:22 PM
                    range.NumberFormat = "m/d/yyyy h:mm AM/PM";
                    cellSetup = true;
                    break;
                case "G": // Format String 'G'. General Date/Time (Long). Example: 12/27/1992 3:22:07 PM
                    range.NumberFormat = "m/d/yyyy h:mm:ss AM/PM";
                    cellSetup = true;
                    break;
                case "t": // Format String 't'. Time (Short). Example: 3:22 PM
                    range.NumberFormat = "h:mm AM/PM";
                    cellSetup = true;
                    break;
                case "T": // Format String 'T'. Time (Long). Example: 3:22:07 PM
                    range.NumberFormat = "h:mm:ss AM/PM";
                    cellSetup = true;
                    break;
            }

            if (cellSetup)
            {
                range.DateTime = cellDateValue;
            }

            return cellSetup;
        }

        /// <summary>
        /// Helper method to add amount cell to a row.
        /// </summary>
        /// <param name="amountCell">The cell that will have amount added to it.</param>
        /// <param name="amount">The string of amount to add.</param>
        /// <param name="defaultValue">The default value to add if not amount is given.</param>
        /// <param name="font">The font to use when adding the amount.</param>
        /// <param name="format">The format type to use when adding the amount.</param>
        private void AddAmountCellToRow(ref IRange amountCell, string amount, string defaultValue = "", IFont font = null, string format = "C")
        {
            bool isNumber = false;
            // A string that does not parse as a number is written as text, using defaultValue when
            // given and the raw string otherwise.
            double amountStrAsDouble = MesaUtilsBase.ParseDouble(amount, out isNumber);
            bool isSetup = false;

            if (isNumber)
            {
                isSetup = SetupNumberCell(ref amountCell, format, amountStrAsDouble);
            }

            if (!isSetup)
            {
                amountCell.Text = String.IsNullOrEmpty(defaultValue) ? amount : defaultValue;
            }

            ApplyFontToRange(ref amountCell, font);
        }

        /// <summary>
        /// Helper method to add amount cell to a row.
        /// </summary>
        /// <param name="amountCell">The cell that will have amount added to it.</param>
        /// <param name="amount">The decimal of amount to add.</param>
        /// <param name="defaultValue">The default value to add if not amount is given.</param>
        /// <param name="font">The font to use when adding the amount.</param>
        /// <param name="format">The format type to use when adding the amount.</param>
        private void AddAmountCellToRow(ref IRange amountCell, decimal amount, string defaultValue = "", IFont font = null, string format = "C")
        {
            bool isNumber = false;
            // Through the percent path, a value of 25 shows as 25.00% with the default two
            // decimals.
            double amountAsDouble = MesaUtilsBase.ParseDouble(amount, out isNumber);

            bool isSetup = false;

            if (isNumber)
            {
                isSetup = SetupNumberCell(ref amountCell, format, amountAsDouble);
            }

            if (!isSetup)
            {
                // This fallback writes the decimal as text with the same format letter as a .NET
                // format string.
                amountCell.Text = String.IsNullOrEmpty(defaultValue) ? amount.ToString(format) : defaultValue;
            }

            ApplyFontToRange(ref amountCell, font);
        }

        /// <summary>
        /// Helper method to add date cell to a row.
        /// </summary>
        /// <param name="dateCell">The cell that will have date added to it.</param>
        /// <param name="date">The string of date to add.</param>
        /// <param name="dateFormat">The format type to use when adding the date.</param>
        /// <param name="font">The font to use when adding the amount.</param>
        private void AddDateCellToRow(ref IRange dateCell, string date, string dateFormat, IFont font = null)
        {
            bool isDate = false;
            // A date string that fails to parse, or a format that SetupDateCell does not handle,
            // leaves the original string as text.
            DateTime dateToShow = MesaUtilsBase.ParseDate(date, ref isDate);
            bool isSetup = false;

            if (isDate)
            {
                isSetup = SetupDateCell(ref dateCell, dateToShow, dateFormat);
            }

            if (!isSetup)
            {
                dateCell.Text = date;
            }

            ApplyFontToRange(ref dateCell, font);
        }

        /// <summary>
        /// Apply font to a range
        /// </summary>
        /// <param name="range">The Excel Ramge to apply font</param>
        /// <param name="font">The font to apply (based on Mesa util font)</param>
        private void ApplyFontToRange(ref IRange range, IFont font)
        {
            // CSV output ignores fonts, and a null font leaves the cell style unchanged.
            if (!_getCSV)
            {
                if (font != null)
                {
                    range.CellStyle.Font.Bold = font.Bold;
                    range.CellStyle.Font.Size = font.Size;
                }
            }
        }

        /// <summary>
        /// Saves the workbook to the memory stream passed.
        /// </summary>
        /// <param name="memoryStream">Memory stream to write to.</param>
        /// <param name="excelEngine">The engine that will create the workbook.</param>
        /// <param name="workbook">The workbook with our data on it.</param>
        /// <param name="worksheet">THe worksheet with our data on it.</param>
        private void ConcludeWorkbook(ref MemoryStream memoryStream, ref ExcelEngine excelEngine, ref IWorkbook workbook, ref IWorksheet worksheet)
        {
            if (_getCSV)
            {
                // CSV files are written as UTF-8 without a byte order mark, so characters outside
                // ASCII are kept. Only the single worksheet is saved.
                worksheet.SaveAs(memoryStream, ",", new UTF8Encoding(false));
            }
            else
            {
                // Autofit runs last, after all cells are filled, so widths and heights fit the
                // final content.
                worksheet.UsedRange.AutofitColumns();
                worksheet.UsedRange.AutofitRows();
                workbook.SaveAs(memoryStream);
            }

            // The workbook is closed and the engine disposed after saving, so the stream passed in
            // holds the only copy of the output.
            workbook.Close();
            //dispose of excel services
            excelEngine.Dispose();
        }


        /// <summary>
        /// Prepare object to be sent to user
        /// </summary>
        /// <param name="contentType">The file content type.</param>
        /// <param name="fileExt">The file extension.</param>
        private void PrepareDownloadDetails(out string contentType, out string fileExt)
        {
            // The content type and extension must match how ConcludeWorkbook saves for the same
            // _getCSV flag.
            if (_getCSV)
            {
                contentType = CSVContentType;
                fileExt = CSVFileExt;
            }
            else
            {
                contentType = ExcelContentType;
                fileExt = ExcelFileExt;
            }
        }
    }
}

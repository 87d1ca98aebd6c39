/*
 * Holds hand-written doubles for the desktop tests. The formula view only holds a formula and a
 * field list for the presenter to read. The wizard view records the last enabled state and text of
 * each button by name, and whether it was closed. The chart model and the retriever data access
 * return small tables built in memory, and the data access also records its calls so tests can
 * check the paging. Most members the tests do not call throw NotSupportedException, so an
 * unexpected call fails the test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CBMailMerge;
using FindObject;
using GartaTec;
using Mesa;
using MesaUtilities;

namespace Desktop.Tests
{
    // Test doubles that implement the product's own view and data-access interfaces.
    internal class FakeFormulaView : IFormulaEditorView
    {
        public List<FormulaField> Fields { get; } = new List<FormulaField>();
        public string Formula { get; set; }
        public void LoadView() { }
        /// <summary>
        /// Rethrowing turns any error the presenter reports into a test failure instead of hiding
        /// it.
        /// </summary>
        public void DisplayError(Exception ex) { throw ex; }
    }

    internal class FakeWizardView : IMailMergeWizardView, ISourceView, ITemplatesView, ITargetView, ICommitView, IProgressView
    {
        /// <summary>
        /// Keyed by button name; a later call for the same button overwrites the earlier value, and
        /// reading a button never set throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, bool> Enabled = new Dictionary<string, bool>();
        public Dictionary<string, string> Texts = new Dictionary<string, string>();
        public bool Closed, MailSettingsEnabled;

        /// <summary>
        /// Always reports success, so wizard navigation is never blocked by the view.
        /// </summary>
        public bool MoveWizard(string page) { return true; }
        public void CloseWizard() { Closed = true; }
        public void EnableNavButton(string button, bool enable) { Enabled[button] = enable; }
        public void ShowNavButton(string button, bool show) { }
        public void SetNavButtonText(string button, string text) { Texts[button] = text; }
        public string ViewName { get { return "MailMerge"; } }
        public void LoadObjectTypes(List<ObjectTypeInfo> objectTypes, int defaultTo) { }
        public bool HidePublicTemplates { get; set; }
        public MergeTemplateInfo SelectedTemplate { get { return null; } }
        public void ShowNoTemplatesMessage(bool show, string message) { }
        public void ClearTemplates() { }
        public void LoadTemplatesInfo(string section, List<MergeTemplateInfo> templates) { }
        public void DisplayTemplateEditor(object api, int templateId) { }
        public void PageValidated(bool valid) { }
        /// <summary>
        /// Every yes/no prompt is answered no.
        /// </summary>
        public bool PromptYesNo(string message) { return false; }
        public string Subject { get; set; }
        public string SenderName { get; set; }
        public string SenderEmail { get; set; }
        public string RecipientNameField { get; set; }
        public string RecipientEmailField { get; set; }
        public string FieldIdMail { get; set; }
        public string FieldIdName { get; set; }
        public void MailEnabledOnServer(bool enabled) { }
        public void UpdateTarget(Target target) { }
        public void EnableMailSettings(bool enable) { MailSettingsEnabled = enable; }
        public void LoadSubject(int objectType, string subject) { }
        public void LoadSenderInformation(string senderEmail, string senderName) { }
        public void LoadNameFields(List<Field> fields) { }
        public void LoadMailFields(List<Field> fields) { }
        public void UpdateSummary(SummaryList summary) { }
        public void ShowBusyIndicator(bool show, string message) { }
        public void UpdateTotalRecords(int total) { }
        public void UpdateProcessedRecords(string message, int processed) { }
        public void UpdateResults(ResultsList results) { }
        public void SetErrorText(string error) { }
        public void OpenFileAndCloseWizard(string fileName) { }
    }

    internal class FakeChartModel : IChartModel
    {
        public DataTable GetChartDataById(Guid chartId, out string chartName, out string chartXml, out bool canEdit)
        {
            // The name is built from the id, so a test can tell which chart the data was loaded
            // into.
            chartName = "Sales " + chartId;
            chartXml = "<chart/>";
            canEdit = true;
            var table = new DataTable();
            table.Columns.Add("month");
            table.Columns.Add("total", typeof(double));
            table.Rows.Add("Jan", 12.5);
            return table;
        }
        public DataTable GetChartData(MesaChartSettings chartSettings) { throw new NotSupportedException(); }
        public Guid AddChart(string chartName) { throw new NotSupportedException(); }
        public void SaveChart(Guid chartId, string chartName, string chartXml) { throw new NotSupportedException(); }
        public Guid GetChartFindResults(MesaChartSettings settings, object categoryValue, object seriesValue) { throw new NotSupportedException(); }
        public string GetRoleName(Guid roleId) { throw new NotSupportedException(); }
    }

    // Serves a result set of `total` rows, each holding its own row number in column "n".
    internal class FakeRetrieverDataAccess : IRetrieverDataAccess
    {
        private readonly int _total;
        /// <summary>
        /// Each request's start row in call order, repeats included, so a test can see which pages
        /// were fetched and when.
        /// </summary>
        public List<int> StartRows = new List<int>();
        public int SortCalls;
        public string ItemList;

        public FakeRetrieverDataAccess(int total) { _total = total; }

        public string ReportingSortResults(Guid recordsetID, int objectType, string sortByArgs, string sortOrderArgs)
        {
            SortCalls++;
            return string.Empty;
        }

        /// <summary>
        /// Each call adds a new table to the DataSet it is given, so dsObjects must not be null.
        /// For example, with a total of 25, startRow 20 and pageSize 10, the loop adds rows 20 to
        /// 24, five rows, while rowCount is still set to 25.
        /// </summary>
        public string ReportingGetRecordset(ref Guid recordsetID, Guid objectID, int objectType, string itemList, int startRow, int pageSize,
            ref DataSet dsObjects, ref int rowCount, Guid relatedTo, string parentChain, string fromLinked, Guid filterID, Guid filterID2,
            DateTime startDate, DateTime endDate, ActiveObjects status, string sortByArgs, string sortOrderArgs)
        {
            StartRows.Add(startRow);
            // Only the item list of the latest call is kept.
            ItemList = itemList;
            var table = dsObjects.Tables.Add();
            table.Columns.Add("n", typeof(int));
            for (int i = startRow; i < Math.Min(startRow + pageSize, _total); i++)
                table.Rows.Add(i);
            // The full total is reported on every call, whatever page was asked for.
            rowCount = _total;
            return string.Empty;
        }

        public string Find(string args, string filter, int pageSize, ref Guid searchid, ref int totalPages) { throw new NotSupportedException(); }
        public string DataViewQueryRead(int queryid, List<Field> findFieldList, out List<Condition> conditions, out ActiveObjects status, out string classes) { throw new NotSupportedException(); }
        /// <summary>
        /// Returns empty instead of throwing, so clearing results at teardown succeeds.
        /// </summary>
        public string FindClearResults(Guid searchid) { return string.Empty; }
        /// <summary>
        /// Returns Guid.Empty rather than throwing, so a caller asking for its contact gets an
        /// empty id.
        /// </summary>
        public Guid GetMyContactID() { return Guid.Empty; }
        public NameGuidType MesaObjectGetNameType(Guid mesaObjId) { throw new NotSupportedException(); }
    }
}

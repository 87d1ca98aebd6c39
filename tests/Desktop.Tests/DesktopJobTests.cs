using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CBMailMerge;
using FindObject;
using GartaTec;
using Mesa;
using MesaUtilities;
using SolvoTro;
using Xunit;

namespace Desktop.Tests
{
    // One test a desktop job of JOBS.md part A that runs without a server.
    public class DesktopJobTests
    {
        // The editor turns the view's <<field>> placeholders into [An] arguments with their
        // field chains, and checks the arithmetic with the placeholders taken as 1.
        [Fact]
        public void A10_FormulaEditor_BuildsArgumentsAndValidates()
        {
            var view = new FakeFormulaView
            {
                Formula = "( <<Amount>> + <<Tax>> ) * 2",
                Fields =
                {
                    new FormulaField { FieldId = "5:12,7:3", FieldName = "Amount", Aggregate = FormulaEditorPresenter.SUM },
                    new FormulaField { FieldId = "5:14", FieldName = "Tax" },
                },
            };
            var presenter = new FormulaEditorPresenter(null, 5, 0) { View = view };

            FormulaModel model = presenter.FormulaModel;

            Assert.Equal("( [A0] + [A1] ) * 2", model.Formula);
            Assert.Equal(2, model.Arguments.Count);
            Assert.Equal("5:12,7:3", FormulaEditorPresenter.GetFieldId(presenter.GetFirstArgument()));
            Assert.Equal(FormulaEditorPresenter.SUM, model.Arguments[0].Aggregate);
            Assert.Equal("5:14", FormulaEditorPresenter.GetFieldId(presenter.GetNextArgument()));
            Assert.Null(presenter.GetNextArgument());
            Assert.Equal(string.Empty, presenter.ValidateExpression(view.Formula));
        }

        // An older wizard settings file converts into the saved-settings form: negative
        // numbers renumbered, unmapped mappings dropped, a file's folder mappings moved onto a new
        // folder object linked to it, and a link with one open end making the other top level.
        [Fact]
        public void A18_LegacyImportSettings_Convert()
        {
            var file = new ImportObject { ObjectNumber = 3, ObjectType = (int)MesaUtilities.ObjectType.File };
            file.FieldMappings.Add(Map("Name", (int)MesaUtilities.ObjectType.File));
            file.FieldMappings.Add(Map("Path", (int)MesaUtilities.ObjectType.Folder));
            file.FieldMappings.Add(new FieldMap { DisplayName = "unmapped" });
            var contact = new ImportObject { ObjectNumber = -1, ObjectType = ContactFields.ObjectType };
            var company = new ImportObject { ObjectNumber = 5, ObjectType = 3 };
            var legacy = new ImportWizard_Settings
            {
                Name = "old",
                List_ImportObjects = new List<ImportObject> { file, contact, company },
                List_ObjectLinks = new List<ObjectLink>
                {
                    new ObjectLink { Object1 = contact, Object2 = company },
                    new ObjectLink { Object1 = company, Object2 = new ImportObject() },
                },
            };

            var settings = new ImportSettingsFile(legacy);

            Assert.Equal(new[] { 3, 4, 5, 6 }, settings.FullObjectList.Select(o => o.ObjectNumber));
            Assert.Equal(UploadFileType.Attachment, settings.TypeOfImport);
            Assert.Equal("Name", settings.FullObjectList[0].FieldMappings.Single().SourceField.Field);
            ImportObjectNew folder = settings.FullObjectList[3];
            Assert.Equal((int)MesaUtilities.ObjectType.Folder, folder.ObjectType);
            Assert.Equal("Path", folder.FieldMappings.Single().SourceField.Field);
            Assert.Contains(settings.LinkList, l => l.Equals(4, 5));
            Assert.Contains(settings.LinkList, l => l.Equals(3, 6));
            Assert.Equal(new[] { 5 }, settings.TopLevelObjects);
            Assert.Equal(6, settings.HighestObjectNumber);
        }

        private static FieldMap Map(string column, int objectType)
        {
            return new FieldMap { ObjectType = objectType, SourceField = new FieldExpression { Field = column } };
        }

        // The audit log filter is stored as comma separated args and read back the same.
        [Fact]
        public void A7_AuditLogFilter_ArgsRoundTrip()
        {
            var user = Guid.NewGuid();
            var saved = new AuditLogFilter
            {
                User = user, DateRange = DateRange.Custom,
                CustomDateUnit = DateUnits.Weeks, CustomDateAmount = 10, CustomDateDirection = CustomDateDirection.Next,
            };
            var loaded = new AuditLogFilter();
            loaded.FromArgs(saved.ToArgs());

            Assert.Equal(user, loaded.User);
            Assert.Equal(DateRange.Custom, loaded.DateRange);
            Assert.Equal(DateUnits.Weeks, loaded.CustomDateUnit);
            Assert.Equal(10, loaded.CustomDateAmount);
            Assert.Equal(CustomDateDirection.Next, loaded.CustomDateDirection);
            Assert.True(loaded.StartDate > DateTime.Now.AddDays(-1) && loaded.EndDate > DateTime.Now.AddDays(60));
        }

        // The mail merge wizard drives the buttons from the target page and the merge state.
        [Fact]
        public void A11_MailMergeWizard_TargetAndMergeButtons()
        {
            var view = new FakeWizardView();
            var wizard = new WizardPresenter(view);

            wizard.TargetChanged(Target.Email);
            Assert.True(view.MailSettingsEnabled);
            wizard.MergeRunning();
            Assert.True(view.Enabled["SendToBackgnd"] && view.Enabled["CancelMerge"]);
            Assert.False(view.Enabled["Cancel"] || view.Enabled["Back"]);

            wizard.TargetChanged(Target.HTMLDoc);
            Assert.False(view.MailSettingsEnabled);
            wizard.MergeRunning();
            Assert.False(view.Enabled["SendToBackgnd"]);

            wizard.MergeFinished(false);
            Assert.True(view.Enabled["Back"] && view.Enabled["Cancel"]);
            Assert.False(view.Enabled["Next"] || view.Enabled["CancelMerge"]);
            Assert.Equal("Next", view.Texts["Next"]);

            wizard.Cancel();
            Assert.True(view.Closed);
        }

        // A chart page gives each chart its action menu and reloads the charts' data.
        [Fact]
        public void A14_ChartPage_MenuAndReload()
        {
            var page = new ChartPageHelper(null, null, null, false, true);
            var model = new FakeChartModel();
            page.Presenter = new ChartPagePresenter(page, model, null);
            var chart = new ChartView { ChartId = Guid.NewGuid() };
            page.AddChart(chart);

            var entries = chart.ContextMenuStrip.Items.Cast<ToolStripItem>()
                .Select(i => i is ToolStripSeparator ? "-" : ((ChartActionType)i.Tag).ToString());
            Assert.Equal("Customize Find - Maximize Print ListItems - ShowValueLabels HideGroup ShowHiddenGroups - RemoveFromPage",
                string.Join(" ", entries));
            Assert.Same(chart, chart.ContextMenuStrip.Tag);
            Assert.False(page.CanListFindResults());

            page.ReloadCharts();
            DateTime until = DateTime.Now.AddSeconds(10);
            while (chart.ChartDataTable == null && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.Equal("Sales " + chart.ChartId, chart.ChartName);
            Assert.True(chart.CanShowValues() && chart.CanEdit);
            Assert.False(chart.IsDead);
        }

        // The virtual recordset pages rows in from the data access layer as the grid reads.
        [Fact]
        public void A3_VirtualRecordset_PagesRowsOnDemand()
        {
            var access = new FakeRetrieverDataAccess(25);
            var fields = new List<ReportField> { new ReportField("Name", typeof(string), 3, -1, 1026, null) };
            var rs = new VirtualRecordset(access, 3, fields, -1, null, Guid.Empty, Guid.NewGuid(), Guid.Empty,
                string.Empty, string.Empty, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MinValue,
                ActiveObjects.Both, "sort", "asc") { PageSize = 10 };
            rs.Initialize();

            Assert.Equal(25, rs.Count);
            Assert.Equal(new[] { 0, 10 }, access.StartRows);
            Assert.Equal(22, ((DataRow)rs[22])["n"]);
            Assert.Equal(12, ((DataRow)rs[12])["n"]);
            Assert.Equal(3, ((DataRow)rs[3])["n"]);
            Assert.Equal(new[] { 0, 10, 20, 0 }, access.StartRows);
            Assert.Equal(1, access.SortCalls);
            Assert.Equal("3,-1,1026;3,-1,0;", access.ItemList);
        }

        // Choose columns lists the saved columns first, checked, in their saved order.
        [Fact]
        public void A3_ChooseColumns_SavedColumnsFirst()
        {
            var a = Field(3, 1026, "Alpha");
            var b = Field(3, 1027, "Beta");
            var c = Field(3, 1028, "Gamma");
            var saved = new Dictionary<string, TabularViewColumnDetail>
            {
                { c.Key, new TabularViewColumnDetail(3, 3, -1, 1028, string.Empty, 0, false, 4) },
                { a.Key, new TabularViewColumnDetail(3, 3, -1, 1026, string.Empty, 1, false, 0) },
            };
            var info = new TabularViewInfo(TabularViewType.RelatedTab, 3);
            using (var dialog = new TabularViewChooseColumns(null, info, new List<ReportField> { c, b, a },
                Mesa.MesaApi.TabularViewSize.Small, saved, false, string.Empty, string.Empty, string.Empty))
            {
                dialog.Show();
                var result = new Dictionary<string, TabularViewColumnDetail>();
                dialog.GetColumnDetail(result);

                Assert.Equal(new[] { c.Key, a.Key }, result.Values.OrderBy(d => d.Position).Select(d => d.Key));
                Assert.Equal(4, result[c.Key].Format);
                Assert.Equal("Choose Columns - Condensed View", dialog.Text);
            }
        }

        internal static ReportField Field(int objectType, int itemType, string name)
        {
            return new ReportField(new Field { ObjectType = objectType, ItemType = itemType, DisplayAs = name });
        }

        // A7: the audit and deleted-items logs page through the virtual grid cache. A second page
        // shorter than the count (entries purged since the count) answers its missing rows as
        // empty instead of fetching the same page again and again.
        [Fact]
        public void A7_VirtualGridPageCache_ShortPageIsNotFetchedAgain()
        {
            var retriever = new ShortPageRetriever(count: 8, rowsOnPage: new[] { 4, 1 });
            var cache = new VirtualGridPageCache(retriever, 4);

            DataRow row;
            Assert.True(cache.RetrieveElement(4, out row));
            Assert.Equal(4, row["n"]);
            Assert.True(cache.RetrieveElement(6, out row));
            Assert.Null(row);
            Assert.Equal(new[] { 0, 4 }, retriever.LowerBoundaries);
        }

        // A7: pages read one after another on the UI thread once the first two are in load on
        // the background worker and come back, although the UI thread waits and pumps no messages.
        [Fact]
        public void A7_VirtualGridPageRetriever_BackgroundPagesReturnToWaitingUiThread()
        {
            Type type = typeof(VirtualGridPageCache).Assembly.GetType("SolvoTro.VirtualGridPageRetriever");
            var retriever = (IVirtualGridPageRetriever)Activator.CreateInstance(type,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new object[] { null, null, Guid.NewGuid(), 1200 }, null);
            retriever.LoadOnBackgnd = true;

            bool returned = false;
            var ui = new System.Threading.Thread(() =>
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                retriever.SupplyPageOfData(1000, 500);
                retriever.SupplyPageOfData(1500, 500);
                returned = true;
            }) { IsBackground = true };
            ui.SetApartmentState(System.Threading.ApartmentState.STA);
            ui.Start();

            Assert.True(ui.Join(TimeSpan.FromSeconds(20)));
            Assert.True(returned);
        }

        private class ShortPageRetriever : IVirtualGridPageRetriever
        {
            private readonly int _count;
            private readonly int[] _rowsOnPage;
            public List<int> LowerBoundaries = new List<int>();

            public ShortPageRetriever(int count, int[] rowsOnPage) { _count = count; _rowsOnPage = rowsOnPage; }

            public int Count { get { return _count; } }
            public Guid ResultsID { get { return Guid.Empty; } }
            public bool LoadOnBackgnd { get; set; }
            public bool IsClosePending { get { return false; } }
            public void Close() { }

            public DataTable SupplyPageOfData(int lowerPageBoundary, int rowsPerPage)
            {
                LowerBoundaries.Add(lowerPageBoundary);
                // The same page asked again and again is refused after a few times, so a fetch
                // loop ends in the cache's handler rather than overflowing the stack.
                if (LowerBoundaries.Count > 5)
                    throw new InvalidOperationException("page " + lowerPageBoundary + " fetched again");
                var table = new DataTable();
                table.Columns.Add("n", typeof(int));
                for (int i = 0; i < _rowsOnPage[lowerPageBoundary / rowsPerPage]; i++)
                    table.Rows.Add(lowerPageBoundary + i);
                return table;
            }
        }

        // A7: a second cache with another page size leaves the first one's rows where they were.
        [Fact]
        public void A7_VirtualGridPageCache_KeepsItsOwnPageSize()
        {
            var cache = new VirtualGridPageCache(new ShortPageRetriever(count: 12, rowsOnPage: new[] { 4, 4, 4 }), 4);
            new VirtualGridPageCache(new ShortPageRetriever(count: 6, rowsOnPage: new[] { 3, 3 }), 3);

            DataRow row;
            Assert.True(cache.RetrieveElement(5, out row));
            Assert.Equal(5, row["n"]);
            Assert.True(cache.RetrieveElement(9, out row));
            Assert.Equal(9, row["n"]);
        }

        // A6: the data view's field grid asks for an address row's data on every paint; each
        // answer shows the one icon made for address rows, not a new native icon.
        [Fact]
        public void A6_DataViewForm_AddressRowsShareOneIcon()
        {
            var table = new DataTable();
            table.Columns.Add("ctrltype", typeof(int));
            table.Rows.Add(SchemaItem.MESA_CTRL_TYPE_ADDRESS);
            using (var form = new DataViewForm(new MesaApiUi()))
            {
                var grid = (Infralution.Controls.VirtualTree.VirtualTree)form.Controls.Find("_vrtFields", true).Single();
                // The grid lists the form's fields of the selected tree node.
                var fields = new List<Field> { new Field(table.Rows[0]) };
                typeof(DataViewForm).GetField("_fields", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(form, fields);
                grid.DataSource = fields;
                var rowData = grid.GetType().GetMethod("GetRowDataFor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                Func<System.Drawing.Icon> icon = () => ((Infralution.Controls.VirtualTree.RowData)rowData.Invoke(grid, new object[] { grid.GetRow(1) })).Icon;
                System.Drawing.Icon first = icon();
                Assert.NotNull(first);
                Assert.Same(first, icon());
            }
        }
    }
}

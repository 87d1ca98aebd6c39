/*
 * Drives the administrator's tools end to end. Each test builds its own MesaApiUi and logs in as
 * admin with LoginTests.Login. It then changes something through an API call or through a shown
 * WinForms dialog, and reads the result back through the API or an ItemsModel to check that it was
 * stored. Dialogs are driven by clicking their buttons, setting their controls or invoking
 * protected mouse handlers through reflection, and they are disposed by using blocks before the
 * checks. DataView is the shared reader of the contact type's data view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FindObject;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinListView;
using Infralution.Controls.VirtualTree;
using Mesa;
using MesaUtilities;
using PrivaNo;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// The administrator's tools against the server stand-in: a data view saved and reset the way
    /// DataViewForm does it, a formula written in FormulaEditorView for a field and recalculated
    /// with its progress (and on an item's save), the audit and deleted-items logs read the way their presenters page
    /// them, the audit log's retention setting and purge the way AuditLogSettingsPresenter
    /// sends them, and a mobile form's field order changed in Mobile Layout Options.
    /// </summary>
    public class AdminToolsTests : StandInTest
    {
        /// <summary>
        /// Contact object type; the tree chain "[4]" and field ids such as "[4],1079" used in these
        /// tests are built from the same number.
        /// </summary>
        private const int ContactType = 4;
        private const int JobTitleItem = 1046;
        /// <summary>
        /// Contact that the audit test edits and keeps in the merge; its Job Title is expected to
        /// read "Director" before the edit.
        /// </summary>
        private static readonly Guid Ada = new Guid("3c0a1b2d-0000-4000-8000-000000000401");
        /// <summary>
        /// Second contact, merged into the first; the merge removes it, so its name is the one row
        /// expected in the deleted-items log.
        /// </summary>
        private static readonly Guid Carl = new Guid("3c0a1b2d-0000-4000-8000-000000000402");
        /// <summary>
        /// Billing code type with its Price and Product Type fields; the formula test writes Price
        /// as Product Type times 300.
        /// </summary>
        private const int BillingCodeType = 31, PriceItem = 3102, ProductTypeItem = 3106;
        /// <summary>
        /// Billing code item whose Price is read; the checks imply its Product Type starts at 1 (1
        /// × 300 = 300) and is then saved as 5 (5 × 300 = 1500).
        /// </summary>
        private static readonly Guid LegalServices = new Guid("3c0a1b2d-0000-4000-8000-000000003101");

        /// <summary>
        /// Reads the contact type's data view, fails the test on any non-empty error string, and
        /// turns each row of the first table into a Field; isDefault reports whether no custom view
        /// is saved.
        /// </summary>
        private static List<Field> DataView(MesaApiUi api, out bool isDefault)
        {
            DataSet ds = new DataSet();
            isDefault = false;
            Assert.Equal(string.Empty, api.DataViewGet(ContactType, ref ds, ref isDefault));
            // Only Tables[0] is read, and each row goes through the Field(DataRow) constructor so
            // later checks can compare fields by FullFieldId.
            return ds.Tables[0].Rows.Cast<DataRow>().Select(r => new Field(r)).ToList();
        }

        /// <summary>
        /// Removes one field from the default view, saves, checks the saved view is one field
        /// shorter and no longer default, then clears it back to the default.
        /// </summary>
        [Fact]
        public void ASavedDataViewLeavesOutTheRemovedField()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            bool isDefault;
            List<Field> fields = DataView(api, out isDefault);
            // No view has been saved yet, so the default field list comes back.
            Assert.True(isDefault);
            // The type's own fields hang under the type's node, so the form's tree has a root.
            Assert.All(fields, f => Assert.Equal("[4]", f.TreeChain));
            // The Address field opens to its parts, the fields of its lookup type (DataViewForm.GetAddressFields).
            List<Field> parts = new List<Field>();
            // The Address field's LookupType names the type whose fields are listed as its parts;
            // parts is filled by reference.
            api.DataViewGetObjectFields(ContactType, fields.Single(f => f.CtrlType == SchemaItem.MESA_CTRL_TYPE_ADDRESS).LookupType, "[4],1023", ref parts);
            Assert.Contains(parts, f => f.Label == "City");

            // Only the changed field is sent: DataViewSave takes a list of edits, and EditorState
            // Delete marks this one for removal.
            Field removed = fields[0];
            removed.EditorState = Field.EditingState.Delete;
            Assert.Equal(string.Empty, api.DataViewSave(ContactType, new List<Field> { removed }));

            // Saving makes the view custom, so isDefault turns false; with 10 default fields, for
            // example, the saved view holds 9.
            List<Field> saved = DataView(api, out isDefault);
            Assert.False(isDefault);
            Assert.Equal(fields.Count - 1, saved.Count);
            Assert.DoesNotContain(saved, f => f.FullFieldId == removed.FullFieldId);

            // Reset: the type's data view is its default fields again.
            Assert.Equal(string.Empty, api.DataViewClear(ContactType));
            // After DataViewClear the count matches the first read again and the view is reported
            // as default.
            Assert.Equal(fields.Count, DataView(api, out isDefault).Count);
            Assert.True(isDefault);
        }

        /// <summary>
        /// Writes Price = Product Type * 300 in the editor, checks that it persists across
        /// reopening, then checks that the item's Price follows its Product Type: 300 at first,
        /// 1500 after Product Type is saved as 5.
        /// </summary>
        [Fact]
        public void AFormulaWrittenInTheEditorIsComputedIntoItsFieldAndOnEachSave()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            string formula;
            // Tools > Formula for the billing codes' Price: Fields... offers the type's other numeric field.
            using (FormulaEditorView view = new FormulaEditorView(new FormulaEditorPresenter(api, BillingCodeType, PriceItem)))
            {
                view.Show();
                view.Controls.OfType<Button>().Single(b => b.Text == "Fields...").PerformClick();
                FormulaEditorFieldsView fields = Application.OpenForms.OfType<FormulaEditorFieldsView>().Single();
                // Single asserts that the Fields... dialog offers exactly one field, and that
                // item's Value is the Field itself.
                Field productType = (Field)((UltraListView)fields.Controls.Find("cbFields", true).Single()).Items.Cast<UltraListViewItem>().Single().Value;
                Assert.Equal(ProductTypeItem, productType.ItemType);
                // The field dialog is closed before the formula box is edited.
                fields.Close();

                // The field picked, then the operator, then the number typed.
                FormulaTextBox box = (FormulaTextBox)view.Controls.Find("txtFormula", true).Single();
                // box.Text is later compared as a whole, so the order of these three inserts fixes
                // the saved formula text.
                box.InsertField(productType.SimpleFieldID, productType.FullLabel);
                box.InsertOperator(new FormulaOperator { Symbol = "*" });
                // Setting SelectedText types at the caret, after the operator.
                box.SelectedText = "300";
                // The formula must validate before OK is pressed, or the save check below would
                // not show what it is meant to.
                Assert.True(view.ValidateFormula());
                // OK saves the formula and shows the recalculation's progress until it is done.
                ((Button)view.AcceptButton).PerformClick();
                // A DialogResult of OK shows the save went through.
                Assert.Equal(DialogResult.OK, view.DialogResult);
                // Read inside the using block, before the view is disposed, so it can be compared
                // after reopening.
                formula = box.Text;
            }
            // Opened again, the editor shows the saved formula.
            using (FormulaEditorView view = new FormulaEditorView(new FormulaEditorPresenter(api, BillingCodeType, PriceItem)))
            {
                view.Show();
                Assert.Equal(formula, view.Controls.Find("txtFormula", true).Single().Text);
            }

            // The model is initialized with the logged-in api before any item is loaded into it.
            ItemsModel model = new ItemsModel();
            model.Initialize(api);
            model.GetDataWait(LegalServices);
            Assert.Equal(300m, Convert.ToDecimal(model.GetValue(PriceItem)));

            // The item's Product Type saved in its form: the server computes the formula on it again.
            Assert.True(model.Save(new Dictionary<string, object> { { "[31],3106", 5 } }));
            // The item is loaded again so that the value computed by the server on save is what
            // gets read.
            model.GetDataWait(LegalServices);
            Assert.Equal(1500m, Convert.ToDecimal(model.GetValue(PriceItem)));
        }

        /// <summary>
        /// Edits a field and merges two contacts as the logged-in user, then reads both the change
        /// log and the deleted-items log filtered to that user.
        /// </summary>
        [Fact]
        public void ChangesAndDeletionsAreLoggedUnderTheUser()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            Guid me = api.MyInformation.UserId;
            // Changes Job Title from "Director" (the old value checked below) to "Partner".
            api.SetFieldValues(Ada.ToString(), ContactType, 0, JobTitleItem, "Partner");
            LookupData merged = new LookupData();
            merged.Add(Ada, ContactType, "Ada Baker", 0);
            merged.Add(Carl, ContactType, "Carl Dunn", 0);
            // The merge keeps the first entry and removes the second; the returned item is checked
            // to be the kept one.
            Assert.Equal(Ada, api.MergeObjects(true, ref merged).GuidId);

            int count;
            // Returns an id for the filtered log that the page calls read, with the number of rows
            // in count.
            Guid changes = api.AuditLogFilterLog(Guid.Empty, me, -1, DateTime.MinValue, DateTime.MaxValue, new List<AuditLogSortCriteria>(), out count);
            // Page 1 with 10 rows; Single asserts exactly one change has the new text.
            DataRow change = api.AuditLogGetLogPage(changes, 1, 10).Rows.Cast<DataRow>().Single(r => (string)r["newvaluetext"] == "Partner");
            Assert.Equal("Director", change["oldvaluetext"]);
            Guid deletions = api.AuditLogFilterDeleteLog(me, -1, DateTime.MinValue, DateTime.MaxValue, new List<AuditLogSortCriteria>(), out count);
            // Only the merge removed an item, so exactly one deletion is logged.
            Assert.Equal(1, count);
            Assert.Equal("Carl Dunn", api.AuditLogGetDeleteLogPage(deletions, 1, 10).Rows[0]["name"]);
        }

        [Fact]
        public void AuditLogRetentionIsKeptAndPurgeEmptiesTheLog()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            // The retention is sent as "2" with the month unit's integer as the second value, the
            // same shape GetServerSetting hands back through units.
            api.SetServerSetting("AuditLogTrackTimeSpan", "2", ((int)DateUnits.Months).ToString(), string.Empty);
            string units, unused;
            Assert.Equal("2", api.GetServerSetting("AuditLogTrackTimeSpan", out units, out unused));
            Assert.Equal(((int)DateUnits.Months).ToString(), units);

            int count;
            api.AuditLogFilterLog(Guid.Empty, Guid.Empty, -1, DateTime.MinValue, DateTime.MaxValue, new List<AuditLogSortCriteria>(), out count);
            // The log is checked to be non-empty first, so the zero after the purge shows rows
            // were removed.
            Assert.True(count > 0);
            // With DateTime.MinValue as the argument, the later count of 0 expects every row to be
            // gone.
            api.AuditLogClearLog(DateTime.MinValue);
            api.AuditLogFilterLog(Guid.Empty, Guid.Empty, -1, DateTime.MinValue, DateTime.MaxValue, new List<AuditLogSortCriteria>(), out count);
            Assert.Equal(0, count);
        }

        /// <summary>
        /// Seeds a mobile form with two fields, moves the second above the first in the options
        /// dialog, and checks the reversed order is stored.
        /// </summary>
        [Fact]
        public void AMobileFormFieldMovedAboveAnotherIsSavedInItsNewPlace()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            // Two contact fields in a known order, as "type:item" ids.
            CBFieldCollection fields = new CBFieldCollection { new CBFieldData { FieldID = "4:1078" }, new CBFieldData { FieldID = "4:1079" } };
            Assert.Equal(string.Empty, api.MobileFormUpdate(Guid.Empty, ContactType, fields));
            // Tools > Mobile Layout Options > Form Fields: the second shown field moved up, then OK.
            using (SolvoTro.MobileLayout.OptionsView options = new SolvoTro.MobileLayout.OptionsView(api))
            {
                options.Show();
                options.DisplayView(SolvoTro.MobileLayout.OptionsPresenter.VIEW_FORM);
                // DisplayView switches the panel, and the one visible child of viewPanel is the
                // form-fields view.
                Control view = options.Controls.Find("viewPanel", true).Single().Controls.Cast<Control>().Single(c => c.Visible);
                ((ListView)view.Controls.Find("listView", true).Single()).Items[1].Selected = true;
                ((Button)view.Controls.Find("buttonMoveUp", true).Single()).PerformClick();
                ((Button)options.Controls.Find("btnOK", true).Single()).PerformClick();
            }
            CBFieldCollection read = new CBFieldCollection();
            Assert.Equal(string.Empty, api.MobileFormRead(Guid.Empty, ContactType, ref read));
            // The order is reversed, so the move and OK were saved.
            Assert.Equal(new[] { "4:1079", "4:1078" }, read.Select(f => f.FieldID));
        }

        /// <summary>
        /// Creates three opportunities under a lead, saves a stored query Status = Open, then
        /// builds a Sum rollup limited to that query into the lead's field: 1000 + 1400 = 2400,
        /// with the won 900 left out.
        /// </summary>
        [Fact]
        public void ARollupLimitedToAStoredQueryAggregatesOnlyTheItemsItSelects()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            Guid lead = new Guid("3c0a1b2d-0000-4000-8000-000000004301");
            // The lead's opportunities: two open (1000 + 1400) and one won (900).
            foreach (string[] opportunity in new[] { new[] { "1000", "Open" }, new[] { "1400", "Open" }, new[] { "900", "Won" } })
            {
                Guid id = Guid.Empty;
                // Inserts an item of type 6 and relates it to the lead of type 43 in one call; id
                // comes back by reference.
                Assert.Equal(string.Empty, api.MesaObjectInsertUpdateThenRelate(6, "Globex " + opportunity[0], ref id, 43, lead, 0));
                // Each opportunity's amount is stored in field 1349 and its status in field 1245.
                api.SetFieldValues(id.ToString(), 6, 0, 1349, opportunity[0]);
                api.SetFieldValues(id.ToString(), 6, 0, 1245, opportunity[1]);
            }
            using (QueryBuilder builder = new QueryBuilder(api, new QueryObject(api, 6) { Description = "Open opportunities" }))
            {
                builder.Show();
                DataGridView grid = builder.Controls.OfType<DataGridView>().Single();
                // One condition row, Status Equals Open; the field is taken from column 2's own
                // combo items, so it is an instance that column accepts.
                grid.Rows.Add("And", string.Empty, ((DataGridViewComboBoxColumn)grid.Columns[2]).Items.Cast<Field>().Single(f => f.Label == "Status"),
                    DataTypeString.Singleton.Operators.Single(o => o.Op == (int)DataTypeString.OpIDs.Equals), new QueryBuilderValue { Text = "Open" }, string.Empty);
                // Save stores the query under its Description, the name looked up in the rollup
                // dialog.
                builder.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            }
            // The lead's Potential Value as the Sum of its opportunities' Amount, limited to the stored query,
            // put into the formula the way the editor's Rollup... button does.
            using (FormulaEditorView editor = new FormulaEditorView(new FormulaEditorPresenter(api, 43, 1349)))
            {
                editor.Show();
                // The rollup presenter is built for the same type and field as the editor; its
                // properties are read after the dialog closes.
                FormulaRollupPresenter rollup = new FormulaRollupPresenter(43, 1349, api);
                using (FormulaRollupView view = new FormulaRollupView(rollup))
                {
                    view.Show();
                    UltraComboEditor types = (UltraComboEditor)view.Controls.Find("cbxObjectType", true).Single();
                    // Picks the linked type 6 among the types the dialog lists.
                    types.SelectedItem = types.Items.Cast<ValueListItem>().Single(i => ((LinkedTypeInfo)i.DataValue).ObjectType == 6);
                    ((RadioButton)view.Controls.Find("radioSum", true).Single()).Checked = true;
                    UltraComboEditor fields = (UltraComboEditor)view.Controls.Find("cbFields", true).Single();
                    fields.SelectedItem = fields.Items.Cast<ValueListItem>().Single(i => ((Field)i.DataValue).Label == "Amount");
                    ComboBox queries = (ComboBox)view.Controls.Find("cboxStoredQuery", true).Single();
                    // Limits the rollup to the stored query saved above.
                    queries.SelectedItem = queries.Items.Cast<StoredQueryInfo>().Single(q => q.Name == "Open opportunities");
                    ((Button)view.AcceptButton).PerformClick();
                }
                FormulaTextBox box = (FormulaTextBox)editor.Controls.Find("txtFormula", true).Single();
                // Aggregate, field id, field name and query id all come from the presenter after
                // OK.
                box.InsertField(rollup.Aggregate, rollup.AggregateFieldId, rollup.FieldName, rollup.StoredQueryId);
                ((Button)editor.AcceptButton).PerformClick();
            }
            ItemsModel model = new ItemsModel();
            model.Initialize(api);
            model.GetDataWait(lead);
            // Only the two open amounts are summed: 1000 + 1400 = 2400.
            Assert.Equal(2400m, Convert.ToDecimal(model.GetValue(1349)));
        }

        /// <summary>
        /// Ticks one field's box in the Data Views form, then Select or deselect all, then Apply,
        /// and checks that the ticked field is still saved.
        /// </summary>
        [Fact]
        public void AFieldCheckedBeforeSelectAllIsSavedWithTheOthers()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            Field webSite;
            // Tools > Data Views on contacts: the Company node's fields are not in the view yet.
            using (SolvoTro.DataViewForm form = new SolvoTro.DataViewForm(api))
            {
                form.Show();
                TreeView tree = (TreeView)form.Controls.Find("tvwTree", true).Single();
                // Selecting the Company node fills the field grid with that node's fields.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Company");
                // The user ticks Web Site's box, then Select or deselect all, then Apply.
                VirtualTree grid = (VirtualTree)form.Controls.Find("_vrtFields", true).Single();
                List<Field> rows = (List<Field>)grid.DataSource;
                webSite = rows.Single(f => f.Label == "Web Site");
                // RowHeight is not public, so reflection reads it to work out where the row is
                // drawn.
                int height = (int)typeof(VirtualTree).GetProperty("RowHeight", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid);
                // Clicks the middle of the row at x 30: header height plus index × row height plus
                // half a row; a 20-pixel header, 18-pixel rows and index 3 give 20 + 54 + 9 = 83.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid,
                    new object[] { new MouseEventArgs(MouseButtons.Left, 1, 30, grid.HeaderHeight + height * rows.IndexOf(webSite) + height / 2, 0) });
                // The click has ticked the field's box.
                Assert.True(webSite.Selected);
                ((CheckBox)form.Controls.Find("cbxSelectDeselectAll", true).Single()).Checked = true;
                ((Button)form.Controls.Find("btnApply", true).Single()).PerformClick();
            }
            bool isDefault;
            // After Apply the ticked field must be in the saved view; Select all must not have
            // dropped it.
            Assert.Contains(DataView(api, out isDefault), f => f.FullFieldId == webSite.FullFieldId);
        }
    }
}

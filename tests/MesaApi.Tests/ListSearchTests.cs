using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FindObject;
using GartaTec;
using Mesa;
using MesaUtilities;
using SolvoTro;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// A list's Search and Refine Current Search, with the conditions of the search dialog
    /// (the query builder in search mode), against the server stand-in.
    /// </summary>
    public class ListSearchTests : StandInTest
    {
        private readonly MesaApiUi _api = new MesaApiUi();

        [Fact]
        public void SearchListsTheMatchingRowsAndRefineNarrowsThem()
        {
            Assert.Equal(string.Empty, LoginTests.Login(_api, "admin", "admin", _serverName));
            using (MainForm main = new MainForm(_api))
            using (ItemListForm list = new ItemListForm(TabularViewType.ItemExplorer, Mesa.MesaApi.TabularViewSize.Large, _api, null, null))
            {
                main.Show();
                list.SearchSection = true;
                list.CreateTabularView(TabularViewType.ItemExplorer, 4, main, null);
                list.MdiParent = main;
                Loaded(list, list.Show);

                Assert.Equal(new[] { "Ada Baker", "Eve Fisher" }, Search(list, Conditions("Last Name", DataTypeString.OpIDs.DoesNotEqual, "Dunn"), ResultActions.Replace));
                Assert.Equal(new[] { "Eve Fisher" }, Search(list, Conditions("First Name", DataTypeString.OpIDs.Equals, "Eve"), ResultActions.Narrow));
            }
            _api.Logout();
        }

        [Fact]
        public void ASearchWithAnEmptyRowListsEveryItem()
        {
            OnList((list, answer) =>
            {
                int rows = list.RowCount;
                // The user leaves the search dialog's row empty and presses OK.
                answer.Tick += delegate
                {
                    QueryBuilder builder = Application.OpenForms.OfType<QueryBuilder>().FirstOrDefault();
                    if (builder == null)
                        return;
                    answer.Stop();
                    builder.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };
                answer.Start();
                Loaded(list, ToolStripButton(list, "tsbSearch").PerformClick);
                Assert.Equal(rows, list.RowCount);
            });
        }

        [Fact]
        public void ARowDeletedThroughItsMenuIsGoneAndInTheDeletedItemsLog()
        {
            OnList((list, answer) =>
            {
                TabularVirtualTree tree = list.TabularVirtualTree;
                tree.SelectedRow = Enumerable.Range(0, tree.RowCount + 1).Select(tree.GetRow).First(r => r != null && r.Item is DataRow && "Carl Dunn".Equals(((DataRow)r.Item)["name"]));

                ToolStripItem delete = MenuItem(tree, "mnuDelete");
                // The user answers Yes to the question.
                AnswerYes(answer, "Delete");
                answer.Start();
                Loaded(list, delete.PerformClick);

                Assert.Equal(new[] { "Ada Baker", "Eve Fisher" }, Enumerable.Range(0, tree.RowCount).Select(i => (string)((DataRow)tree.Recordset[i])["name"]));
                int count;
                Guid deletions = _api.AuditLogFilterDeleteLog(_api.MyInformation.UserId, -1, DateTime.MinValue, DateTime.MaxValue, new List<AuditLogSortCriteria>(), out count);
                Assert.Equal(1, count);
                Assert.Equal("Carl Dunn", _api.AuditLogGetDeleteLogPage(deletions, 1, 10).Rows[0]["name"]);
            });
        }

        [Fact]
        public void AnItemSavedThroughTheListsNewShowsInTheListInItsSort()
        {
            OnList((list, answer) =>
            {
                int rows = list.RowCount;
                // The user sorts the list by its column descending: two clicks on its header.
                Loaded(list, () => ClickHeader(list.TabularVirtualTree));
                Loaded(list, () => ClickHeader(list.TabularVirtualTree));
                ToolStripItem newItem = MenuItem(list.TabularVirtualTree, "mnuNew");
                // The user gives the new contact a last name and saves it.
                answer.Tick += delegate
                {
                    QuickNew quickNew = Application.OpenForms.OfType<QuickNew>().FirstOrDefault();
                    if (quickNew == null)
                        return;
                    answer.Stop();
                    RecordFormTests.Descendants(quickNew).OfType<ElneVik.ICBControl>().Single(c => c.FieldId == "[4],1079").Value = "Zed";
                    ((Button)quickNew.AcceptButton).PerformClick();
                };
                answer.Start();
                Loaded(list, newItem.PerformClick);
                Assert.Equal(rows + 1, list.RowCount);
                string[] names = Enumerable.Range(0, list.RowCount).Select(i => (string)((DataRow)list.TabularVirtualTree.Recordset[i])["name"]).ToArray();
                Assert.Equal(names.OrderByDescending(n => n, StringComparer.CurrentCultureIgnoreCase), names);
            });
        }

        [Fact]
        public void AChangeSavedInARecordFormShowsInTheOpenList()
        {
            OnList((list, answer) =>
            {
                // The list's Open: the row's item in its record form, renamed there and saved.
                NameGuidType carl = _api.MesaObjectGetNameType(MesaUtilsBase.ParseGuid(((DataRow)list.TabularVirtualTree.Recordset[1])["objectid"]));
                MainForm main = (MainForm)list.MdiParent;
                main.OpenItem(carl);
                RecordForm form = main.MdiChildren.OfType<RecordForm>().Single();
                WinViewBase view = form.Controls.OfType<WinViewBase>().Single();
                RecordFormTests.Pump(() => view.Controller.ObjectId == carl.GuidId && !view.LoadingFormData);
                RecordFormTests.Descendants(view).OfType<ElneVik.ICBControl>().First(c => c.FieldId == "[4],1026").Value = "Carl Dunne";
                Loaded(list, () => Assert.True(form.Save()));
                // Save validates the focused Name box first, which files a contact as "Last, First".
                Assert.Equal("Dunne, Carl", ((DataRow)list.TabularVirtualTree.Recordset[1])["name"]);
            });
        }

        [Fact]
        public void SetInactiveFromAnActivityRowsMenuMakesItInactive()
        {
            OnList((list, answer) =>
            {
                // An active activity's menu offers Set Inactive, which sets it inactive.
                Guid id = ActivityFilterTests.Save(_api, "Call Ada", MesaObjectPriority.Medium, DateTime.Today, false);
                Loaded(list, list.TabularView.HardRefresh);
                TabularVirtualTree tree = list.TabularVirtualTree;
                tree.SelectedRow = Enumerable.Range(0, tree.RowCount + 1).Select(tree.GetRow).First(r => r != null && r.Item is DataRow);
                Loaded(list, MenuItem(tree, "mnuInactive").PerformClick);
                Assert.True(_api.MesaObjectGetNameType(id).Inactive);
            }, ActivityFields.ObjectType);
        }

        [Fact]
        public void AValueChangedOnTheServerShowsAfterRefresh()
        {
            OnList((list, answer) =>
            {
                // The row's item is renamed on the server past the open list, which then refreshes.
                _api.MesaObjectSetName(MesaUtilsBase.ParseGuid(((DataRow)list.TabularVirtualTree.Recordset[1])["objectid"]), 4, "Carl Dunne");
                Loaded(list, ToolStripButton(list, "tsbRefresh").PerformClick);
                Assert.Equal("Carl Dunne", ((DataRow)list.TabularVirtualTree.Recordset[1])["name"]);
            });
        }

        [Fact]
        public void AWidthSetInChooseColumnsIsApplied()
        {
            OnList((list, answer) =>
            {
                // The user ticks Company, types 160 as its width, leaves the box and presses OK.
                answer.Tick += delegate
                {
                    TabularViewChooseColumns dialog = Application.OpenForms.OfType<TabularViewChooseColumns>().FirstOrDefault();
                    if (dialog == null)
                        return;
                    answer.Stop();
                    ListViewItem company = ((ListView)dialog.Controls.Find("listView", true).Single()).Items["f_4_1025"];
                    company.Checked = company.Selected = true;
                    Control width = dialog.Controls.Find("textBoxWidth", true).Single();
                    width.Text = "160";
                    typeof(Control).GetMethod("OnValidated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(width, new object[] { EventArgs.Empty });
                    ((Button)dialog.AcceptButton).PerformClick();
                };
                answer.Start();
                try
                {
                    Loaded(list, ToolStripButton(list, "tsbCustomizeCols").PerformClick);
                    Assert.Equal(160, list.TabularVirtualTree.Columns.Single(c => c.Name == "f_4_1025").Width);
                }
                finally
                {
                    // The width is kept in the user's registry, which outlives the test.
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Torlaro\ItemListLarge\4", true))
                        key?.DeleteValue("f_4_1025", false);
                }
            });
        }

        [Fact]
        public void SaveAsFromAnAttachmentRowsMenuWritesItsFileUnderTheNameGiven()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            bool offered = false;
            OnList((list, answer) =>
            {
                TabularVirtualTree tree = list.TabularVirtualTree;
                tree.SelectedRow = Enumerable.Range(0, tree.RowCount + 1).Select(tree.GetRow).First(r => r != null && r.Item is DataRow);
                // The dialog offers the attachment's file name; the user types another and saves.
                answer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Save As");
                    if (dialog == null)
                        return;
                    answer.Stop();
                    ComboBox fileName = RecordFormTests.Descendants(dialog).OfType<ComboBox>().FirstOrDefault(c => c.Text == "engagement-letter.txt");
                    offered = fileName != null;
                    if (offered)
                        fileName.Text = path;
                    RecordFormTests.Descendants(dialog).OfType<Button>().Single(b => b.Text.Replace("&", string.Empty) == (offered ? "Save" : "Cancel")).PerformClick();
                };
                answer.Start();
                MenuItem(tree, "mnuSaveAs").PerformClick();
            }, AttachmentFields.ObjectType);
            Assert.True(offered);
            Assert.Equal("Dear Ms Baker, thank you for choosing us to act for Acme Corporation.", File.ReadAllText(path));
            File.Delete(path);
        }

        /// <summary>A button of the list's tool bar (the view's own, hidden in the list, has buttons of the same names).</summary>
        private static ToolStripItem ToolStripButton(ItemListForm list, string name)
        {
            return list.Controls.Find("toolStrip", true).OfType<ToolStrip>().Where(s => s.Visible).SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Name == name);
        }

        /// <summary>Logs in and runs the test on a list (Contacts unless given) shown in the main window, with a timer that answers its dialogs.</summary>
        private void OnList(Action<ItemListForm, Timer> test, int objectType = 4)
        {
            Assert.Equal(string.Empty, LoginTests.Login(_api, "admin", "admin", _serverName));
            using (MainForm main = new MainForm(_api))
            using (ItemListForm list = new ItemListForm(TabularViewType.ItemExplorer, Mesa.MesaApi.TabularViewSize.Large, _api, null, null))
            using (Timer answer = new Timer { Interval = 200 })
            {
                main.Show();
                list.CreateTabularView(TabularViewType.ItemExplorer, objectType, main, null);
                list.MdiParent = main;
                Loaded(list, list.Show);
                test(list, answer);
            }
            _api.Logout();
        }

        /// <summary>The item of a row's right-click menu, as its handler fills the menu when it opens.</summary>
        internal static ToolStripItem MenuItem(TabularVirtualTree tree, string tag)
        {
            ContextMenuStrip menu = tree.ContextMenuStrip;
            menu.Show(tree, System.Drawing.Point.Empty);
            ToolStripItem item = menu.Items.Cast<ToolStripItem>().Single(i => tag.Equals(i.Tag));
            menu.Close();
            return item;
        }

        /// <summary>A click of the mouse on the header of the list's first column.</summary>
        private static void ClickHeader(TabularVirtualTree tree)
        {
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 10, tree.HeaderHeight / 2, 0);
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { click });
        }

        /// <summary>The conditions of the search dialog with one row filled in.</summary>
        private List<Condition> Conditions(string field, DataTypeString.OpIDs op, string value)
        {
            using (QueryBuilder builder = new QueryBuilder(_api, 4, true))
            {
                DataGridView grid = builder.Controls.OfType<DataGridView>().Single();
                grid.Rows.Add("And", string.Empty, new FindObject.FindObject(4, _api).Fields.Single(f => f.Label == field),
                    DataTypeString.Singleton.Operators.Single(o => o.Op == (int)op), new QueryBuilderValue { Text = value }, string.Empty);
                return builder.Conditions;
            }
        }

        /// <summary>Starts a load of the list and waits until its rows are loaded.</summary>
        private static void Loaded(ItemListForm list, Action start)
        {
            bool loaded = false;
            start();
            // The rows load on a background thread and arrive through the message loop.
            list.TabularView.LoadCompleted += delegate { loaded = true; };
            RecordFormTests.Pump(() => loaded);
        }

        /// <summary>The names the list shows once the search has loaded into it.</summary>
        private static string[] Search(ItemListForm list, List<Condition> conditions, ResultActions action)
        {
            Loaded(list, () => list.DoSearch(4, conditions, action));
            TabularVirtualTree tree = list.TabularVirtualTree;
            return Enumerable.Range(0, tree.RowCount).Select(i => (string)((DataRow)tree.Recordset[i])["name"]).ToArray();
        }

        /// <summary>Answers Yes, on a tick of the timer, to the question of that title once it shows.</summary>
        internal static void AnswerYes(Timer answer, string title)
        {
            answer.Tick += delegate
            {
                Form question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
                if (question == null)
                    return;
                answer.Stop();
                question.Controls.OfType<Button>().Single(b => b.Text.Replace("&", string.Empty) == "Yes").PerformClick();
            };
        }

        [Fact]
        public void SaveWithNothingEnteredThenCancelInTheListsNewMakesNoItem()
        {
            OnList((list, answer) =>
            {
                int rows = list.RowCount;
                bool stayed = false;
                // The user presses Save in the list's New with no field entered, then Cancel.
                answer.Tick += delegate
                {
                    QuickNew quickNew = Application.OpenForms.OfType<QuickNew>().FirstOrDefault();
                    if (quickNew == null)
                        return;
                    answer.Stop();
                    ((Button)quickNew.AcceptButton).PerformClick();
                    stayed = quickNew.Visible && quickNew.DialogResult == DialogResult.None;
                    ((Button)quickNew.CancelButton).PerformClick();
                };
                answer.Start();
                MenuItem(list.TabularVirtualTree, "mnuNew").PerformClick();
                Loaded(list, list.TabularView.HardRefresh);
                Assert.True(stayed);
                Assert.Equal(rows, list.RowCount);
            });
        }

        /// <summary>
        /// A list's recordset reads the row at the position asked for, not the row under its cursor.
        /// </summary>
        [Fact]
        public void RetrieveElementReadsTheRowAtTheGivenPosition()
        {
            Assert.Equal(string.Empty, LoginTests.Login(_api, "admin", "admin", _serverName));
            VirtualRecordset list = new VirtualRecordset(_api, 4, new List<ReportField>(), -1, null, Guid.Empty, Guid.Empty, Guid.Empty,
                string.Empty, string.Empty, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MaxValue, ActiveObjects.Active, string.Empty, string.Empty);
            list.Initialize();
            DataRow row;
            list.RetrieveElement(2, out row);
            string third = (string)((DataRow)list[2])["name"];
            string first = (string)((DataRow)list[0])["name"];
            list.Close();
            Assert.NotEqual(first, third);
            Assert.Equal(third, (string)row["name"]);
            _api.Logout();
        }

        [Fact]
        public void ASearchsResultsAreCountedClonedAndHintedByTheirRows()
        {
            Assert.Equal(string.Empty, LoginTests.Login(_api, "admin", "admin", _serverName));
            Guid results = Guid.Empty;
            int count = 0;
            Assert.Equal(string.Empty, _api.Find("4", string.Empty, 250, ref results, ref count));
            Guid clone = _api.FindResultsClone(results);
            Assert.Equal(3, _api.FindResultsGetCount(results));
            Assert.NotEqual(Guid.Empty, clone);
            Assert.Equal(3, _api.FindResultsGetCount(clone));
            Assert.Equal("Carl Dunn", _api.LookupGetScrollHint(4, results, 1));
            _api.Logout();
        }
    }
}

/*
 * Exercises custom list views through the main window. Views are created directly with
 * TabularViewUpdate and TabularViewUpdateDetail, opened in MainForm and ItemListForm, changed
 * through the toolbar, menu and dialogs, and checked afterwards with TabularViewGet and
 * TabularViewGetDetail. Modal dialogs block the test's call, so a WinForms Timer, which ticks on
 * the dialog's own message loop, answers them. ListsMenu, ToolButton and Views are shared lookups
 * for menu items, toolbar buttons and stored views.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;
using SolvoTro;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// The Properties button of a custom list view edits the view's name, description and
    /// public flag on the server stand-in and keeps the view's other settings; the main window's
    /// Lists menu opens a stored view again; a moved column keeps the view's name; Delete takes a
    /// stored view out of the Lists menu.
    /// </summary>
    public class ListViewPropertiesTests : StandInTest
    {
        [Fact]
        public void CustomViewPropertiesAreSavedAndKeptByAColumnMove()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            // Passing -1 asks for a new view. TabularViewUpdate returns the stored id through ref,
            // and the detail call and later checks use that id.
            int id = -1;
            api.TabularViewUpdate(ref id, (int)TabularViewType.CustomView, 4, "Mine", "old", -1, true, false, false, false, false, "lastname", "DESC", "open", -1, string.Empty);
            api.TabularViewUpdateDetail(id, (int)Mesa.MesaApi.TabularViewSize.Large, "4,0,4,-1,1078,,0;4,1,4,-1,1079,,0;");
            using (MainForm main = new MainForm(api))
            {
                main.Show();
                ItemListForm list = new ItemListForm(api, 4, Mesa.MesaApi.TabularViewSize.Large, Views(api).Single(), new System.Collections.Generic.Dictionary<string, TabularViewColumnDetail>(),
                    main, null, null, ItemListForm.Position.Docked) { MdiParent = main };
                list.Show();
                ToolStripItem properties = ToolButton(list, "tsbProperties");

                // The dialog is modal: a timer of its message loop fills it in and presses OK.
                Timer timer = new Timer { Interval = 100, Enabled = true };
                // The tick can come before the dialog opens, so it returns until the dialog is
                // found. It then stops the timer so the dialog is filled in only once.
                timer.Tick += delegate
                {
                    NewViewForm dialog = Application.OpenForms.OfType<NewViewForm>().SingleOrDefault();
                    if (dialog == null)
                        return;
                    timer.Stop();
                    // The first text box takes the name and the second the description.
                    TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
                    boxes[0].Text = "Key contacts";
                    boxes[1].Text = "renamed";
                    dialog.Controls.OfType<CheckBox>().Single().Checked = true;
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };
                // PerformClick returns only after the modal dialog has closed, so the timer can be
                // disposed and the title checked straight after.
                properties.PerformClick();
                timer.Dispose();

                Assert.Equal("Key contacts", list.Text);
                // The second column's header is dragged onto the first's.
                TabularVirtualTree tree = list.TabularVirtualTree;
                // OnMouseDown and OnMouseUp are protected on Control, so they are called through
                // reflection. The press lands 10 pixels into the second column's header and the
                // release 10 pixels into the first, both at half the header height, which drags
                // the second column in front of the first.
                foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tree,
                        new object[] { new MouseEventArgs(MouseButtons.Left, 1, handler == "OnMouseDown" ? tree.Columns[0].Width + 10 : 10, tree.HeaderHeight / 2, 0) });
            }
            TabularViewInfo saved = Views(api).Single();
            // The name, description and public flag come from the dialog. The sort, sort order and
            // filter given at creation must survive both the dialog and the column move.
            Assert.Equal(new object[] { id, "Key contacts", "renamed", true, "lastname", "DESC", "open", true },
                new object[] { saved.ID, saved.Name, saved.Description, saved.Public, saved.SortBy, saved.SortOrder, saved.FilterOptions, saved.ShowFromLinked });
            DataSet detail = new DataSet();
            api.TabularViewGetDetail(id, 4, (int)TabularViewType.CustomView, (int)Mesa.MesaApi.TabularViewSize.Large, ref detail);
            // Detail rows ordered by position show the moved column first.
            Assert.Equal(new[] { 1079, 1078 }, detail.Tables[0].Select(string.Empty, "position").Select(r => (int)r["fielditemtype"]));
            api.Logout();
        }

        [Fact]
        public void StoredViewOpensFromTheListsMenuWithItsOwnColumns()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            foreach (int field in new[] { 1078, 1079 })
            {
                int id = -1;
                // Each of the two views is sorted by its own field and shows only that one column.
                api.TabularViewUpdate(ref id, (int)TabularViewType.CustomView, 4, "View " + field, string.Empty, -1, false, false, false, false, false, "4,0," + field, "desc", string.Empty, -1, string.Empty);
                api.TabularViewUpdateDetail(id, (int)Mesa.MesaApi.TabularViewSize.Large, "4,0,4,-1," + field + ",,0;");
            }
            using (MainForm main = new MainForm(api))
            {
                main.Show();
                // FireObjectTypeAdded is raised only once the main window exists, so the window is
                // there to receive it.
                api.FireObjectTypeAdded(4);
                ListsMenu(main).Single(i => i.Text == "View 1079 (Contacts)").PerformClick();
                ItemListForm list = main.MdiChildren.OfType<ItemListForm>().Single();
                // Columns load after the list opens, so the check waits until there is at least
                // one.
                RecordFormTests.Pump(() => list.TabularVirtualTree.Columns.Count > 0);
                // The menu entry adds the type in brackets but the window title does not, and the
                // sort is the one stored for that view.
                Assert.Equal(new[] { "View 1079", "4,0,1079", "Last Name" }, new[] { list.Text, list.TabularVirtualTree.SortBy }.Concat(list.TabularVirtualTree.Columns.Cast<Infralution.Controls.VirtualTree.Column>().Select(c => c.Caption)));
            }
            api.Logout();
        }

        [Fact]
        public void DeleteTakesAStoredViewOutOfTheListsMenu()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            int id = -1;
            api.TabularViewUpdate(ref id, (int)TabularViewType.CustomView, 4, "Old view", string.Empty, -1, false, false, false, false, false, string.Empty, string.Empty, string.Empty, -1, string.Empty);
            using (MainForm main = new MainForm(api))
            {
                main.Show();
                api.FireObjectTypeAdded(4);
                ListsMenu(main).Single(i => i.Text == "Old view (Contacts)").PerformClick();
                ToolStripItem delete = ToolButton(main.MdiChildren.OfType<ItemListForm>().Single(), "tsbDelete");
                // The user answers Yes to the question.
                Timer answer = new Timer { Interval = 100, Enabled = true };
                // The timer is handed to ListSearchTests.AnswerYes with the word Delete, so the
                // confirmation raised by the delete button is answered while PerformClick waits.
                ListSearchTests.AnswerYes(answer, "Delete");
                delete.PerformClick();
                answer.Dispose();

                // After the delete, the list window is closed, and the menu, opened again, no
                // longer has the entry.
                Assert.Empty(main.MdiChildren.OfType<ItemListForm>());
                Assert.DoesNotContain(ListsMenu(main), i => i.Text == "Old view (Contacts)");
            }
            api.Logout();
        }

        /// <summary>The items of the main window's Lists menu, as it shows them when it opens.</summary>
        private static ToolStripItem[] ListsMenu(MainForm main)
        {
            ToolStripMenuItem lists = main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "&Lists");
            // Opening and closing the drop-down runs its opening handling, so the returned items
            // are current and the menu is not left open.
            lists.ShowDropDown();
            lists.HideDropDown();
            return lists.DropDownItems.Cast<ToolStripItem>().ToArray();
        }

        /// <summary>The list's toolbar button of that name, once the list has loaded and shows it.</summary>
        private static ToolStripItem ToolButton(ItemListForm list, string name)
        {
            ToolStripItem button = list.Controls.Find("toolStrip", true).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Name == name);
            // The button exists at once, but it is returned only after it is shown and its toolbar
            // is enabled.
            RecordFormTests.Pump(() => button.Available && button.Owner.Enabled);
            return button;
        }

        private static TabularViewInfo[] Views(MesaApiUi api)
        {
            DataSet views = new DataSet();
            // Reads the custom views of type 4, and each row of the first table becomes a
            // TabularViewInfo.
            api.TabularViewGet(4, TabularViewType.CustomView, false, false, ref views);
            return views.Tables[0].Rows.Cast<DataRow>().Select(r => new TabularViewInfo(r)).ToArray();
        }
    }
}

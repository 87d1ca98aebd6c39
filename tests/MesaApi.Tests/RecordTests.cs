using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GartaTec;
using Mesa;
using MesaUtilities;
using PrivaNo;
using SolvoTro;
using Xunit;

// The client's request manager and settings are process-wide singletons: one server at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MesaApi.Tests
{
    /// <summary>
    /// A new record made the way a record form does it (PresenterBase.New over ItemsModel:
    /// placeholder, insert, save of the form's values), then found in the list of its type the way
    /// TabularVirtualTree pages it (VirtualRecordset) and opened again.
    /// </summary>
    public class RecordTests : StandInTest
    {
        private const int ContactType = 4;

        [Fact]
        public void NewContactIsSavedListedAndReadBack()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));

            ItemsModel model = new ItemsModel();
            Exception error = null;
            model.ErrorRaised += (s, e) => error = e.Exception;
            model.Initialize(api);
            model.NewPlaceholder(ContactType);
            model.New(ContactType, "Zed Young", 0);
            Assert.NotEqual(Guid.Empty, model.ObjectId);
            Assert.True(model.Save(new Dictionary<string, object> { { "[4],1026", "Zed Young" }, { "[4],1079", "Young" }, { "[4],1046", "Engineer" } }));
            Assert.Null(error);

            VirtualRecordset list = new VirtualRecordset(api, ContactType, new List<ReportField>(), -1, null, Guid.Empty, Guid.Empty, Guid.Empty,
                string.Empty, string.Empty, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MaxValue, ActiveObjects.Active, string.Empty, string.Empty);
            list.Initialize();
            List<string> names = new List<string>();
            for (int i = 0; i < list.Count; i++)
                names.Add(MesaUtilsBase.ParseString(((DataRow)list[i])["name"]));
            list.Close();
            Assert.Contains("Zed Young", names);
            Assert.Equal(4, names.Count);

            ItemsModel opened = new ItemsModel();
            opened.Initialize(api);
            opened.GetDataWait(model.ObjectId);
            Assert.Equal("Zed Young", opened.Name);
            Assert.Equal("Young", opened.GetValue(1079));
            Assert.Equal("Engineer", opened.GetValue(1046));
            api.Logout();
        }

        /// <summary>
        /// A contact set inactive leaves the list, shows in it again once the main window's View > Show
        /// Inactive Items is ticked, and its record form's Inactive sets it active again.
        /// </summary>
        [Fact]
        public void InactiveContactIsListedWithShowInactiveAndSetActiveAgain()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            using (MainForm main = new MainForm(api))
            using (ItemListForm list = new ItemListForm(TabularViewType.ItemExplorer, Mesa.MesaApi.TabularViewSize.Large, api, null, null))
            {
                bool loaded = false;
                Action<Action> load = start => { loaded = false; start(); RecordFormTests.Pump(() => loaded); };
                Func<string[]> names = () => Enumerable.Range(0, list.TabularVirtualTree.RowCount)
                    .Select(i => (string)((DataRow)list.TabularVirtualTree.Recordset[i])["name"]).ToArray();
                main.Show();
                list.CreateTabularView(TabularViewType.ItemExplorer, ContactType, main, null);
                list.MdiParent = main;
                list.TabularView.LoadCompleted += delegate { loaded = true; };
                load(list.Show);
                Guid eve = MesaUtilsBase.ParseGuid(Enumerable.Range(0, list.TabularVirtualTree.RowCount).Select(i => (DataRow)list.TabularVirtualTree.Recordset[i])
                    .Single(r => (string)r["name"] == "Eve Fisher")["objectid"]);
                Assert.Equal(string.Empty, api.MesaObjectSetInactive(eve, true));
                load(list.TabularView.HardRefresh);
                Assert.DoesNotContain("Eve Fisher", names());

                load(main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                    .Single(i => i.Text == "Show &Inactive Items").PerformClick);
                Assert.True(api.ShowInactiveObjects);
                Assert.Contains("Eve Fisher", names());

                main.OpenItem(api.MesaObjectGetNameType(eve));
                main.MdiChildren.OfType<RecordForm>().Single().Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>()
                    .Single(b => b.Text == "Inactive").PerformClick();
                Assert.False(api.MesaObjectGetNameType(eve).Inactive);
            }
            api.Logout();
        }

        /// <summary>
        /// A percentage field (validation bits 1 and 2) keeps a value above 100 as 100 percent, stored
        /// as the fraction 1.0, and one below 0 as 0.
        /// </summary>
        [Fact]
        public void PercentageOutOfRangeIsSavedClampedAsAFraction()
        {
            object above = 150.0;
            MesaItemValidation.ValidateValueWithBitsForSaving(3, ref above);
            Assert.Equal(1.0, above);
            object below = -5.0;
            MesaItemValidation.ValidateValueWithBitsForSaving(3, ref below);
            Assert.Equal(0.0, below);
        }
    }
}

/*
 * Runs activity, chart and mobile-form round trips through MesaApiUi against the server named by
 * _serverName. xUnit creates a fresh instance for each test, so the constructor logs in as admin
 * before every test. Each test then saves through the API and reads the result back with
 * MesaObjectGet or the matching read call. Activities are created by ActivityFilterTests.Save and
 * turned into MesaActivity objects with Populate before their properties are checked.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// Against the server stand-in: a task saved and completed the way the activity forms save it
    /// and an appointment saved and read back, the data of the home page's chart, and
    /// a type's mobile form saved and read back.
    /// </summary>
    public class ActivityChartMobileTests : StandInTest
    {
        private readonly MesaApiUi _api = new MesaApiUi();

        public ActivityChartMobileTests()
        {
            // An empty string from Login means success, the same convention every API call here is
            // checked against.
            Assert.Equal(string.Empty, LoginTests.Login(_api, "admin", "admin", _serverName));
        }

        [Fact]
        public void TaskIsSavedAndCompleted()
        {
            DateTime start = new DateTime(2026, 12, 15, 9, 0, 0);
            Guid id = ActivityFilterTests.Save(_api, "Call Ada", MesaObjectPriority.Medium, start, false);

            MesaObject saved = null;
            Assert.Equal(string.Empty, _api.MesaObjectGet(id, ref saved));
            MesaActivity completed = new MesaActivity();
            completed.Populate(saved);
            Assert.Equal("Call Ada", completed.Subject);
            Assert.Equal(start, completed.StartDateTime);
            // A task that has not been completed carries no DateTime in CompletionDateTime.
            Assert.False(completed.CompletionDateTime is DateTime);

            completed.CompletionDateTime = start.AddHours(2);
            completed.ActivityStatus = "Completed";
            // Changing the MesaActivity properties alone does not persist them.
            // SaveActivityChangesToObject first writes them into mesaObj, and only then does
            // MesaObjectSave send that object, by ref, to the server.
            Assert.Equal(string.Empty, completed.SaveActivityChangesToObject());
            Assert.Equal(string.Empty, _api.MesaObjectSave(ref completed.mesaObj));
            MesaObject reread = null;
            _api.MesaObjectGet(id, ref reread);
            Assert.Equal(start.AddHours(2), reread.GetDataRowVal(ActivityFields.CompletionDate));
            Assert.Equal("Completed", reread.GetDataRowVal(GenericFields.Status));
        }

        [Fact]
        public void AppointmentIsSavedAndReadBack()
        {
            // A meeting, one of the classes under Appointment.
            DateTime start = new DateTime(2026, 12, 16, 14, 0, 0);
            Guid id = ActivityFilterTests.Save(_api, "Meet Ada", MesaObjectPriority.Medium, start, false, 3, "Settlement terms");

            // The saved item's subtype, read back by its id, must be one the server groups under
            // appointments.
            Assert.True(MesaActivityWorker.ActivitySubTypeIsAppointmentType(_api, _api.MesaObjectGetNameType(id).SubType));
            MesaObject saved = null;
            Assert.Equal(string.Empty, _api.MesaObjectGet(id, ref saved));
            MesaActivity appointment = new MesaActivity();
            appointment.Populate(saved);
            Assert.Equal(3, appointment.TaskType);
            Assert.Equal(start, appointment.StartDateTime);
            // The end is expected one hour after the start.
            Assert.Equal(start.AddHours(1), appointment.EndDateTime);
            Assert.Equal("Settlement terms", appointment.Description);
        }

        [Fact]
        public void HomePageChartCountsContactsByCompany()
        {
            // Single throws unless exactly one homepage chart page is named Home and that page
            // holds exactly one chart.
            ChartPage home = _api.GetChartPages(ChartPageType.Homepage).Single(p => p.Name == "Home");
            Guid chartId = _api.GetChartPageContents(home.ID).Single();
            string name, xml;
            bool canEdit;
            DataTable data = _api.GetChartDataById(chartId, out name, out xml, out canEdit);
            Assert.Equal("Contacts by company", name);
            // Each row's first column is the company and the second is the count, joined as
            // "company:count" so that order and values are checked together.
            Assert.Equal(new[] { "Acme Corporation:2", "Globex Ltd:1" }, data.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]));
        }

        [Fact]
        public void MobileFormIsSavedAndReadBack()
        {
            CBFieldCollection fields = new CBFieldCollection { new CBFieldData { FieldID = "[4],1078" }, new CBFieldData { FieldID = "[4],1079" } };
            // The read uses the same Guid.Empty and type 4 as the update, so it returns the
            // collection just saved, in the same order.
            Assert.Equal(string.Empty, _api.MobileFormUpdate(Guid.Empty, 4, fields));
            CBFieldCollection read = new CBFieldCollection();
            Assert.Equal(string.Empty, _api.MobileFormRead(Guid.Empty, 4, ref read));
            Assert.Equal(new[] { "[4],1078", "[4],1079" }, read.Select(f => f.FieldID));
        }

        [Fact]
        public void ChartMenuEntriesNameTheirActions()
        {
            ChartPageHelper page = new ChartPageHelper(_api, null, null, true, false);
            ChartView chart = new ChartView();
            page.AddChart(chart);

            // Only ToolStripMenuItem entries are compared, so separators in the menu do not affect
            // the expected list.
            Assert.Equal(new[] { "Print", "ShowValueLabels", "HideGroup", "ShowHiddenGroups" },
                chart.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Select(i => i.Text));
        }
    }
}

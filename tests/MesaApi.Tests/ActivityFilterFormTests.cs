using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GartaTec;
using Mesa;
using MesaUtilities;
using SolvoTro;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// Against the server stand-in: the Activities list's filter button (A13) opens the activity
    /// filter, and on OK the list shows only the activities that pass it.
    /// </summary>
    public class ActivityFilterFormTests : StandInTest
    {
        private readonly MesaApiUi _api = new MesaApiUi();

        public ActivityFilterFormTests()
        {
            Assert.Equal(string.Empty, LoginTests.Login(_api, "admin", "admin", _serverName));
        }

        [Fact]
        public void FilterButtonListsOnlyTheMatchingActivities()
        {
            Save("Call Ada", MesaObjectPriority.High, false);
            Save("File brief", MesaObjectPriority.Low, false);
            Save("Meet Bob", MesaObjectPriority.High, true);

            using (Form host = new Form())
            using (Timer answer = new Timer { Interval = 200 })
            {
                TabularView list = new TabularView(_api, TabularViewType.ItemExplorer, ActivityFields.ObjectType, null, string.Empty, null, null);
                host.Controls.Add(list);
                host.Show();
                bool loaded = false;
                list.LoadCompleted += delegate { loaded = true; };
                // The user checks High and presses OK; completed activities stay hidden.
                answer.Tick += delegate
                {
                    ActivityFilterForm form = Application.OpenForms.OfType<ActivityFilterForm>().FirstOrDefault();
                    if (form == null)
                        return;
                    answer.Stop();
                    CheckedListBox priorities = form.Controls.OfType<CheckedListBox>().Single(l => l.Items.Cast<object>().Any(i => i.ToString() == "High"));
                    priorities.SetItemChecked(priorities.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("High"), true);
                    ((Button)form.AcceptButton).PerformClick();
                };
                answer.Start();

                list.ShowActivityFilter();
                for (DateTime until = DateTime.Now.AddSeconds(20); !loaded && DateTime.Now < until; )
                    Application.DoEvents();

                Assert.Equal("2", list.GetActivityFilter().PriorityFilter);
                VirtualRecordset rows = list.TabularVirtualTree.Recordset;
                Assert.Equal(new[] { "Call Ada" }, Enumerable.Range(0, rows.Count).Select(i => MesaUtilsBase.ParseString(((DataRow)rows[i])["name"])));
            }
        }

        private void Save(string subject, MesaObjectPriority priority, bool completed)
        {
            MesaActivity task = new MesaActivity { mesaObj = new MesaObject(Guid.Empty, string.Empty, ActivityFields.ObjectType, 2) };
            task.Subject = subject;
            task.TaskType = 2;
            task.Priority = priority;
            DateTime start = new DateTime(2026, 12, 15, 9, 0, 0);
            task.SetDateRange(start, start.AddHours(1), true);
            if (completed)
                task.CompletionDateTime = start.AddHours(1);
            Assert.Equal(string.Empty, task.SaveActivityChangesToObject());
            string name = task.Subject;
            Guid id = Guid.Empty;
            Assert.Equal(string.Empty, _api.CreateNewObject(ActivityFields.ObjectType, ref name, ref id, task.TaskType));
            task.mesaObj.ObjectId = id;
            Assert.Equal(string.Empty, _api.MesaObjectSave(ref task.mesaObj));
        }
    }
}

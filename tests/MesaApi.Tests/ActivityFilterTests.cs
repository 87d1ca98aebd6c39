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
    /// Against the server stand-in: the Activities list's filter button opens the activity
    /// filter, and on OK the list shows only the activities that pass it; a date range is queried a
    /// day wider on each side and trimmed to the exact dates.
    /// </summary>
    public class ActivityFilterTests : StandInTest
    {
        private static readonly DateTime Day = new DateTime(2026, 12, 15, 9, 0, 0);
        private readonly MesaApiUi _api = new MesaApiUi();

        public ActivityFilterTests()
        {
            Assert.Equal(string.Empty, LoginTests.Login(_api, "admin", "admin", _serverName));
        }

        [Fact]
        public void FilterButtonListsOnlyTheMatchingActivities()
        {
            Save(_api, "Call Ada", MesaObjectPriority.High, Day, false);
            Save(_api, "File brief", MesaObjectPriority.Low, Day, false);
            Save(_api, "Meet Bob", MesaObjectPriority.High, Day, true);

            using (Form host = new Form())
            {
                TabularView list = new TabularView(_api, TabularViewType.ItemExplorer, ActivityFields.ObjectType, null, string.Empty, null, null);
                host.Controls.Add(list);
                host.Show();
                // The user checks High and presses OK; completed activities stay hidden.
                Filter(list, form =>
                {
                    CheckedListBox priorities = form.Controls.OfType<CheckedListBox>().Single(l => l.Items.Cast<object>().Any(i => i.ToString() == "High"));
                    priorities.SetItemChecked(priorities.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("High"), true);
                });

                Assert.Equal("2", list.GetActivityFilter().PriorityFilter);
                // Reloaded (as after a save), the list reads the filter's result set again.
                for (int reload = 0; reload < 2; reload++)
                {
                    Assert.Equal(new[] { "Call Ada" }, Names(list));
                    WaitLoaded(list, list.HardRefresh);
                }
            }
        }

        [Fact]
        public void FilterAskingForInactiveListsAnInactiveActivity()
        {
            Assert.Equal(string.Empty, _api.MesaObjectSetInactive(Save(_api, "Call Ada", MesaObjectPriority.High, Day, false), true));
            using (Form host = new Form())
            {
                TabularView list = new TabularView(_api, TabularViewType.ItemExplorer, ActivityFields.ObjectType, null, string.Empty, null, null);
                host.Controls.Add(list);
                host.Show();
                // ShowInactiveObjects is off; the filter's Show inactive brings the activity back.
                Filter(list, form => form.Controls.OfType<CheckBox>().Single(c => c.Text == "Show inactive").Checked = true);
                Assert.Equal(new[] { "Call Ada" }, Names(list));
            }
        }

        [Fact]
        public void FilterDateRangeListsTheActivitiesInIt()
        {
            Save(_api, "Call Ada", MesaObjectPriority.High, Day, false);
            Save(_api, "Write brief", MesaObjectPriority.Low, Day.AddDays(3), false);
            using (Form host = new Form())
            {
                TabularView list = new TabularView(_api, TabularViewType.ItemExplorer, ActivityFields.ObjectType, null, string.Empty, null, null);
                host.Controls.Add(list);
                host.Show();
                // The user picks Date Range, from the day before to the activity's day.
                Filter(list, form =>
                {
                    DateSelectorCtrl2 dates = form.Controls.OfType<DateSelectorCtrl2>().Single();
                    dates.CurrentDateRange = DateRange.DateRange;
                    dates.StartDate = Day.Date.AddDays(-1);
                    dates.EndDate = Day.Date;
                });
                Assert.Equal(new DateTime?(Day.Date.AddDays(-1)), list.GetActivityFilter().StartDateTime);
                Assert.Equal(new[] { "Call Ada" }, Names(list));
            }
        }

        /// <summary>Presses the list's filter button, sets the filter form with pick, presses OK and waits for the rows.</summary>
        private static void Filter(TabularView list, Action<ActivityFilterForm> pick)
        {
            RecordFormTests.Answer<ActivityFilterForm>(() => WaitLoaded(list, list.ShowActivityFilter), form =>
            {
                pick(form);
                ((Button)form.AcceptButton).PerformClick();
            });
        }

        private static void WaitLoaded(TabularView list, Action load)
        {
            bool loaded = false;
            EventHandler done = delegate { loaded = true; };
            list.LoadCompleted += done;
            load();
            for (DateTime until = DateTime.Now.AddSeconds(20); !loaded && DateTime.Now < until; )
                Application.DoEvents();
            list.LoadCompleted -= done;
        }

        private static string[] Names(TabularView list)
        {
            VirtualRecordset rows = list.TabularVirtualTree.Recordset;
            return Enumerable.Range(0, rows.Count).Select(i => MesaUtilsBase.ParseString(((DataRow)rows[i])["name"])).ToArray();
        }

        [Fact]
        public void DateRangeIsTrimmedToTheDay()
        {
            Save(_api, "Call Ada", MesaObjectPriority.High, Day, true);
            Save(_api, "Write brief", MesaObjectPriority.Low, Day.AddDays(1), false);
            // The server query takes a day more on each side; the post filter trims it to the day.
            Guid recordsetId;
            Assert.Equal(string.Empty, _api.ReportingRunActivitiesCriteriaEx(false, true, string.Empty, string.Empty, string.Empty,
                Day.Date, Day.Date.AddDays(1).AddSeconds(-1), out recordsetId));
            DataSet ds = null;
            int count = 0;
            Assert.Equal(string.Empty, _api.ReportingGetRecordset(ref recordsetId, Guid.Empty, ActivityFields.ObjectType, string.Empty, 0, 0, ref ds, ref count,
                Guid.Empty, string.Empty, string.Empty, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MinValue, ActiveObjects.Both, string.Empty, string.Empty, 0));
            Assert.Equal(new[] { "Call Ada" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["name"]));
            // The list's Class and Priority columns show the task's class and its priority.
            Assert.Equal(new object[] { "Task", "High" }, new[] { ds.Tables[0].Rows[0]["subtypecode"], ds.Tables[0].Rows[0]["priority"] });
        }

        /// <summary>A task saved as the task form saves it (MesaActivity, then the object); its id.</summary>
        internal static Guid Save(MesaApiUi api, string subject, MesaObjectPriority priority, DateTime start, bool completed,
            int subType = ActivityFields.ClassTask, string description = "")
        {
            MesaActivity task = new MesaActivity { mesaObj = new MesaObject(Guid.Empty, string.Empty, ActivityFields.ObjectType, subType) };
            task.Subject = subject;
            task.TaskType = subType;
            task.Description = description;
            task.Priority = priority;
            task.SetDateRange(start, start.AddHours(1), true);
            if (completed)
                task.CompletionDateTime = start.AddHours(1);
            Assert.Equal(string.Empty, task.SaveActivityChangesToObject());
            string name = task.Subject;
            Guid id = Guid.Empty;
            Assert.Equal(string.Empty, api.CreateNewObject(ActivityFields.ObjectType, ref name, ref id, task.TaskType));
            task.mesaObj.ObjectId = id;
            Assert.Equal(string.Empty, api.MesaObjectSave(ref task.mesaObj));
            return id;
        }

        [Fact]
        public void SourceActivityFilterButtonEditsTheFilter()
        {
            using (Form host = new Form())
            {
                // The mail merge source for activities shows only the Activity Filter button.
                SourceCtrl source = new SourceCtrl();
                host.Controls.Add(source);
                source.ObjectType = ActivityFields.ObjectType;
                source.Initialize(_api);
                host.Show();
                int changed = 0;
                source.SourceChanged += delegate { changed++; };
                Button button = (Button)source.Controls.Find("btnActivityFilter", true).Single();
                RecordFormTests.Answer<ActivityFilterForm>(button.PerformClick, form =>
                {
                    form.Controls.OfType<CheckBox>().Single(c => c.Text == "Show completed").Checked = true;
                    ((Button)form.AcceptButton).PerformClick();
                });
                Assert.True(source.ActivityFilter.FindCompleted);
                Assert.Equal(1, changed);
            }
        }
    }
}

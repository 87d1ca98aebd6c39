using System;
using System.Data;
using System.Linq;
using Mesa;
using MesaUtilities;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// Against the server stand-in: the activity filter (A13) finds the saved activities that pass
    /// its criteria, completed ones only when asked, by priority and by date.
    /// </summary>
    public class ActivityFilterTests : StandInTest
    {
        private readonly MesaApiUi _api = new MesaApiUi();

        public ActivityFilterTests()
        {
            Assert.Equal(string.Empty, LoginTests.Login(_api, "admin", "admin", _serverName));
        }

        [Fact]
        public void FilterFindsActivitiesByCompletedPriorityAndDate()
        {
            DateTime day = new DateTime(2026, 12, 15);
            MesaActivity call = Save("Call Ada", 2, MesaObjectPriority.High, day.AddHours(9));
            Save("Meet Bob", 1, MesaObjectPriority.Medium, day.AddHours(14));
            Save("Write brief", 2, MesaObjectPriority.Low, day.AddDays(1).AddHours(10));
            // Completed as the Complete dialog does it.
            call.CompletionDateTime = day.AddHours(11);
            Assert.Equal(string.Empty, call.SaveActivityChangesToObject());
            Assert.Equal(string.Empty, _api.MesaObjectSave(ref call.mesaObj));

            Assert.Equal(new[] { "Meet Bob", "Write brief" }, Found(false, "", null, null));
            Assert.Equal(new[] { "Call Ada", "Meet Bob", "Write brief" }, Found(true, "", null, null));
            Assert.Equal(new[] { "Call Ada", "Write brief" }, Found(true, "0,2", null, null));
            // The server query takes a day more on each side; the post filter trims it to the day.
            Assert.Equal(new[] { "Call Ada", "Meet Bob" }, Found(true, "", day, day.AddDays(1).AddSeconds(-1)));
        }

        private MesaActivity Save(string subject, int taskType, MesaObjectPriority priority, DateTime start)
        {
            MesaActivity task = new MesaActivity { mesaObj = new MesaObject(Guid.Empty, string.Empty, ActivityFields.ObjectType, taskType) };
            task.Subject = subject;
            task.TaskType = taskType;
            task.Priority = priority;
            task.SetDateRange(start, start.AddHours(1), true);
            Assert.Equal(string.Empty, task.SaveActivityChangesToObject());
            string name = task.Subject;
            Guid id = Guid.Empty;
            Assert.Equal(string.Empty, _api.CreateNewObject(ActivityFields.ObjectType, ref name, ref id, task.TaskType));
            task.mesaObj.ObjectId = id;
            Assert.Equal(string.Empty, _api.MesaObjectSave(ref task.mesaObj));
            return task;
        }

        private string[] Found(bool findCompleted, string priorities, DateTime? start, DateTime? end)
        {
            Guid recordsetId;
            Assert.Equal(string.Empty, _api.ReportingRunActivitiesCriteriaEx(false, findCompleted, string.Empty, string.Empty, priorities, start, end, out recordsetId));
            DataSet ds = null;
            int count = 0;
            Assert.Equal(string.Empty, _api.ReportingGetRecordset(ref recordsetId, Guid.Empty, ActivityFields.ObjectType, string.Empty, 0, 0, ref ds, ref count,
                Guid.Empty, string.Empty, string.Empty, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MinValue, ActiveObjects.Both, string.Empty, string.Empty, 0));
            return ds.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["name"]).ToArray();
        }
    }
}

/*
 * Builds an activity's object by hand, loads it into a MesaActivity, and checks that field values
 * flow in, that edits mark the activity changed, and that saving writes them back onto the same
 * object.
 */
using System;
using Mesa;
using MesaUtilities;
using Xunit;

namespace Desktop.Tests
{
    // An activity loaded from its object, changed, and copied back (no server needed).
    public class ActivityTests
    {
        [Fact]
        public void Activity_PopulateChangedAndCopyBack()
        {
            var obj = new MesaObject(Guid.NewGuid(), "Call client", ActivityFields.ObjectType, 2);
            DateTime start = new DateTime(2026, 3, 2, 9, 0, 0);
            obj.DSMesaObject.Tables["items"].Rows.Add(ActivityFields.StartDate, start);
            obj.DSMesaObject.Tables["items"].Rows.Add(ActivityFields.Location, "Room 1");
            // Accepting here clears the rows' pending state, so the final HasChanges check can
            // only pass because of what the save wrote back.
            obj.DSMesaObject.AcceptChanges();

            var activity = new MesaActivity();
            activity.Populate(obj);
            Assert.Equal("Call client", activity.Subject);
            Assert.Equal(start, activity.StartDateTime);
            // The expected 2 is the fourth argument given to the MesaObject constructor above.
            Assert.Equal(2, activity.TimeLessState);
            Assert.Equal("Room 1", activity.Location);
            Assert.False(activity.Changed());

            activity.Location = "Room 2";
            activity.CompletionDateTime = start;
            Assert.True(activity.Changed());
            // The save returns a string, expected empty here; afterwards the activity stops
            // reporting changes.
            Assert.Equal(string.Empty, activity.SaveActivityChangesToObject());
            Assert.False(activity.Changed());
            Assert.Equal("Room 2", obj.GetDataRowVal(ActivityFields.Location));
            Assert.Equal(start, obj.GetDataRowVal(ActivityFields.CompletionDate));
            Assert.True(obj.HasChanges());
        }
    }
}

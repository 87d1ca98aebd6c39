/*
 * Drives the global replace dialog from start to finish against a logged-in API session, and runs
 * one duplicate search over the same job-title field. Each test logs in, works through the UI or
 * the API, and logs out. JobTitle reloads an item through ItemsModel after the dialog closes, so
 * the asserts see stored values rather than form state. The reset test first asserts that the
 * contact starts with the title Director, and the duplicate test sets its own titles before it
 * searches.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElneVik;
using Infragistics.Win.UltraWinEditors;
using Mesa;
using MesaUtilities;
using PrivaNo;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// Global replace through its dialog (the field picked, the value typed, OK), then each item
    /// opened again; duplicates found and grouped.
    /// </summary>
    public class WorkbenchTests : StandInTest
    {
        /// <summary>
        /// Object type of a contact. It is the 4 in the field keys "[4],1046" and "[4],-1,1046;"
        /// used below.
        /// </summary>
        private const int ContactType = 4;
        /// <summary>
        /// Item id of the job-title field, the 1046 in those same keys.
        /// </summary>
        private const int JobTitleItem = 1046;
        private static readonly Guid Ada = new Guid("3c0a1b2d-0000-4000-8000-000000000401");
        private static readonly Guid Carl = new Guid("3c0a1b2d-0000-4000-8000-000000000402");
        private static readonly Guid Eve = new Guid("3c0a1b2d-0000-4000-8000-000000000403");

        /// <summary>
        /// Builds a fresh model on each call and loads it with the blocking GetDataWait, so the
        /// read reflects what the server holds now. A missing or non-string value comes back as an
        /// empty string, which is how an unset title is asserted.
        /// </summary>
        private static string JobTitle(MesaApiUi api, Guid id)
        {
            ItemsModel model = new ItemsModel();
            model.Initialize(api);
            model.GetDataWait(id);
            return model.GetValue(JobTitleItem) as string ?? string.Empty;
        }

        [Fact]
        public void GlobalReplaceSetsTheFieldOnTheSelectedItemsOnly()
        {
            MesaApiUi api = new MesaApiUi();
            // An empty string from Login means success. Any other text fails the assert and shows
            // in its output.
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            LookupData selected = new LookupData();
            selected.Add(Ada, ContactType, "Ada Baker", 0);
            selected.Add(Carl, ContactType, "Carl Dunn", 0);

            using (GlobalReplace form = new GlobalReplace(api) { ObjectType = ContactType, SelectedObjects = selected })
            {
                form.Show();
                ((UltraComboEditor)form.Controls.Find("cboItemType", true).Single()).Value = "[4],1046";
                // The value control is found by the same key that was chosen in cboItemType, so
                // that key and this FieldId must match. Single fails if the dialog offers no such
                // control or several.
                RecordFormTests.Descendants(form).OfType<ICBControl>().Single(c => c.FieldId == "[4],1046").Value = "Partner";
                form.AcceptButton.PerformClick();
                // Pump keeps messages flowing until the dialog reports OK, so the replace has
                // finished before the form is disposed and the items are read again.
                RecordFormTests.Pump(() => form.DialogResult == DialogResult.OK);
            }

            Assert.Equal("Partner", JobTitle(api, Ada));
            Assert.Equal("Partner", JobTitle(api, Carl));
            // The third contact was never in SelectedObjects, so its title must stay empty. This
            // shows that the replace touched only the selection.
            Assert.Equal(string.Empty, JobTitle(api, Eve));
            api.Logout();
        }

        [Fact]
        public void GlobalReplaceResetEmptiesTheField()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            // Precondition: the contact starts with a title, so an empty result afterwards can
            // only come from the reset.
            Assert.Equal("Director", JobTitle(api, Ada));
            LookupData selected = new LookupData();
            selected.Add(Ada, ContactType, "Ada Baker", 0);

            using (GlobalReplace form = new GlobalReplace(api) { ObjectType = ContactType, SelectedObjects = selected })
            using (Timer answer = new Timer { Interval = 200 })
            {
                form.Show();
                ((UltraComboEditor)form.Controls.Find("cboItemType", true).Single()).Value = "[4],1046";
                ((CheckBox)form.Controls.Find("chkResetToNothing", true).Single()).Checked = true;
                // The user answers Yes to the question whether to blank the field.
                answer.Tick += delegate
                {
                    // The question is found by its caption among the open forms. Until it appears,
                    // the tick returns and polls again 200 ms later.
                    Form question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == MesaUtils.StandardHeaderQuestionMsg);
                    if (question == null)
                        return;
                    // Stopping first keeps a later tick from clicking again. The & is stripped
                    // from button text because it may carry a mnemonic marker.
                    answer.Stop();
                    question.Controls.OfType<Button>().Single(b => b.Text.Replace("&", string.Empty) == "Yes").PerformClick();
                };
                // Started before OK is clicked, so it is already polling when the question opens
                // from that click.
                answer.Start();
                form.AcceptButton.PerformClick();
                RecordFormTests.Pump(() => form.DialogResult == DialogResult.OK);
            }

            Assert.Equal(string.Empty, JobTitle(api, Ada));
            api.Logout();
        }

        [Fact]
        public void FoundDuplicatesPageWithTheirGroup()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            // Giving both contacts the same title makes them duplicates on that field, whatever
            // values they held before.
            api.SetFieldValues(string.Format("{0},{1}", Ada, Carl), ContactType, 0, JobTitleItem, "Partner");

            Guid resultSet;
            // The search returns its results through resultSet, and the next call reads that same
            // set back as a data table.
            Assert.Equal(string.Empty, api.DuplicatesFind(Guid.Empty, "[4],-1,1046;", out resultSet));
            int rowCount = 0;
            System.Data.DataSet data = null;
            Assert.Equal(string.Empty, api.ReportingGetRecordset(ref resultSet, Guid.Empty, ContactType, "4,-1,1046;", 0, 50, ref data, ref rowCount, Guid.Empty,
                string.Empty, string.Empty, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MinValue, MesaUtilities.ActiveObjects.Both, string.Empty, string.Empty, -1));
            System.Data.DataTable page = data.Tables[0];

            // Indexing [0] throws if either contact is missing from the returned page, so both
            // must be in it.
            System.Data.DataRow ada = page.Select(string.Format("objectid = '{0}'", Ada))[0];
            System.Data.DataRow carl = page.Select(string.Format("objectid = '{0}'", Carl))[0];
            Assert.NotEqual(9999, Convert.ToInt32(ada["subgroupid"]));
            // Matching group and subgroup ids are how the result rows mark the two contacts as
            // duplicates of each other.
            Assert.Equal(ada["subgroupid"], carl["subgroupid"]);
            Assert.Equal(ada["groupid"], carl["groupid"]);
            api.Logout();
        }
    }
}

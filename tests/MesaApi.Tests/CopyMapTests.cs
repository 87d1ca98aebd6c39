/*
 * Builds a copy map from contacts to matters through CopyMapPresenter with a minimal view, then
 * runs Copy To on a contact and saves a new matter from the copied values. MapView only keeps the
 * field map the presenter loads, so the tests read and set FieldMapItem targets directly before
 * Save. A second test checks which target fields a date source and a text source may map to.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using CBMailMerge;
using ElneVik;
using Mesa;
using MesaUtilities;
using PrivaNo;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// A copy map from Contacts to Matters made and saved the way the copy map editor does it
    /// (CopyMapPresenter), then Copy To of a contact (CopyToProcess) and the new matter saved with
    /// the values it was given.
    /// </summary>
    public class CopyMapTests : StandInTest
    {
        private const int ContactType = 4, MatterType = 1001;
        private static readonly Guid AdaBaker = new Guid("3c0a1b2d-0000-4000-8000-000000000401");

        /// <summary>
        /// Keeps the last field map the presenter loads; the object type lists are ignored, since
        /// the tests set the types directly.
        /// </summary>
        private class MapView : ICopyMapView
        {
            public List<FieldMapItem> FieldMap;
            public void LoadObjectTypes(List<ObjectTypeInfo> objectTypes, int sourceObjectType, int targetObjectType) { }
            public void LoadFieldMap(List<FieldMapItem> fieldMap) { FieldMap = fieldMap; }
        }

        [Fact]
        public void ContactIsCopiedToAMatterThroughTheSavedMap()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            MapView view = new MapView();
            CopyMapPresenter presenter = new CopyMapPresenter(view);
            presenter.Initialize(api);
            // Setting the types loads the map into view.FieldMap, so the map is read only after
            // this call.
            presenter.SetObjectTypes(ContactType, MatterType);
            FieldMapItem company = view.FieldMap.Single(m => m.Source.Label == "Company");
            // A lookup maps only to lookups of the same type, which matters have none of.
            Assert.Empty(presenter.GetTargetFields(company.Source));
            foreach (string[] pair in new[] { new[] { "Name", "Name" }, new[] { "Title", "Matter Key" } })
            {
                FieldMapItem mapItem = view.FieldMap.Single(m => m.Source.Label == pair[0]);
                // Each target must be one of the fields GetTargetFields offers for its source.
                mapItem.Target = presenter.GetTargetFields(mapItem.Source).Single(f => f.Label == pair[1]);
            }
            presenter.Save();

            // Opened again, the editor comes back to the same pair of types and their saved map.
            new CopyMapPresenter(view).Initialize(api);
            Assert.Equal("Matter Key", view.FieldMap.Single(m => m.Source.Label == "Title").Target.Label);

            CopyToProcess process = new CopyToProcess();
            ManualResetEvent loaded = new ManualResetEvent(false);
            process.DataLoaded += delegate { loaded.Set(); };
            process.Initialize(api, MatterType, new NameGuidType("Ada Baker", AdaBaker, ContactType));
            // The test fails if DataLoaded does not fire within 30 seconds.
            Assert.True(loaded.WaitOne(30000));
            // Values are keyed by target field id, so Title's value sits under the Matter Key
            // field.
            Assert.Equal("Director", process.Values[MesaSchema.Instance.BuildFieldId(MatterType, 4000)]);

            ItemsModel matter = new ItemsModel();
            matter.Initialize(api);
            matter.NewPlaceholder(MatterType);
            matter.New(MatterType, "New Matter", 0);
            // The copied values are saved into the new matter and then read back from a freshly
            // loaded model.
            Assert.True(matter.Save(process.Values));
            ItemsModel opened = new ItemsModel();
            opened.Initialize(api);
            opened.GetDataWait(matter.ObjectId);
            Assert.Equal("Ada Baker", opened.GetValue(1026));
            Assert.Equal("Director", opened.GetValue(4000));
            api.Logout();
        }

        [Fact]
        public void DateFieldCopiesToDateAndTextFieldsOnly()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            MapView view = new MapView();
            CopyMapPresenter presenter = new CopyMapPresenter(view);
            presenter.Initialize(api);
            presenter.SetObjectTypes(2, 2);
            FieldMapItem startDate = view.FieldMap.Single(m => m.Source.Label == "Start Date");
            // Labels are sorted, and a null label becomes "", so the blank choice comes first.
            Assert.Equal(new[] { "", "End Date", "Location", "Start Date", "Status", "Subject" },
                presenter.GetTargetFields(startDate.Source).Select(f => f.Label ?? "").OrderBy(l => l));
            // Text still takes numbers.
            FieldMapItem subject = view.FieldMap.Single(m => m.Source.Label == "Subject");
            Assert.Contains(presenter.GetTargetFields(subject.Source), f => f.Label == "Percent Complete");
            api.Logout();
        }
    }
}

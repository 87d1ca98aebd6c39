/*
 * Imports contacts from a CSV written to a temp file, following the server's import sequence. The
 * file is uploaded and recognised, its columns are read, and a mapping is saved as an
 * ImportSettingsFile and loaded back as a MappingObject. ValidateImportData, Import_Prepare and
 * Import_Commit then run on that mapping. Each test writes its own text through Upload and checks
 * the outcome through the contact list or the validation errors, and Dispose removes the file
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GartaTec;
using Mesa;
using MesaUtilities;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// Import of a CSV file of contacts the way the import form runs it: upload, columns, mapping
    /// through an ImportSettingsFile, validate, prepare and commit through MesaApi.
    /// </summary>
    public class ImportTests : StandInTest
    {
        private const int ContactType = 4;
        /// <summary>
        /// The file name is new for every test instance, and xUnit creates an instance for each
        /// test, so no two tests share a file.
        /// </summary>
        private readonly string _csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");

        public override void Dispose()
        {
            File.Delete(_csv);
            base.Dispose();
        }

        /// <summary>Uploads the file, maps its columns to the contact fields of the same label, and gives the mapping.</summary>
        private MappingObject Upload(MesaApiUi api, string text, ImportMergeSettings merge)
        {
            File.WriteAllText(_csv, text);
            int nextByte;
            // Before the upload the server must not know the file, so this path and length return
            // Guid.Empty. After UploadFile, the same call returns the new file's id.
            Guid fileId = api.ImportFileExists(_csv, new FileInfo(_csv).Length, UploadFileType.CSV, out nextByte);
            Assert.Equal(Guid.Empty, fileId);
            fileId = api.UploadFile(new MesaFile { MesaObjId = Guid.NewGuid(), FilePathAndName = _csv, FileSize = new FileInfo(_csv).Length }, UploadFileType.CSV);
            Assert.Equal(fileId, api.ImportFileExists(_csv, new FileInfo(_csv).Length, UploadFileType.CSV, out nextByte));
            int rowCount;
            // Import_GetCsvFileSchema gives one FieldExpression per header column. rowCount is not
            // used afterwards.
            List<FieldExpression> columns = api.Import_GetCsvFileSchema(fileId, out rowCount);

            ImportObjectNew contact = new ImportObjectNew { ObjectNumber = 0, ObjectType = ContactType };
            foreach (FieldExpression column in columns)
            {
                // First Name and Last Name go to items 1078 and 1079. Every other column, Birthday
                // included, goes to 1600.
                int itemType = column.Field == "First Name" ? 1078 : column.Field == "Last Name" ? 1079 : 1600;
                contact.FieldMappings.Add(new FieldMap(contact, new SchemaItem(itemType, ContactType, column.Field, 0)) { SourceField = column });
            }
            DuplicateChecking dupes = new DuplicateChecking { ObjectType = ContactType, ImportMergeSettings = merge };
            // Mappings to 1600 are left out, so duplicates are checked on the two name fields
            // only.
            dupes.DuplicateFields.AddRange(contact.FieldMappings.Where(m => m.FieldType != 1600).Select(m => m.ToDupeCheckingArgs()));
            ImportSettingsFile settings = new ImportSettingsFile { Name = "Contacts", TypeOfImport = UploadFileType.CSV, FullObjectList = new List<ImportObjectNew> { contact } };
            settings.DuplicateCheckingSettings.Add(dupes);
            Guid settingsId = api.ImportSaveSettings(settings);
            // The settings make a round trip: saved, loaded for this file and converted. FileGuid
            // is set on the result because the validate, prepare and commit calls read it from the
            // mapping.
            MappingObject mapping = api.ImportLoadSettings(settingsId, fileId, string.Empty).ConvertToMappingObject(null);
            mapping.FileGuid = fileId;
            return mapping;
        }

        /// <summary>The contacts' names as the type's list shows them.</summary>
        private static List<string> ContactNames(MesaApiUi api)
        {
            // Lists the active contacts with no extra columns and the widest date range.
            // Initialize loads the list, rows are read by index with "name" parsed to a string,
            // and Close runs before the names are returned.
            VirtualRecordset list = new VirtualRecordset(api, ContactType, new List<ReportField>(), -1, null, Guid.Empty, Guid.Empty, Guid.Empty,
                string.Empty, string.Empty, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MaxValue, ActiveObjects.Active, string.Empty, string.Empty);
            list.Initialize();
            List<string> names = new List<string>();
            for (int i = 0; i < list.Count; i++)
                names.Add(MesaUtilsBase.ParseString(((System.Data.DataRow)list[i])["name"]));
            list.Close();
            return names;
        }

        [Fact]
        public void ImportCreatesOneContactPerRowAndSkipsTheDuplicate()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            // Three rows: a new contact with a birthday, one whose name differs only in case from
            // an existing contact, and one whose quoted last name holds a comma and stays one
            // column.
            MappingObject mapping = Upload(api, "First Name,Last Name,Birthday\r\nAnn,Lee,1980-04-02\r\nada,Baker,\r\nBo,\"Ng, Jr\",\r\n", ImportMergeSettings.SkipExisting);

            Assert.Empty(api.ValidateImportData(mapping, Guid.NewGuid()));
            System.Data.DataTable added;
            // The import id returned here, asserted non-empty, is what Import_Commit takes.
            Guid importId = api.Import_Prepare(mapping, mapping.FileGuid, string.Empty, out added);
            Assert.NotEqual(Guid.Empty, importId);
            api.Import_Commit(mapping, mapping.FileGuid, importId, out added);

            List<string> names = ContactNames(api);
            Assert.Contains("Ann Lee", names);
            Assert.Contains("Bo Ng, Jr", names);
            // SkipExisting leaves the existing contact alone, so its name appears once when
            // compared ignoring case.
            Assert.Equal(1, names.Count(n => n.Equals("Ada Baker", StringComparison.OrdinalIgnoreCase)));
            // Five names are the contacts already present plus the two rows actually added, which
            // means three were present before.
            Assert.Equal(5, names.Count);
            api.Logout();
        }

        [Fact]
        public void RowWithNoDateFailsValidation()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            MappingObject mapping = Upload(api, "First Name,Last Name,Birthday\r\nAnn,Lee,1980-04-02\r\nBo,Ng,someday\r\n", ImportMergeSettings.None);

            ImportDataError error = Assert.Single(api.ValidateImportData(mapping, Guid.NewGuid()));
            Assert.Equal(ImportDataErrorType.InvalidDateFormat, error.ErrorType);
            Assert.Equal("Birthday", error.ColumnName);
            // Records are counted from the first data row, so the bad second row is record 2.
            Assert.Equal(new List<int> { 2 }, error.RecordIDs);
            api.Logout();
        }
    }
}

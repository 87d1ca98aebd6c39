/*
 * Drives a CSV import from the client. The file is uploaded, continuing a partial upload, and its
 * column headers and first row fill the grid; each row's Field cell maps that column to one field
 * of the chosen object type. _importObject holds those mappings and is rebuilt whenever the type
 * changes; ShowMappings redraws the grid from it and hands it to the duplicate criteria control.
 * BuildSettings packs the mappings and duplicate settings into a settings file, which Save stores,
 * Load reapplies and Import turns into the mapping that is validated, prepared and committed.
 * Every button goes through Run, so a thrown error becomes a message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mesa;
using MesaApi;
using MesaUtilities;
using Torlaro.Import;

namespace SolvoTro
{
    /// <summary>
    /// Tools > Import: uploads a CSV file, maps its columns to the fields of an object type, takes
    /// the duplicate checking settings, saves or loads them as an import settings file, and runs
    /// validate, prepare and commit on the server. An ACT! backup is checked against the server.
    /// </summary>
    public class ImportForm : Form
    {
        /// <summary>
        /// Picking this in OnFieldChosen clears the column's map, and unless a field carries this
        /// very name, no new map is made.
        /// </summary>
        private const string NotImported = "(do not import)";
        private readonly MesaApiUi _api;
        private readonly TextBox txtFile = new TextBox { Width = 380 };
        private readonly ComboBox cboType = new ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, Width = 160 };
        private readonly ComboBox cboSettings = new ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, Width = 160 };
        private readonly TextBox txtSettingsName = new TextBox { Width = 140 };
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
        private readonly DataGridViewComboBoxColumn colField = new DataGridViewComboBoxColumn { HeaderText = "Field", Width = 200, FlatStyle = FlatStyle.Flat };
        private readonly DuplicateCriteriaControl dupes = new DuplicateCriteriaControl { Dock = DockStyle.Bottom, Height = 230, ShowItemType = false, ShowImportSettings = true };
        private readonly Label lblStatus = new Label { AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
        /// <summary>
        /// Guid.Empty until OpenFile uploads a CSV; Import refuses to run while it is empty, and
        /// CheckActBackup replaces it with the id of the uploaded backup.
        /// </summary>
        private Guid _fileId = Guid.Empty;
        /// <summary>
        /// The row count the server reported for the opened file, shown in the status line when the
        /// file opens and after an import.
        /// </summary>
        private int _rowCount;
        /// <summary>
        /// The columns of the opened file; the grid rows are built in the same order. It is never
        /// null, since a null schema becomes an empty list.
        /// </summary>
        private List<FieldExpression> _columns = new List<FieldExpression>();
        /// <summary>One map a field of the chosen type; a mapped one holds its column.</summary>
        private ImportObjectNew _importObject = new ImportObjectNew();

        /// <summary>
        /// objectType preselects the matching entry in the type list; with no match nothing is
        /// selected and ObjectType reads -1.
        /// </summary>
        public ImportForm(MesaApiUi api, int objectType)
        {
            _api = api;
            Text = "Import";
            ClientSize = new Size(760, 600);

            Button btnBrowse = new Button { Text = "Browse...", AutoSize = true };
            Button btnOpen = new Button { Text = "Open", AutoSize = true };
            Button btnLoad = new Button { Text = "Load", AutoSize = true };
            Button btnSave = new Button { Text = "Save settings as", AutoSize = true };
            Button btnImport = new Button { Text = "Import", AutoSize = true };
            Button btnAct = new Button { Text = "ACT! Backup...", AutoSize = true };
            Button btnClose = new Button { Text = "Close", AutoSize = true };
            btnClose.Click += delegate { Close(); };
            btnBrowse.Click += OnBrowse;
            // Every action runs inside Run, so its exceptions become an error message instead of
            // escaping the event handler.
            btnOpen.Click += delegate { Run(OpenFile); };
            btnLoad.Click += delegate { Run(LoadSettings); };
            btnSave.Click += delegate { Run(SaveSettings); };
            btnImport.Click += delegate { Run(Import); };
            btnAct.Click += delegate { Run(CheckActBackup); };

            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 64 };
            top.Controls.AddRange(new Control[] { new Label { Text = "CSV file:", AutoSize = true, Padding = new Padding(0, 6, 0, 0) }, txtFile, btnBrowse, btnOpen,
                new Label { Text = "Import into:", AutoSize = true, Padding = new Padding(0, 6, 0, 0) }, cboType,
                new Label { Text = "Settings:", AutoSize = true, Padding = new Padding(0, 6, 0, 0) }, cboSettings, btnLoad, txtSettingsName, btnSave });
            FlowLayoutPanel bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            bottom.Controls.AddRange(new Control[] { btnImport, btnAct, btnClose, lblStatus });

            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Column", ReadOnly = true, Width = 180 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "First row", ReadOnly = true, Width = 220 });
            grid.Columns.Add(colField);
            // A combo box cell normally commits its value only when the cell is left; committing
            // while it is dirty makes CellValueChanged, and so OnFieldChosen, fire as soon as an
            // entry is picked.
            grid.CurrentCellDirtyStateChanged += delegate { if (grid.IsCurrentCellDirty) grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            grid.CellValueChanged += OnFieldChosen;

            // Docking follows the reverse of the add order, so bottom, top and the duplicate
            // control take their edges first, and the grid, added first, fills what is left.
            Controls.Add(grid);
            Controls.Add(dupes);
            Controls.Add(top);
            Controls.Add(bottom);
            CancelButton = btnClose;

            foreach (SchemaObject type in OutlookRequestManager.Instance.GetObjectTypeList(true))
            {
                cboType.Items.Add(type);
                if (type.Id == objectType)
                    cboType.SelectedItem = type;
            }
            // Attached after the loop above, so the preselection does not load the fields; the
            // explicit call below loads them once.
            cboType.SelectedIndexChanged += delegate { Run(LoadFields); };
            // Set before ListSettings binds the server's settings table: entries show its name
            // column, and SelectedValue gives its id, which LoadSettings parses as a Guid.
            cboSettings.DisplayMember = "name";
            cboSettings.ValueMember = "id";
            Run(LoadFields);
            Run(ListSettings);
        }

        /// <summary>
        /// -1 when no type is selected.
        /// </summary>
        private int ObjectType { get { SchemaObject type = cboType.SelectedItem as SchemaObject; return type == null ? -1 : type.Id; } }

        /// <summary>Runs a step; the server's errors that reach here are shown.</summary>
        private void Run(Action step)
        {
            try
            {
                // The wait cursor is reset in finally, whether the step succeeds or throws.
                Cursor = Cursors.WaitCursor;
                step();
            }
            catch (Exception ex)
            {
                // Only the exception's message is shown.
                MesaUtils.ShowErrMsg(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void OnBrowse(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtFile.Text = dialog.FileName;
                    // A chosen file is opened at once, as the Open button would do.
                    Run(OpenFile);
                }
            }
        }

        /// <summary>The chosen type's fields, each an unmapped map of the import object, kept in label order.</summary>
        private void LoadFields()
        {
            // A fresh object drops the maps of the previously chosen type; object number 0 is what
            // BuildSettings lists as the top-level object.
            _importObject = new ImportObjectNew { ObjectNumber = 0, ObjectType = ObjectType, TableName = MappingObject.DefaultDataTableName };
            // Each row's itemtype, name and lookuptype make one field of the type; when no table
            // comes back the object has no fields, and only NotImported is offered.
            DataTable fields = _api.GetFieldInformation(ObjectType);
            if (fields != null)
                foreach (DataRow row in fields.Rows)
                    _importObject.InsertFieldMap(new FieldMap(_importObject, new SchemaItem(MesaUtilsBase.ParseInteger(row["itemtype"], 0), ObjectType,
                        MesaUtilsBase.ParseString(row["name"]), MesaUtilsBase.ParseInteger(row["lookuptype"], 0))));
            // The combo entries are rebuilt before ShowMappings writes the cells, since a combo
            // box cell's value must be one of its column's items.
            colField.Items.Clear();
            colField.Items.Add(NotImported);
            colField.Items.AddRange(_importObject.FieldMappings.Select(m => (object)m.DisplayName).ToArray());
            // Columns whose header matches a field's display name are mapped automatically, and
            // !IsMapped keeps a field from taking a second column. Example: headers Name, Name,
            // Phone and a field Name map only the first Name column.
            foreach (FieldExpression column in _columns)
            {
                FieldMap map = _importObject.FieldMappings.FirstOrDefault(m => !m.IsMapped && MesaUtilsBase.StringsAreEqual(m.DisplayName, column.Field));
                if (map != null)
                    map.SourceField = new FieldExpression(column);
            }
            ShowMappings();
        }

        /// <summary>Uploads the file (resuming what the server already has) and lists its columns with the first row.</summary>
        private void OpenFile()
        {
            FileInfo file = new FileInfo(txtFile.Text);
            // A missing path becomes a FileNotFoundException, which Run shows.
            if (!file.Exists)
                throw new FileNotFoundException("The file does not exist.", txtFile.Text);
            int nextByte;
            // Asks whether the server already holds this path with this length; if it does, the
            // call returns that file's id and the byte where the upload continues.
            Guid fileId = _api.ImportFileExists(file.FullName, file.Length, UploadFileType.CSV, out nextByte);
            // Otherwise the upload starts under a new id.
            if (fileId == Guid.Empty)
                fileId = Guid.NewGuid();
            // The id that UploadFile returns is kept for every later call on the file.
            _fileId = _api.UploadFile(new MesaFile { MesaObjId = fileId, FilePathAndName = file.FullName, FileSize = file.Length, NextByte = nextByte }, UploadFileType.CSV);
            // The server reads the header into columns and reports the row count; a null list
            // becomes empty, so the loops below do nothing.
            _columns = _api.Import_GetCsvFileSchema(_fileId, out _rowCount) ?? new List<FieldExpression>();
            // The page read with 0 and 1 from the file's restore database fills the First row
            // column; an empty or null table leaves that column blank.
            DataTable firstRow = _api.Import_GetDataPage(MappingObject.GetRestoreDbName(_fileId), MappingObject.DefaultDataTableName, 0, 1);

            grid.Rows.Clear();
            // Each row starts as not imported; LoadFields below then maps matching headers, and
            // ShowMappings rewrites the Field cells.
            foreach (FieldExpression column in _columns)
                grid.Rows.Add(column.Field, firstRow != null && firstRow.Rows.Count > 0 ? firstRow.Rows[0][column.Field] : string.Empty, NotImported);
            // LoadFields runs after the grid is filled, so its automatic mapping sees the new
            // columns and is displayed.
            LoadFields();
            lblStatus.Text = string.Format("{0} rows in {1}.", _rowCount, file.Name);
        }

        /// <summary>Shows each column's field and offers the mapped fields to the duplicate checking.</summary>
        private void ShowMappings()
        {
            // The handler is detached while the cells are written, since OnFieldChosen itself
            // calls ShowMappings and would otherwise run once for every row.
            grid.CellValueChanged -= OnFieldChosen;
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Rows are matched to maps by the header text in the first cell.
                FieldMap map = _importObject.FieldMappings.FirstOrDefault(m => m.IsMapped && m.SourceField.Field == (string)row.Cells[0].Value);
                row.Cells[2].Value = map == null ? NotImported : map.DisplayName;
            }
            grid.CellValueChanged += OnFieldChosen;

            // The current criteria are read before the control gets the new import object and
            // type, then put back, so the user's choices survive a remapping.
            string criteria = dupes.DuplicateCheckingArguments;
            dupes.ImportId = _fileId;
            dupes.ImportObjects = new List<ImportObjectNew> { _importObject };
            dupes.ItemType = ObjectType;
            dupes.SetDuplicateCheckingArgs(criteria, false);
        }

        private void OnFieldChosen(object sender, DataGridViewCellEventArgs e)
        {
            // Only edits of the Field column count; the header row and the other columns are
            // ignored.
            if (e.RowIndex < 0 || e.ColumnIndex != 2)
                return;
            // Every grid row was built from _columns, so First finds the column.
            FieldExpression column = _columns.First(c => c.Field == (string)grid.Rows[e.RowIndex].Cells[0].Value);
            // A column feeds one field at a time, so any map already taking it is cleared first.
            foreach (FieldMap map in _importObject.FieldMappings.Where(m => m.IsMapped && m.SourceField.Field == column.Field))
                map.ClearSource();
            // Picking NotImported matches no field and leaves the column unmapped. Picking a field
            // that another column holds moves it: the assignment replaces that map's source, and
            // ShowMappings then shows the other row as not imported.
            FieldMap chosen = _importObject.FieldMappings.FirstOrDefault(m => m.DisplayName == (string)grid.Rows[e.RowIndex].Cells[2].Value);
            if (chosen != null)
                chosen.SourceField = new FieldExpression(column);
            ShowMappings();
        }

        private ImportSettingsFile BuildSettings()
        {
            // The settings hold one object, the one being mapped, as both the full list and the
            // only top-level object.
            ImportSettingsFile settings = new ImportSettingsFile
            {
                TypeOfImport = UploadFileType.CSV,
                Name = txtSettingsName.Text,
                FullObjectList = new List<ImportObjectNew> { _importObject },
                TopLevelObjects = new List<int> { _importObject.ObjectNumber }
            };
            DuplicateChecking duplicateChecking = dupes.GetDuplicateCheckingSettings();
            // Tagging the duplicate settings with the type lets LoadSettings find them again by
            // the saved object's type.
            duplicateChecking.ObjectType = ObjectType;
            settings.DuplicateCheckingSettings.Add(duplicateChecking);
            return settings;
        }

        private void ListSettings()
        {
            // Binding the server's list replaces the entries each time this runs, as after a save.
            cboSettings.DataSource = _api.Import_GetServerSettingsFiles(UploadFileType.CSV);
        }

        private void SaveSettings()
        {
            // A name is required; the exception reaches the user through Run.
            if (string.IsNullOrEmpty(txtSettingsName.Text))
                throw new InvalidOperationException("Type a name for the settings.");
            // An empty id from the server leaves the list and the status unchanged.
            if (_api.ImportSaveSettings(BuildSettings()) != Guid.Empty)
            {
                ListSettings();
                lblStatus.Text = string.Format("Settings \"{0}\" saved.", txtSettingsName.Text);
            }
        }

        /// <summary>Takes the type, the mapped columns (found through FindSimilarField) and the duplicate checking of a saved settings file.</summary>
        private void LoadSettings()
        {
            // Nothing happens while no settings entry is selected.
            if (cboSettings.SelectedValue == null)
                return;
            // The settings are loaded against the opened file and its restore database.
            ImportSettingsFile settings = _api.ImportLoadSettings(MesaUtilsBase.ParseGuid(cboSettings.SelectedValue), _fileId, MappingObject.GetRestoreDbName(_fileId));
            if (settings == null || settings.FullObjectList == null || settings.FullObjectList.Count == 0)
                return;
            ImportObjectNew saved = settings.FullObjectList[0];
            // Selecting another type fires SelectedIndexChanged, which rebuilds _importObject for
            // that type and maps matching headers. With the same type already selected no event
            // fires and the current object stays; if no listed type matches, nothing is selected.
            cboType.SelectedItem = cboType.Items.Cast<SchemaObject>().FirstOrDefault(t => t.Id == saved.ObjectType);
            // All maps, the automatic ones included, are cleared so that only the saved mapping
            // applies.
            foreach (FieldMap map in _importObject.FieldMappings)
                map.ClearSource();
            // Only saved maps whose column exists in the opened file are used; FindSimilarField
            // finds the current object's counterpart, and maps without one are skipped.
            foreach (FieldMap savedMap in saved.FieldMappings.Where(m => m.IsMapped && _columns.Any(c => c.Field == m.SourceField.Field)))
            {
                FieldMap map = _importObject.FindSimilarField(savedMap);
                if (map != null)
                    map.SourceField = new FieldExpression(savedMap.SourceField);
            }
            txtSettingsName.Text = settings.Name;
            ShowMappings();
            // Duplicate checking comes from the entry saved for the same type, or is null when
            // there is none.
            dupes.SetDuplicateChecking(settings.DuplicateCheckingSettings.FirstOrDefault(d => d.ObjectType == saved.ObjectType));
        }

        /// <summary>Validates the mapping, then prepares and commits the import; the rows that fail validation are listed.</summary>
        private void Import()
        {
            // An import needs an uploaded file.
            if (_fileId == Guid.Empty)
                throw new InvalidOperationException("Open a CSV file first.");
            // A null mapping is reported as no column having a field.
            MappingObject mapping = BuildSettings().ConvertToMappingObject(null);
            if (mapping == null)
                throw new InvalidOperationException("Choose the field of at least one column.");
            // The mapping is bound to the uploaded file and records the local path.
            mapping.FileGuid = _fileId;
            mapping.Path = txtFile.Text;

            // Validation runs under a new id. Any returned error stops the import before anything
            // is prepared, and each error becomes one line of the message.
            List<ImportDataError> errors = _api.ValidateImportData(mapping, Guid.NewGuid());
            if (errors != null && errors.Count > 0)
            {
                lblStatus.Text = "Nothing was imported.";
                MesaUtils.ShowErrMsg(string.Join(Environment.NewLine, errors.Select(DescribeError)));
                return;
            }
            DataTable added;
            string database = MappingObject.GetRestoreDbName(_fileId);
            // Prepare yields the import id that Commit needs; an empty id ends the import with the
            // status unchanged.
            Guid importId = _api.Import_Prepare(mapping, _fileId, database, out added);
            if (importId == Guid.Empty)
                return;
            // Commit uses the same mapping, file and import id as Prepare.
            _api.Import_Commit(mapping, _fileId, importId, out added);
            // The count shown is the rows the schema reported, not the rows the import added.
            lblStatus.Text = string.Format("Import of {0} into {1} finished ({2} rows read).", Path.GetFileName(txtFile.Text), cboType.Text, _rowCount);
        }

        /// <summary>"Birthday: rows 2, 4-6 hold no valid date."</summary>
        private static string DescribeError(ImportDataError error)
        {
            // Record ids are folded into runs. GetLastIndexInRange gives the index where the run
            // starting at i ends, and setting i to it makes the loop's increment skip the run.
            // Example: ids 2, 4, 5, 6 give "2" at i = 0, then "4-6" for i = 1 to 3, so the text
            // reads rows 2, 4-6.
            List<string> ranges = new List<string>();
            for (int i = 0; i < error.RecordIDs.Count; i++)
            {
                int last = ImportDataError.GetLastIndexInRange(error, i);
                ranges.Add(last == i ? error.RecordIDs[i].ToString() : string.Format("{0}-{1}", error.RecordIDs[i], error.RecordIDs[last]));
                i = last;
            }
            // Uses the field's display name when the error names a field, and the file's column
            // name otherwise.
            string column = error.StaticField != null ? error.StaticField.DisplayName : error.ColumnName;
            // The verb agrees with the count: one record "holds" and several "hold". Every other
            // error type reads "cannot be imported".
            string problem = error.ErrorType == ImportDataErrorType.InvalidDateFormat ? "hold" + (error.RecordIDs.Count > 1 ? string.Empty : "s") + " no valid date" : "cannot be imported";
            // Example: one invalid date in row 3 of Birthday gives "Birthday: row 3 holds no valid
            // date."
            return string.Format("{0}: row{1} {2} {3}.", column, error.RecordIDs.Count > 1 ? "s" : string.Empty, string.Join(", ", ranges), problem);
        }

        /// <summary>Takes the database backup out of an ACT! backup file and asks the server whether it can restore it.</summary>
        private void CheckActBackup()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "ACT! backup files (*.zip)|*.zip|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // Each check extracts into its own new temporary folder, so the files of earlier
                // extractions are not overwritten.
                string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(folder);
                string backup = ActExtractor.UnzipActBackupFile(dialog.FileName, folder);
                // An empty path means no database backup was found in the archive.
                if (string.IsNullOrEmpty(backup))
                    throw new InvalidOperationException("The file holds no ACT! database backup.");
                // The server is asked before uploading, so nothing is sent when it cannot restore
                // ACT! data.
                if (!_api.ImportServerCanRestoreActData())
                    throw new InvalidOperationException("The server cannot restore ACT! data, so the backup cannot be imported.");
                // Unlike OpenFile, this makes no resume check; the upload's id replaces _fileId.
                _fileId = _api.UploadFile(new MesaFile { MesaObjId = Guid.NewGuid(), FilePathAndName = backup, FileSize = new FileInfo(backup).Length }, UploadFileType.ACT);
                lblStatus.Text = string.Format("{0} uploaded.", Path.GetFileName(backup));
            }
        }
    }
}

// Stand-in for the product's server (stubs/MesaServer): the import of a CSV file of records. It keeps
// the uploaded file (chunks of Set_MesaImportUpload), answers its columns and pages, validates a
// mapping (dates), prepares and commits it (one item a row through RecordService, duplicates as the
// duplicate-checking settings say), keeps saved settings files, and cannot restore ACT! backups (it
// has no database server).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Mesa;
using MesaUtilities;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    public class ImportService
    {
        private const int NameItem = 1026, FirstNameItem = 1078, LastNameItem = 1079;
        private static readonly ConditionalWeakTable<ServerData, ImportService> _services = new ConditionalWeakTable<ServerData, ImportService>();

        private class ImportFile
        {
            public Guid Id;
            public string Path;
            public long Size;
            public UploadFileType Type;
            public MemoryStream Data = new MemoryStream();
        }

        private readonly ServerData _data;
        private readonly RecordService _records;
        private readonly object _sync = new object();
        private readonly Dictionary<Guid, ImportFile> _files = new Dictionary<Guid, ImportFile>();
        /// <summary>The file a session last asked for and the server did not have: the session's next new upload is that file.</summary>
        private readonly Dictionary<Guid, ImportFile> _asked = new Dictionary<Guid, ImportFile>();
        private readonly Dictionary<Guid, ImportSettingsFile> _settings = new Dictionary<Guid, ImportSettingsFile>();
        /// <summary>Each prepared import: the file it was prepared for.</summary>
        private readonly Dictionary<Guid, Guid> _prepared = new Dictionary<Guid, Guid>();

        public static ImportService For(ServerData data)
        {
            return _services.GetValue(data, d => new ImportService(d));
        }

        private ImportService(ServerData data)
        {
            _data = data;
            _records = RecordService.For(data);
        }

        /// <summary>Appends one uploaded chunk to the import file; false when the chunk is not of an import.</summary>
        public bool AppendUpload(ServerSession session, Guid id, UploadFileType type, byte[] data, int count)
        {
            if (type != UploadFileType.CSV && type != UploadFileType.ACT)
                return false;
            lock (_sync)
            {
                ImportFile file;
                if (!_files.TryGetValue(id, out file))
                {
                    _asked.TryGetValue(session.SessionId, out file);
                    _asked.Remove(session.SessionId);
                    _files[id] = file = new ImportFile { Id = id, Path = file == null ? string.Empty : file.Path, Size = file == null ? 0 : file.Size, Type = type };
                }
                lock (file.Data)
                    file.Data.Write(data, 0, Math.Min(count, data.Length));
                return true;
            }
        }

        private ImportFile File(Guid id)
        {
            return ServerData.Existing(_sync, _files, id, "The import file does not exist on the server. Upload it again.");
        }

        /// <summary>The file by its database name (MappingObject.GetRestoreDbName) or its id.</summary>
        private ImportFile File(string databaseName)
        {
            lock (_sync)
                return File(_files.Keys.FirstOrDefault(id => MappingObject.GetRestoreDbName(id) == databaseName || id.ToString() == databaseName));
        }

        #region The file's table

        /// <summary>The file as the table "ImportTable": the first line names the columns, each further line is a row.</summary>
        private static DataTable ReadCsv(ImportFile file)
        {
            DataTable table = new DataTable(MappingObject.DefaultDataTableName);
            string text;
            lock (file.Data)
                text = Encoding.UTF8.GetString(file.Data.ToArray());
            List<List<string>> lines = ParseCsv(text);
            if (lines.Count == 0)
                return table;
            foreach (string name in lines[0])
                table.Columns.Add(table.Columns.Contains(name) || name.Length == 0 ? "Column" + (table.Columns.Count + 1) : name, typeof(string));
            foreach (List<string> line in lines.Skip(1).Where(l => l.Any(v => v.Length > 0)))
                table.Rows.Add(line.Take(table.Columns.Count).Cast<object>().ToArray());
            return table;
        }

        /// <summary>Comma-separated values; quoted values may hold commas, doubled quotes and line breaks.</summary>
        private static List<List<string>> ParseCsv(string text)
        {
            List<List<string>> lines = new List<List<string>>();
            List<string> line = new List<string>();
            StringBuilder value = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { value.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else value.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { line.Add(value.ToString().Trim()); value.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    line.Add(value.ToString().Trim()); value.Clear();
                    lines.Add(line); line = new List<string>();
                }
                else if (c != '\uFEFF') value.Append(c);
            }
            if (value.Length > 0 || line.Count > 0) { line.Add(value.ToString().Trim()); lines.Add(line); }
            return lines;
        }

        private static List<FieldExpression> Columns(DataTable table)
        {
            List<FieldExpression> columns = new List<FieldExpression>();
            foreach (DataColumn column in table.Columns)
                columns.Add(new FieldExpression(column) { SampleData = table.Rows.Count > 0 ? table.Rows[0][column].ToString() : string.Empty });
            return columns;
        }

        private static DataTable Page(DataTable table, int first, int pageSize)
        {
            DataTable page = table.Clone();
            foreach (DataRow row in table.Rows.Cast<DataRow>().Skip(Math.Max(0, first)).Take(pageSize))
                page.ImportRow(row);
            return page;
        }

        #endregion

        #region Validate, prepare, commit

        private static string Value(FieldMap map, DataRow row)
        {
            if (map.SourceField.IsStaticString)
                return map.SourceField.Field;
            return row.Table.Columns.Contains(map.SourceField.Field) ? MesaUtilsBase.ParseString(row[map.SourceField.Field]).Trim() : string.Empty;
        }

        private IEnumerable<FieldMap> Maps(ImportObjectNew importObject)
        {
            return importObject.FieldMappings.Where(m => m.IsMapped && m.ObjectType == importObject.ObjectType && !m.IsParentFieldMap);
        }

        /// <summary>Values of date fields that are no dates: one error a column (or static value), with the rows (numbered from 1).</summary>
        public List<ImportDataError> Validate(MappingObject mapping)
        {
            DataTable table = ReadCsv(File(mapping.FileGuid));
            List<ImportDataError> errors = new List<ImportDataError>();
            foreach (ImportObjectNew importObject in mapping.ImportObjects)
            {
                foreach (FieldMap map in Maps(importObject))
                {
                    ServerField field = _data.Fields.FirstOrDefault(f => f.ObjectType == map.ObjectType && f.ItemType == map.FieldType);
                    if (field == null || field.CtsDataType != typeof(DateTime).FullName)
                        continue;
                    ImportDataError error = new ImportDataError { ErrorType = ImportDataErrorType.InvalidDateFormat, ColumnName = map.SourceField.Field,
                        StaticField = map.SourceField.IsStaticString ? map : null };
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        DateTime date;
                        string value = Value(map, table.Rows[i]);
                        if (value.Length > 0 && !DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                            error.RecordIDs.Add(i + 1);
                    }
                    if (error.RecordIDs.Count > 0)
                        errors.Add(error);
                }
            }
            return errors;
        }

        public Guid Prepare(Guid fileId, MappingObject mapping)
        {
            File(fileId);
            if (mapping == null || !mapping.ImportObjects.Any(o => Maps(o).Any()))
                throw new InvalidOperationException("No column of the file is mapped to a field.");
            List<ImportDataError> errors = Validate(mapping);
            if (errors.Count > 0)
                throw new InvalidOperationException(string.Format("The column {0} holds values that are no dates.", errors[0].ColumnName));
            Guid importId = Guid.NewGuid();
            lock (_sync)
                _prepared[importId] = fileId;
            return importId;
        }

        /// <summary>
        /// One item a row and import object; a row that matches an item on the duplicate fields
        /// updates it, is skipped, or is the only kind imported, as the object type's settings say.
        /// </summary>
        public void Commit(ServerSession session, Guid fileId, MappingObject mapping, Guid importId)
        {
            lock (_sync)
            {
                Guid prepared;
                if (!_prepared.TryGetValue(importId, out prepared) || prepared != fileId)
                    throw new InvalidOperationException("The import was not prepared for this file.");
                _prepared.Remove(importId);
            }
            DataTable table = ReadCsv(File(fileId));
            int created = 0, updated = 0, skipped = 0;
            foreach (DataRow row in table.Rows)
            {
                Dictionary<int, Guid> items = new Dictionary<int, Guid>();
                foreach (ImportObjectNew importObject in mapping.ImportObjects)
                {
                    Dictionary<int, string> values = new Dictionary<int, string>();
                    foreach (FieldMap map in Maps(importObject))
                        values[map.FieldType] = Value(map, row);
                    if (!values.Values.Any(v => v.Length > 0))
                        continue;
                    DuplicateChecking dupes = mapping.DuplicateCheckingSettings == null ? null
                        : mapping.DuplicateCheckingSettings.FirstOrDefault(d => d.ObjectType == importObject.ObjectType);
                    ImportMergeSettings merge = dupes == null || dupes.DuplicateFields.Count == 0 ? ImportMergeSettings.None : dupes.ImportMergeSettings;
                    ServerRecord existing = merge == ImportMergeSettings.None ? null : FindExisting(importObject.ObjectType, dupes.DuplicateFields, values);
                    if (existing == null && merge != ImportMergeSettings.OnlyImportExisting)
                    {
                        existing = _records.InsertUpdate(importObject.ObjectType, ItemName(values), session.User.Id, Guid.NewGuid(), 0);
                        Save(existing.Id, values, false);
                        created++;
                    }
                    else if (existing != null && merge != ImportMergeSettings.SkipExisting)
                    {
                        Save(existing.Id, values, dupes.AllowBlankFields);
                        updated++;
                    }
                    else
                    {
                        skipped++;
                    }
                    if (existing != null)
                        items[importObject.ObjectNumber] = existing.Id;
                }
                foreach (ObjectLinkNew link in mapping.ObjectLinks)
                    if (items.ContainsKey(link.Object1.ObjectNumber) && items.ContainsKey(link.Object2.ObjectNumber))
                        _records.Relate(items[link.Object1.ObjectNumber], items[link.Object2.ObjectNumber], true);
            }
            Console.WriteLine("import {0}: {1} created, {2} updated, {3} skipped", fileId, created, updated, skipped);
        }

        /// <summary>The name mapped, else first and last name, else the first value.</summary>
        private static string ItemName(Dictionary<int, string> values)
        {
            string value;
            if (values.TryGetValue(NameItem, out value) && value.Length > 0)
                return value;
            string name = string.Join(" ", new[] { FirstNameItem, LastNameItem }.Where(values.ContainsKey).Select(i => values[i]).Where(v => v.Length > 0));
            return name.Length > 0 ? name : values.Values.First(v => v.Length > 0);
        }

        /// <summary>The duplicate fields ",parentobjecttype,parentitem,itemtype" (FieldMap.ToDupeCheckingArgs): the item whose values of all of them equal the row's.</summary>
        private ServerRecord FindExisting(int objectType, List<string> duplicateFields, Dictionary<int, string> values)
        {
            List<int> itemTypes = duplicateFields.Select(d => MesaUtilsBase.ParseInteger(d.Split(',').Last(), -1)).ToList();
            if (itemTypes.Any(i => !values.ContainsKey(i) || values[i].Length == 0))
                return null;
            Func<ServerRecord, int, string> current = (r, i) =>
            {
                string v;
                return i == NameItem ? r.Name : r.Values.TryGetValue(i, out v) ? v : string.Empty;
            };
            return _records.Records(objectType).FirstOrDefault(r => !r.Inactive &&
                itemTypes.All(i => string.Equals(current(r, i).Trim(), values[i], StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>Writes the row's values through RecordService's save; blank values only when asked.</summary>
        private void Save(Guid id, Dictionary<int, string> values, bool blanks)
        {
            DataSet changes = new DataSet("Changes");
            DataTable fields = changes.Tables.Add("Fields");
            fields.Columns.Add("type", typeof(int));
            fields.Columns.Add("val", typeof(string));
            foreach (KeyValuePair<int, string> value in values.Where(v => v.Key != NameItem && (blanks || v.Value.Length > 0)))
                fields.Rows.Add(value.Key, value.Value);
            string name;
            if (values.TryGetValue(NameItem, out name) && name.Length > 0)
            {
                changes.Tables.Add("Properties").Columns.Add("name", typeof(string));
                changes.Tables["Properties"].Rows.Add(name);
            }
            _records.SaveObject(id, MesaUtilsBase.DataSetToXmlWithSchema(changes));
        }

        #endregion

        #region Settings files

        public Guid SaveSettings(ImportSettingsFile settings)
        {
            if (settings.Id == Guid.Empty)
                settings.Id = Guid.NewGuid();
            if (settings.CreateDate == DateTime.MinValue)
                settings.CreateDate = DateTime.Now;
            lock (_sync)
                _settings[settings.Id] = settings;
            return settings.Id;
        }

        public ImportSettingsFile LoadSettings(Guid id)
        {
            return ServerData.Existing(_sync, _settings, id, "The import settings file does not exist.");
        }

        /// <summary>The settings files of an import type: id, name, description, created.</summary>
        public DataTable SettingsFiles(UploadFileType type)
        {
            DataTable table = new DataTable("SettingsFiles");
            table.Columns.Add("id", typeof(Guid));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("description", typeof(string));
            table.Columns.Add("created", typeof(DateTime));
            lock (_sync)
                foreach (ImportSettingsFile settings in _settings.Values.Where(s => s.TypeOfImport == type).OrderBy(s => s.Name))
                    table.Rows.Add(settings.Id, settings.Name, settings.Description, settings.CreateDate);
            return table;
        }

        #endregion

        public bool TryHandle(ServerSession session, CBRequest request, out CBResponse response)
        {
            response = new CBResponse();
            object result;
            switch (request.RequestMethodId)
            {
                case RequestMethodId.Get_ImportFileExists:
                    // path, size, type: the id of the file kept under them and the next byte to send.
                    ImportFile asked = new ImportFile { Path = request.GetRequestParamString(0), Size = MesaUtilsBase.ParseLong(request.GetRequestParam(1), 0),
                        Type = (UploadFileType)request.GetRequestParamInt(2, -1) };
                    ImportFile kept;
                    lock (_sync)
                    {
                        kept = _files.Values.FirstOrDefault(f => f.Path == asked.Path && f.Size == asked.Size && f.Type == asked.Type);
                        if (kept == null)
                            _asked[session.SessionId] = asked;
                    }
                    response.InitRequestParams((int)ResponseParms_Get_ImportFileExists.Count);
                    response.SetRequestParam((int)ResponseParms_Get_ImportFileExists.Id, kept == null ? Guid.Empty : kept.Id);
                    response.SetRequestParam((int)ResponseParms_Get_ImportFileExists.NextByte, kept == null ? 0 : (int)kept.Data.Length);
                    return true;
                case RequestMethodId.Get_Import_SchemaFromCsvServerFile:
                    DataTable csv = ReadCsv(File(request.GetRequestParamGuid(0)));
                    response.InitRequestParams(2);
                    response.SetRequestParam(0, Columns(csv));
                    response.SetRequestParam(1, csv.Rows.Count);
                    return true;
                case RequestMethodId.Get_Import_GetDataPage:
                    // database, table, first record, page size.
                    result = Page(ReadCsv(File(request.GetRequestParamString(0))), request.GetRequestParamInt(2, 0), request.GetRequestParamInt(3, 50));
                    break;
                case RequestMethodId.Run_ValidateImport:
                    result = Validate((MappingObject)request.GetRequestParam((int)RequestParams_Run_ValidateImport.MappingObject));
                    break;
                case RequestMethodId.Set_Import_Prepare:
                    // No classes are added: slot 0 stays empty, slot 1 is the pre-import id.
                    response.InitRequestParams(2);
                    response.SetRequestParam(1, Prepare(request.GetRequestParamGuid((int)RequestParms_Set_ImportPrepare.ImportFileId),
                        (MappingObject)request.GetRequestParam((int)RequestParms_Set_ImportPrepare.MappingObject)));
                    return true;
                case RequestMethodId.Set_Import_Commit:
                    Commit(session, request.GetRequestParamGuid((int)RequestParms_Set_ImportCommit.ImportFileId),
                        (MappingObject)request.GetRequestParam((int)RequestParms_Set_ImportCommit.MappingObject),
                        request.GetRequestParamGuid((int)RequestParms_Set_ImportCommit.ImportId));
                    result = null;
                    break;
                case RequestMethodId.Set_ImportSaveSettings:
                    result = SaveSettings((ImportSettingsFile)request.GetRequestParam(0));
                    break;
                case RequestMethodId.Get_ImportLoadSettings:
                    result = LoadSettings(request.GetRequestParamGuid((int)RequestParams_Get_ImportLoadSettings.SettingsFileId));
                    break;
                case RequestMethodId.Get_Import_ServerSettingsFiles:
                    result = SettingsFiles((UploadFileType)request.GetRequestParamInt(0, -1));
                    break;
                case RequestMethodId.Get_ImportServerCanRestoreActData:
                    // There is no database server here to restore an ACT! backup into.
                    result = false;
                    break;
                default:
                    response = null;
                    return false;
            }
            response.InitRequestParams(1);
            response.SetRequestParam(0, result);
            return true;
        }
    }
}

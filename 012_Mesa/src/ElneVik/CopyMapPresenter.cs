/*
 * Backs a view for editing which field of a target object type receives each field of a source
 * object type. Initialize lists the object types, restores the last saved source and target pair
 * from the registry, and loads its map. LoadFieldMap makes one FieldMapItem per distinct source
 * field, sorted by label, with target Empty. ReadFieldMap then fills in the targets that the saved
 * copy map names. LoadTargetFields groups the target fields by field type, and by lookup type for
 * lookups, so that GetTargetFields can offer each source field its compatible targets. Save
 * creates or updates the stored map, depending on MapExists, and records the pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MesaApi;
using System.Data;
using Mesa;
using MesaUtilities;
using CBMailMerge;
using System.ComponentModel;

namespace ElneVik
{
    public class CopyMapPresenter
    {
        private ICopyMapView _view;
        private Mesa.MesaApiUi _mesaApiUi;
        private DataSet _dsMapInfo = null;
        private BindingList<CBFieldInfo> _emptyFieldList = new BindingList<CBFieldInfo>();
        /// <summary>
        /// One list per non-lookup FieldType, refilled in place by LoadTargetFields, so lists
        /// already handed out by GetTargetFields see the new contents.
        /// </summary>
        private Dictionary<FieldType, BindingList<CBFieldInfo>> _fields = new Dictionary<FieldType, BindingList<CBFieldInfo>>();
        /// <summary>
        /// Keyed by lookup type. Keys are never removed, so lookup types from an earlier load stay
        /// as lists holding only Empty.
        /// </summary>
        private Dictionary<int, BindingList<CBFieldInfo>> _lookupFields = new Dictionary<int, BindingList<CBFieldInfo>>();
        private BindingList<CBFieldInfo> _targetFields = new BindingList<CBFieldInfo>();
        /// <summary>
        /// Maps each target FieldID to its field; ReadFieldMap resolves saved target ids through
        /// it.
        /// </summary>
        private Dictionary<string, CBFieldInfo> _dictionaryTargetFields = new Dictionary<string, CBFieldInfo>();
        private List<ObjectTypeInfo> _objectTypes = new List<ObjectTypeInfo>();
        /// <summary>
        /// Maps each source FieldID to its row in _fieldMapping; ReadFieldMap assigns targets
        /// through it.
        /// </summary>
        private Dictionary<string, FieldMapItem> _dictSourceFieldMap = new Dictionary<string, FieldMapItem>();
        private int _sourceObjectType = -1;
        private int _targetObjectType = -1;
        private List<FieldMapItem> _fieldMapping = new List<FieldMapItem>();
        private Dictionary<FieldMapItem, List<FieldMapItem>> _addressMapping = new Dictionary<FieldMapItem, List<FieldMapItem>>();
        
        public CopyMapPresenter(ICopyMapView view)
        {
            _view = view;
        }

       
        /// <summary>
        /// Loads the object types and the pair of types saved last time, with its map.
        /// </summary>
        public void Initialize(Mesa.MesaApiUi mesaApiUi)
        {
            // Must be set before the loop, because GetObjectInfo reads the image manager from it.
            _mesaApiUi = mesaApiUi;
            _objectTypes.Clear();
            foreach (SchemaObject obj in MesaApi.OutlookRequestManager.Instance.GetObjectTypeList(true))
            {
                _objectTypes.Add(GetObjectInfo(obj));
            }
            // A missing or unparsable registry value gives -1, which fails the positive-type check
            // in LoadFieldMap, so the view receives an empty map.
            _sourceObjectType = MesaUtilsBase.ParseInteger(_mesaApiUi.RegistryGetKeyValue("FieldCopyMap", "sourceobjecttype"), -1);
            _targetObjectType = MesaUtilsBase.ParseInteger(_mesaApiUi.RegistryGetKeyValue("FieldCopyMap", "targetobjecttype"), -1);
            _view.LoadObjectTypes(_objectTypes, _sourceObjectType, _targetObjectType);
            LoadFieldMap();
        }

        /// <summary>
        /// Chooses the pair of types and loads its map: one row per source field, with the target
        /// field the saved map gives it.
        /// </summary>
        public void SetObjectTypes(int sourceObjectType, int targetObjectType)
        {
            _sourceObjectType = sourceObjectType;
            _targetObjectType = targetObjectType;
            LoadFieldMap();
        }

        private void LoadFieldMap()
        {
            _fieldMapping.Clear();
            _dictSourceFieldMap.Clear();
            // Both types must be positive. Otherwise the view gets the cleared list, and the
            // target-field lists keep whatever the last load left.
            if (_sourceObjectType > 0 && _targetObjectType > 0)
            {
                // Target fields load first, because ReadFieldMap can only assign targets that are
                // already in _dictionaryTargetFields.
                LoadTargetFields();
                DataTable dtFields = _mesaApiUi.GetFieldInformation(_sourceObjectType, true);
                for (int i = 0; dtFields != null && i < dtFields.Rows.Count; i++)
                {
                    // The constructor takes the target first, so every source field starts out
                    // mapped to Empty.
                    FieldMapItem mapItem = new FieldMapItem(CBFieldInfo.Empty, new CBFieldInfo(dtFields.Rows[i]));
                    // When two rows give the same FieldID, the first row is kept and the later one
                    // is dropped.
                    if (!_dictSourceFieldMap.ContainsKey(mapItem.Source.FieldID))
                    {
                        _dictSourceFieldMap.Add(mapItem.Source.FieldID, mapItem);
                        _fieldMapping.Add(mapItem);
                    }
                }
                // Sorts by source label, through FieldMapItem.CompareTo.
                _fieldMapping.Sort();
                ReadFieldMap();
            }
            _view.LoadFieldMap(_fieldMapping);
        }

        #region Properties

        public List<FieldMapItem> FieldMap
        {
            get { return _fieldMapping; }
        }
        #endregion

        private bool MapExists()
        {
            // Fills the _dsMapInfo field, which holds every copy map stored for the target type;
            // the loop below narrows it to the current source type.
            _mesaApiUi.CopyMapRead(_targetObjectType, ref _dsMapInfo);
            
            if (!MesaUtilsBase.DSHasTableAndRowCount(_dsMapInfo, 0, 1))
            {
                return false;
            }
            
            // the copymapread call gets all copy maps that map to the 
            // specified target object type, (and all source object types) but
            // we need to check if we have a copy map that matches both the
            // source and target object types
            int targetObjTypeCheck, sourceObjTypeCheck;
            for (int i = 0; i < _dsMapInfo.Tables[0].Rows.Count; i++)
            {
                DataRow dr = _dsMapInfo.Tables[0].Rows[i];
                targetObjTypeCheck = GetColumnValueInt(dr, "targetobjecttype");
                sourceObjTypeCheck = GetColumnValueInt(dr, "sourceobjecttype");
                if (_targetObjectType == targetObjTypeCheck &&
                    _sourceObjectType == sourceObjTypeCheck)
                {
                    return true;
                }
            }
            return false;
        }
        
        private int GetColumnValueInt(DataRow dataRow, string columnName)
        {
            if (dataRow.Table.Columns.Contains(columnName))
            {
                return MesaUtilsBase.ParseInteger(dataRow[columnName], -1);
            }
            return -1;
        }

        private string GetColumnValueString(DataRow dataRow, string columnName)
        {
            if (dataRow.Table.Columns.Contains(columnName))
            {
                return MesaUtilsBase.ParseString(dataRow[columnName]);
            }
            return string.Empty;
        }
        /// <summary>
        /// Read the field map between the target and sources.
        /// </summary>
        private void ReadFieldMap()
        {
            DataSet dsCopyMapInfo = null;
            _mesaApiUi.CopyMapRead(_targetObjectType, _sourceObjectType, ref dsCopyMapInfo);
            
             if (!MesaUtilsBase.DSHasTableAndRowCount(dsCopyMapInfo, 0, 1))
             {
                 return ;

             }
             string sourceFieldID, targetFieldID;
             for (int i = 0; i < dsCopyMapInfo.Tables[0].Rows.Count; i++)
             {
                 DataRow dr = dsCopyMapInfo.Tables[0].Rows[i];
                 sourceFieldID = GetColumnValueString(dr, "sourcefieldid");
                 targetFieldID = GetColumnValueString(dr, "targetfieldid");
                 // Saved entries whose source or target field no longer exists are skipped. If
                 // several rows name the same source field, the last one wins.
                 if (_dictSourceFieldMap.ContainsKey(sourceFieldID) && _dictionaryTargetFields.ContainsKey(targetFieldID))
                 {
                     _dictSourceFieldMap[sourceFieldID].Target = _dictionaryTargetFields[targetFieldID];
                 }
             }
            
        }

        /// <summary>
        /// Save the field map.
        /// </summary>
        public void Save()
        {
            // The stored map is replaced by the whole current mapping, and the pair is written to
            // the registry afterwards, for Initialize to restore.
            if (!MapExists())
            {
                Create();
            }
            else
            {
                Update();
            }
            _mesaApiUi.RegistrySetKeyValue("FieldCopyMap", "sourceobjecttype", _sourceObjectType.ToString()); 
            _mesaApiUi.RegistrySetKeyValue("FieldCopyMap", "targetobjecttype", _targetObjectType.ToString()); 
        }
        /// <summary>
        /// Build the semicolon separated target and source field id lists of the field map.
        /// </summary>
        /// <param name="target">Receives the target field ids</param>
        /// <param name="source">Receives the source field ids</param>
        private void BuildArguments(ref string target, ref string source)
        {
            StringBuilder sbTarget = new StringBuilder();
            StringBuilder sbSource = new StringBuilder();
            for (int i = 0; i < _fieldMapping.Count; i++)
            {
                // Rows still mapped to Empty, compared by reference, are left out, so the two
                // lists stay aligned by position.
                if (_fieldMapping[i].Target == CBFieldInfo.Empty)
                {
                    continue;
                }
                // Example: mappings A to X, B to Empty and C to Y give a target of "X;Y" and a
                // source of "A;C", using the fields' FieldIDs. With nothing mapped, both strings
                // are empty.
                if (sbTarget.Length > 0)
                    sbTarget.AppendFormat(";{0}", _fieldMapping[i].Target.FieldID);
                else
                    sbTarget.Append(_fieldMapping[i].Target.FieldID);
                if (sbSource.Length > 0)
                    sbSource.AppendFormat(";{0}", _fieldMapping[i].Source.FieldID);
                else
                    sbSource.Append(_fieldMapping[i].Source.FieldID);

            }
            target = sbTarget.ToString();
            source = sbSource.ToString();
        }

        private void Create()
        {
           
            // Does nothing before Initialize has set the API object.
            if (_mesaApiUi != null)
            {
                string fieldNames = string.Empty;
                string sourceNames = string.Empty;
                BuildArguments(ref fieldNames, ref sourceNames);
                _mesaApiUi.CopyMapCreate(_targetObjectType, _sourceObjectType, false, fieldNames, sourceNames);

            }
        }

        private void Update()
        {
            if (_mesaApiUi != null)
            {
                string fieldNames = string.Empty;
                string sourceNames = string.Empty;
                BuildArguments(ref fieldNames, ref sourceNames);
                _mesaApiUi.CopyMapUpdate(_targetObjectType, _sourceObjectType, false, fieldNames, sourceNames);

            }
        }


        public BindingList<CBFieldInfo> TargetFields
        {
            get { return _targetFields; }
        }

        /// <summary>
        /// A lookup field gets the targets of its own lookup type; any other field gets its
        /// FieldType's list. A type with no list returns the shared _emptyFieldList.
        /// </summary>
        public BindingList<CBFieldInfo> GetTargetFields(CBFieldInfo fieldInfo)
        {
            if (fieldInfo.FieldType == FieldType.Lookup)
            {
                if (_lookupFields.ContainsKey(fieldInfo.LookupType))
                {
                    return _lookupFields[fieldInfo.LookupType];
                }
                else
                    return _emptyFieldList;
            }
            
            if (_fields.ContainsKey(fieldInfo.FieldType))
            {
                return _fields[fieldInfo.FieldType];
            }
            
            return _emptyFieldList;
        }

    
        private void LoadTargetFields()
        {
            _targetFields.Clear();
            _dictionaryTargetFields.Clear();
            
            DataTable dtFields = _mesaApiUi.GetFieldInformation(_targetObjectType, true);
            if (dtFields != null && dtFields.Rows.Count > 0)
            {
                CBFieldInfo fi = CBFieldInfo.Empty;
                // Empty heads the full target list only when the target type returned rows.
                _targetFields.Add(fi);
                for (int i = 0; i < dtFields.Rows.Count; i++)
                {
                    fi = new CBFieldInfo(dtFields.Rows[i]);
                    _targetFields.Add(fi);
                }
            }
            Array values = Enum.GetValues(typeof(MesaUtilities.FieldType));
            // Every FieldType except Lookup gets a list, existing lists being cleared and reused,
            // so CopyFields and ClassifyField can index _fields without a key check.
            foreach (MesaUtilities.FieldType ft in values)
            {
                if (ft == FieldType.Lookup)
                {
                    continue;
                }
                if (!_fields.ContainsKey(ft))
                {
                    _fields.Add(ft, new BindingList<CBFieldInfo>());
                }
                else
                {
                    _fields[ft].Clear();
                }
            }
            foreach (KeyValuePair<int, BindingList<CBFieldInfo>> de in _lookupFields)
            {
                de.Value.Clear();
            }

            string fieldID;
            for (int i = 0; i < _targetFields.Count; i++)
            {
                fieldID = _targetFields[i].FieldID;
                if (!_dictionaryTargetFields.ContainsKey(fieldID))
                {
                    _dictionaryTargetFields.Add(fieldID, _targetFields[i]);
                }
                // Duplicate FieldIDs keep the first field in the dictionary, but every field is
                // still classified.
                ClassifyField(_targetFields[i]);
            }
            // widen the target lists so that compatible field types
            // can also be mapped to each other
            CopyFields(FieldType.Date, FieldType.Text);
            CopyFields(FieldType.Text, FieldType.Numeric);
            CopyFields(FieldType.Text, FieldType.EmailAddress);

            // insert an empty entry in each field type group
            foreach (KeyValuePair<FieldType, BindingList<CBFieldInfo>> de in _fields)
            {
                // Inserted after the widening, so each list holds Empty once, at index 0.
                de.Value.Insert(0, CBFieldInfo.Empty);
            }
            foreach (KeyValuePair<int, BindingList<CBFieldInfo>> de in _lookupFields)
            {
                de.Value.Insert(0, CBFieldInfo.Empty);
            }
        }

     
        private void ClassifyField(CBFieldInfo fieldInfo)
        {
            if (fieldInfo == CBFieldInfo.Empty)
            {
                // do nothing
            }
            else if (_fields.ContainsKey(fieldInfo.FieldType)) // no lookup types
            {
                _fields[fieldInfo.FieldType].Add(fieldInfo);
            }
            else if (fieldInfo.FieldType == FieldType.Lookup)
            {
                if (!_lookupFields.ContainsKey(fieldInfo.LookupType))
                {
                    _lookupFields.Add(fieldInfo.LookupType, new BindingList<CBFieldInfo>());
                }
                _lookupFields[fieldInfo.LookupType].Add(fieldInfo);
            }
        }
     
        private void CopyFields(FieldType target, FieldType source)
        {
            for (int i = 0; i < _fields[source].Count; i++)
            {
                _fields[target].Add(_fields[source][i]);
            }
        }

        public List<FieldMapItem> GetAddressFields(FieldMapItem mapItem)
        {
            // Returns null, not an empty list, when the item has no entry.
            if (_addressMapping.ContainsKey(mapItem))
            {
                return _addressMapping[mapItem];
            }
            return null;
        }

        private ObjectTypeInfo GetObjectInfo(SchemaObject obj)
        {
            ObjectTypeInfo object_ = new ObjectTypeInfo();
            object_.Name = obj.Name;
            object_.Image = _mesaApiUi.ImageManager.GetImage(obj.Id, MesaUtilities.ImageSize.Sixteen);
            object_.ObjectType = obj.Id;

            return object_;
        }

        /// <summary>
        /// Builds one item per address field, with that field as Target and a null Source.
        /// </summary>
        private List<FieldMapItem> LoadAddressFields()
        {
            List<FieldMapItem> items = new List<FieldMapItem>();
            DataTable dt = _mesaApiUi.GetFieldInformation(53);
            if (dt != null && dt.Rows.Count > 0)
            {
                CBFieldInfo fi = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    fi = new CBFieldInfo(dt.Rows[i]);
                    FieldMapItem mapItem = new FieldMapItem(fi, null);
                    items.Add(mapItem);
                }
            }
            
            return items;
        }
    }
   
    /// <summary>
    /// One row of the map: a fixed source field and an assignable target field. Rows sort by source
    /// label.
    /// </summary>
    public class FieldMapItem : IComparable
    {
        #region member variables
        private CBFieldInfo _source;
        private CBFieldInfo _target;
        #endregion

        public FieldMapItem(CBFieldInfo target, CBFieldInfo source)
        {
            _target = target;
            _source = source;
        }

        #region Properties
        public CBFieldInfo Source
        {
            get { return _source; }
        }
        public CBFieldInfo Target
        {
            get { return _target; }
            set { _target = value; }
        }

        #endregion

        #region Interfaces

        public int CompareTo(object obj)
        {
            FieldMapItem that = obj as FieldMapItem;
            if (that == null)
            {
                // Null and any object that is not a FieldMapItem throw instead of sorting.
                throw new ArgumentException("object is not a FieldMapItem");
            }
            return _source.CompareTo(that.Source);
        }
            #endregion
    }
    
}

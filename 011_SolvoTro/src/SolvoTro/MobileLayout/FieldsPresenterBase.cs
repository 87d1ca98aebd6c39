/*
 * Drives a settings screen where the user picks which fields of an object type are shown, and in
 * what order. Initialize stores the API and object type, then Reload fills the view with the
 * allowed object types. ObjectTypeDidChange reloads the fields. LoadFields reads the saved
 * selection, marks matching fields with their positions, sorts them and hands them to the view.
 * _selectedFields holds the live selection. GetValue turns it into a position-ordered,
 * semicolon-joined string, which is compared with the _orgValue snapshot taken after loading to
 * set the dirty flag reported to the options presenter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using System.Windows.Forms;

using Domain;
using Mesa;
using MesaApi;
using MesaUtilities;


namespace SolvoTro.MobileLayout
{
    public class FieldsPresenterBase : ISettingsPresenter
    {
        /// <summary>
        /// True only while GetValue differs from _orgValue; LoadFields resets it to false.
        /// </summary>
        protected bool _dirty;
        /// <summary>
        /// When set, LoadFields also adds single-line address fields, including those reached
        /// through contact or company lookups.
        /// </summary>
        protected bool _singleAddressField;
        protected bool _singleSelection;
        protected bool _selectAtLeastOne;

        /// <summary>
        /// GetValue result captured right after LoadFields rebuilt the selection; the baseline for
        /// _dirty.
        /// </summary>
        protected string _orgValue;
        protected int _orgAscDesc;

        protected OptionsPresenter _optionsPresenter;
        public OptionsPresenter OptionsPresenter 
        { 
            get 
            { 
                return _optionsPresenter; 
            } 
            set 
            { 
                _optionsPresenter = value; 
            } 
        }

        /// <summary>
        /// Taken from the shared singleton when the presenter is created; only Reload uses it, for
        /// the object type list.
        /// </summary>
        private Domain.CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

        protected IFormFieldsView _view;

        protected Mesa.MesaApi _mesaApi;
        protected MobileSettings _mobileSettings;
        /// <summary>
        /// Stays -1 until Initialize supplies a type.
        /// </summary>
        protected int _objectType = -1;

        /// <summary>
        /// Position is mutable so UpdateField can move an already selected field without re-adding
        /// it.
        /// </summary>
        private class LayoutField
        {
            public int Position;
            public string FieldID;

            public LayoutField(string fieldID, int position)
            {
                FieldID = fieldID;
                Position = position;
            }
        }

        /// <summary>
        /// Keyed by field ID, so a field can be selected at most once and appears at most once in
        /// GetValue.
        /// </summary>
        private Dictionary<string, LayoutField> _selectedFields = new Dictionary<string, LayoutField>();        
	    
	    protected List<FindObject.Field> _mainFields;

        public bool Dirty
        {
            get
            {
                return _dirty;
            }
        }
        
        public bool SingleAddressField
        {
            get
            {
                return _singleAddressField;
            }
        }

        public bool SingleSelection
        {
           get
           {
               return _singleSelection;
           }
        }

        public bool SelectAtLeastOne
        {
           get
           {
               return _selectAtLeastOne;
           }
        }

        /// <summary>
        /// The cast uses "as", so an argument that is not a Mesa.MesaApi leaves _mesaApi null.
        /// Reload needs _view, so the subclass constructor must set it before this runs.
        /// </summary>
        public virtual void Initialize( object mesaApi, int objectType )
        {
            _mesaApi = mesaApi as Mesa.MesaApi;
            _objectType = objectType;

            _mobileSettings = new MobileSettings(_mesaApi);            

            Reload();
        }

        /// <summary>
        /// Lists web-visible object types, skipping the six user, group, asset and review types
        /// tested below, then selects the current type in the view.
        /// </summary>
        public virtual void Reload()
        {
            List<SchemaObject> objectTypes = new List<SchemaObject>();

            List<SchemaObject> list = _requestManager.GetObjectTypeList(ObjectVisibility.WEB, false).ToList();
            foreach (SchemaObject o in list)
            {
                if (o.Id == (int)dbObjectType.ptUser || 
                    o.Id == (int)dbObjectType.ptUserGroup ||
                    o.Id == (int)dbObjectType.ptQlbUser ||
                    o.Id == (int)dbObjectType.ptAsset ||
                    o.Id == (int)dbObjectType.ptCompanyReview ||
                    o.Id == (int)dbObjectType.ptContactReview )
                {
                    continue;
                }

                objectTypes.Add(o);
            }
            
            _view.LoadItemTypes(objectTypes);
            _view.SelectItemType(_objectType);
        }

        /// <summary>
        /// The options presenter gets the new type before LoadFields, which clears the selection
        /// and the dirty flag.
        /// </summary>
        public virtual void ObjectTypeDidChange(int objectType)
        {
            if (_optionsPresenter != null)
            {
                _optionsPresenter.ObjectType = objectType;
            }
            _objectType = objectType;
            LoadFields();
        }

        /// <summary>
        /// The base version saves nothing and reports false; FormFieldsPresenter overrides it.
        /// </summary>
        public virtual bool Save()
        {
            bool saved = false;

            return saved;
        }
        
        /// <summary>
        /// The base version returns null, which LoadFields treats as no saved selection.
        /// </summary>
        protected virtual CBFieldCollection ReadSelectedFields()
        {
            CBFieldCollection mobileFields = null;

            return mobileFields;
        }
        
        /// <summary>
        /// An empty TreeChain falls back to the current type. For example, _objectType 5 gives
        /// "[5]", and a Grid field with ItemType 12 gives "[5],12". TreeChain must not be null,
        /// because Trim is called on it.
        /// </summary>
        private string BuildLookupChain(FindObject.Field field)
        {
            StringBuilder s = new StringBuilder();
            
            if (field.TreeChain.Trim().Length == 0)
            {
                s.AppendFormat("[{0}]", _objectType);
            } 
            else 
            {
                s.Append( field.TreeChain );
            }

            if (field != null && (field.CtrlType == (int)ctrlType.Grid || field.CtrlType == (int)ctrlType.Rollup))
            {
                if (s.Length > 0)
                {
                    s.Append(",");
                }
                s.Append(field.ItemType.ToString());
            }

            return s.ToString();
        }

        /// <summary>
        /// Selecting adds the field or updates its position, and deselecting removes it. Dirty is
        /// then recomputed by string comparison, so restoring the original order clears it again.
        /// Equal positions have no defined order, because List.Sort is unstable.
        /// </summary>
        public void UpdateField(string fieldID, bool selected, int position)
        {
            string value;

            if (selected)
            {
                if (!_selectedFields.ContainsKey(fieldID))
                {
                    LayoutField field = new LayoutField(fieldID, position);
                    _selectedFields.Add(fieldID, field);
                } 
                else if (_selectedFields[fieldID].Position != position)
                {
                    _selectedFields[fieldID].Position = position;
                }
            }
            else
            {
                if (_selectedFields.ContainsKey(fieldID))
                {
                    _selectedFields.Remove(fieldID);
                }
            }
            
            value = GetValue();             
            _dirty = (_orgValue != value);
            _optionsPresenter.UpdateDirtyState();
        }
        
        /// <summary>
        /// GetValue is virtual, so an override can fold sort settings into the compared string.
        /// </summary>
        public void SortOrderDidChange()
        {
            _dirty = (_orgValue != GetValue());
            _optionsPresenter.UpdateDirtyState();
        }

        /// <summary>
        /// Copies the selection state onto the field objects. Only selected fields get a position;
        /// unselected ones keep whatever Position they had.
        /// </summary>
        private void CheckSelected(List<FindObject.Field> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                FindObject.Field field = list[i];
                string fieldID = field.SimpleFieldID;
                list[i].Selected = _selectedFields.ContainsKey(fieldID);
                if (list[i].Selected)
                {
                    list[i].Position = _selectedFields[fieldID].Position;
                }
            }
        }

        /// <summary>
        /// Each fetched field is stamped with the parent's ObjectType and with its ItemType as
        /// ParentItem. Grid controls are collected first and removed afterwards, and the remaining
        /// fields are marked as selected or not.
        /// </summary>
        public List<FindObject.Field> GetObjectFields(FindObject.Field field)
        {
            List<FindObject.Field> fields = new List<FindObject.Field>();
            _mesaApi.DataViewGetObjectFields(_objectType, field.LookupType, BuildLookupChain(field), ref fields);
            
            List<FindObject.Field> gridFields = new List<FindObject.Field>();
            for (int i = 0; i < fields.Count; i++)
            {
                FindObject.Field grid = fields[i];

                grid.ObjectType = field.ObjectType;
                grid.ParentItem = field.ItemType;  

                if (fields[i].CtrlType == (int)ctrlType.Grid)
                {
                    gridFields.Add(grid);
                }
            }

            foreach (FindObject.Field item in gridFields)
            {
                fields.Remove(item);
            }

            CheckSelected(fields);

            return fields;
        }

        /// <summary>
        /// IDs containing "[" carry a lookup chain; LoadFields keeps them out of the main list.
        /// </summary>
        private bool FilterField(FindObject.Field field)
        {
            return field.SimpleFieldID.Contains("[");
        }

        /// <summary>
        /// Example: A at position 2 and B at position 0 give "B;A". No selection gives "".
        /// </summary>
        protected virtual string GetValue()
        {
            StringBuilder s = new StringBuilder();

            List<LayoutField> list = new List<LayoutField>();
            foreach (KeyValuePair<string, LayoutField> item in _selectedFields)
            {
                list.Add(item.Value);
            }
            list.Sort(CustomLayoutFieldCompare);

            foreach (LayoutField item in list)
            { 
                if (s.Length > 0)
                {
                    s.Append(";");
                }
                s.Append(item.FieldID);
            }

            return s.ToString();
        }

        /// <summary>
        /// The order of steps matters. The selection is rebuilt before _orgValue is captured, so
        /// saved IDs that match no current field are silently dropped without marking the screen
        /// dirty. The next save then omits them.
        /// </summary>
        private void LoadFields()
        {
            CBFieldCollection mobileFields = ReadSelectedFields();
            _selectedFields.Clear();

            FindObject.FindObject findObj = new FindObject.FindObject(_objectType, _mesaApi);
            _mainFields = new List<FindObject.Field>();

            foreach (FindObject.Field field in findObj.Fields)
            {
                if (!FilterField(field))
                {
                    _mainFields.Add(field);
                }
            }

            // If IDs repeat, the first field with that ID wins.
            Dictionary<string, FindObject.Field> allFields = new Dictionary<string, FindObject.Field>();
    
            for (int i = 0; i < _mainFields.Count; i++)
            {
                string fieldID = _mainFields[i].SimpleFieldID;
                if (!allFields.ContainsKey(fieldID))
                {
                    allFields.Add(fieldID, _mainFields[i]);
                }
            }

            // Append single-line address fields
            Dictionary<string, FindObject.Field> childFields = new Dictionary<string, FindObject.Field>();
            if (_singleAddressField)
            {
                // This appends to _mainFields after allFields was built, so appended fields are
                // matched through childFields instead.
                childFields = AppendSingleLineAddressFields(_objectType, String.Empty, _mainFields);
            }

            if (mobileFields != null)
            {
                for (int i = 0; i < mobileFields.Count; i++)
                {
                    CBFieldData data = mobileFields[i];
                    if (allFields.ContainsKey(data.FieldID) || childFields.ContainsKey(data.FieldID))
                    {
                        // A field's position is its index in the saved collection, counting
                        // entries that were dropped.
                        LayoutField layoutField = new LayoutField(data.FieldID, i);
                        _selectedFields.Add(data.FieldID, layoutField);
                    }
                }
            }

            _orgValue = GetValue();
            CheckSelected(_mainFields);
            // Selected fields come first, ordered by position; the rest follow alphabetically by
            // FullLabel.
            _mainFields.Sort(CustomFieldCompare);
            _view.LoadFields(_mainFields);

            _dirty = false;
            _optionsPresenter.UpdateDirtyState();
        }

        /// <summary>
        /// Adds SingleAddress fields to the list passed in and returns them keyed by ID. At top
        /// level (empty treeChain), contact or company SimpleGridFind lookups recurse with the
        /// chain "[objectType],itemType". Nested calls have a non-empty chain, so the recursion
        /// goes only one level deep.
        /// </summary>
        Dictionary<string, FindObject.Field> AppendSingleLineAddressFields(int objType, string treeChain, List<FindObject.Field> list)
        {
            Dictionary<string, FindObject.Field> childList = new Dictionary<string, FindObject.Field>();
            DataTable dt = _mesaApi.GetFieldInformation(objType);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    FindObject.Field childField = FieldFactory.CreateField(row, treeChain);
                    if (childField.CtrlType == (int)ctrlType.SingleAddress)
                    {
                        list.Add(childField);
                        if (!childList.ContainsKey(childField.FieldId))
                        {
                            childList.Add(childField.SimpleFieldID, childField);
                        }
                    }

                    if (treeChain == string.Empty && childField.CtrlType == (int)ctrlType.SimpleGridFind && (childField.LookupType == (int)dbObjectLookupType.dbOLTContact || childField.LookupType == (int)dbObjectLookupType.dbOLTCompany))
                    {
                        Dictionary<string, FindObject.Field> linkedFields = AppendSingleLineAddressFields(childField.LookupType, string.Format("[{0}],{1}", childField.ObjectType, childField.ItemType), list);
                        foreach (KeyValuePair<string, FindObject.Field> entry in linkedFields)
                        {
                            if (!childList.ContainsKey(entry.Key))
                            {
                                childList.Add(entry.Key, entry.Value);
                            }
                        }
                    }
                }
            }
            return childList;
        }

        private int CustomFieldCompare(FindObject.Field lhs, FindObject.Field rhs)
        {
            int result;

            if (lhs.Selected && !rhs.Selected)
            {
                result = -1;
            }
            else if (!lhs.Selected && rhs.Selected)
            {
                result = 1;
            }
            else if (lhs.Selected && rhs.Selected)
            {
                result = lhs.Position.CompareTo(rhs.Position);
            }
            else
            {                
                result = lhs.FullLabel.CompareTo(rhs.FullLabel);
            }
            
            return result;
        }

        private int CustomLayoutFieldCompare(LayoutField lhs, LayoutField rhs)
        {
            return (lhs.Position.CompareTo(rhs.Position));
        }


        /// <summary>
        /// Unparsable objecttype or itemtype columns become -1. Only linked fields (non-empty
        /// chain) get the chain set and their label refreshed.
        /// </summary>
        private class FieldFactory
        {
            public static FindObject.Field CreateField(DataRow row, string treeChain)
            {
                int objectType = MesaUtilsBase.ParseInteger(row["objecttype"], -1);
                int itemType = MesaUtilsBase.ParseInteger(row["itemtype"], -1);

                FindObject.Field field = new FindObject.Field(objectType, itemType);
                if (treeChain != string.Empty)
                {
                    field.TreeChain = treeChain;
                    field.SetLabel();
                }

                return field;
            }
        }
    }
}

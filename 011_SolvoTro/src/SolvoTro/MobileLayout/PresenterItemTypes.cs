/*
 * Lets the user choose and order the object types saved as the mobile item-type list.
 * MobileSchemaObject wraps a SchemaObject with a Selected flag and a Tag for the view.
 * ObjectTypesPresenter loads the visible types once, placing saved types first as selected, and
 * records the joined ids of the view's selection as a baseline. It is dirty whenever the current
 * selection string differs from that baseline, and Save writes that string through MobileSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Mesa;
using Domain;

using MesaUtilities;
using FindObject;

namespace SolvoTro.MobileLayout
{
    public class MobileSchemaObject
    {
        private SchemaObject _schemaObject;
        private bool _selected;
        private object _tag;


        public MobileSchemaObject(SchemaObject schemaObject)
        {
            _schemaObject = schemaObject;
        }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public SchemaObject SchemaObject
        {
            get { return _schemaObject; }
        }

        /// <summary>
        /// Unwraps the schema object; converting a null wrapper throws NullReferenceException.
        /// </summary>
        public static explicit operator SchemaObject(MobileSchemaObject mobileSchemaObject)
        {
            return mobileSchemaObject.SchemaObject;
        }

    }

    public class ObjectTypesPresenter : ISettingsPresenter
    {
        private string _orgValue;
        private bool _dirty = false;

        IObjectTypesView _view;
        private OptionsPresenter _optionsPresenter;
        private Mesa.MesaApi _mesaApi;
        private CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

        public ObjectTypesPresenter(IObjectTypesView view)
        {
            _view = view;
        }

        public OptionsPresenter OptionsPresenter
        {
            get { return _optionsPresenter; }
            set { _optionsPresenter = value; }
        }

        public bool Dirty
        {
            get { return _dirty; }
            set
            {
                _dirty = value;
                // The setter also refreshes the options presenter, so OptionsPresenter must be
                // assigned before any change is reported.
                _optionsPresenter.UpdateDirtyState();
            }
        }

        public bool SingleSelection
        {
            // Any number of types may be checked, including none.
            get { return false; }
        }

        public bool SelectAtLeastOne
        {
            get { return false; }
        }

        public bool SingleAddressField
        {
            get { return false; }
        }

        public void Initialize(object mesaApi, int objectType)
        {
            // Loads only on the first call, so later calls, even for another object type, keep the
            // list and any edits. If the argument is not a Mesa.MesaApi, the as-cast leaves
            // _mesaApi null, so the next call tries again and Save returns false.
            if (_mesaApi == null)
            {
                _mesaApi = mesaApi as Mesa.MesaApi;
                _view.Title = "Select item types:";
                Reload();
            }
        }

        public void Reload()
        {
            LoadTypes();
        }

        public void ObjectTypeDidChange(int objectType) { }

        public void UpdateField(string fieldID, bool selected, int position)
        {
            // The arguments are ignored: the whole selection is rebuilt and compared with the
            // baseline. Example: with baseline "12,3", unchecking 3 gives "12" and sets dirty, and
            // checking it again restores "12,3" and clears dirty.
            string newValue = GetValue();
            Dirty = (_orgValue != newValue);
        }

        public void SortOrderDidChange() { }


        /// <summary>
        /// Joins the selected ids in the order the view returns them, separated by commas with no
        /// spaces.
        /// </summary>
        private string GetValue()
        {
            List<SchemaObject> types = _view.GetSelectedTypes();
            StringBuilder strBuilder = new StringBuilder();
            foreach (SchemaObject schemaObject in types)
            {
                if (strBuilder.Length > 0)
                    strBuilder.AppendFormat(",{0}", schemaObject.Id);
                else
                    strBuilder.AppendFormat("{0}", schemaObject.Id);
            }
            return strBuilder.ToString();
        }

        public bool Save()
        {
            if (!Dirty || _mesaApi == null)
                return false;

            MobileSettings settings = new MobileSettings(_mesaApi);
            settings.SaveItemTypes(GetValue());
            // Clears the field directly, not through the setter, and then refreshes the options
            // presenter once.
            _dirty = false;
            _optionsPresenter.UpdateDirtyState();
            return true;
        }

        private void LoadTypes()
        {
            List<SchemaObject> objectTypes = new List<SchemaObject>(_requestManager.GetObjectTypeList(ObjectVisibility.Object_NotHidden, true, null));
            MobileSettings settings = new MobileSettings(_mesaApi);
            List<int> ids = settings.ReadItemTypes();

            Dictionary<int, SchemaObject> dict = new Dictionary<int, SchemaObject>();
            foreach (SchemaObject schemaObject in objectTypes)
            {
                // Dictionary.Add throws if two fetched types share an Id.
                dict.Add(schemaObject.Id, schemaObject);
            }
            List<MobileSchemaObject> schemObjectsMobile = new List<MobileSchemaObject>();
            //add objects based on settings
            foreach (int id in ids)
            {
                // Saved ids come first, in saved order, and are marked selected. Ids missing from
                // the fetched list are dropped, and matched types are removed from the remaining
                // list so they are not added twice.
                if (dict.ContainsKey(id))
                {
                    SchemaObject schemaObject = dict[id];
                    MobileSchemaObject mobileObject = new MobileSchemaObject(schemaObject);
                    mobileObject.Selected = true;
                    schemObjectsMobile.Add(mobileObject);
                    //remove from orginal list
                    if (objectTypes.Contains(schemaObject))
                        objectTypes.Remove(schemaObject);
                }
            }
            //add remaining objects
            foreach (SchemaObject schemaObject in objectTypes)
            {
                // These ids are left out of the unselected remainder only; a type with one of them
                // still appears if the saved settings selected it.
                bool bDiscard = ((schemaObject.Id == 53) ||
                    (schemaObject.Id == 7) ||
                    (schemaObject.Id == 58) ||
                    (schemaObject.Id == 17) ||
                    (schemaObject.Id == 58) ||
                    (schemaObject.Id == 48) ||
                    (schemaObject.Id == 63) ||
                    (schemaObject.Id == 16) ||
                    (schemaObject.Id == 1) ||
                    (schemaObject.Id == 5));
                if (bDiscard)
                    continue;
                schemObjectsMobile.Add(new MobileSchemaObject(schemaObject));
            }
            _view.LoadTypeList(schemObjectsMobile);
            // The baseline is read back from the view after loading, so it reflects what the view
            // reports as selected.
            _orgValue = GetValue();
        }

        public List<Field> GetObjectFields(Field field)
        {
            // Returns null; this presenter offers no fields.
            return null;
        }
    }
}

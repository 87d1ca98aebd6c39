/*
 * Keeps the source-page state of the merge wizard: where the items come from, the object type, the
 * chosen stored query, and the server result-set id that CommitPresenter later fills in.
 * Initialize settles the object type, either from a caller's earlier setter call or from the
 * registry. It then fills the view's type list from the server, optionally headed by two pseudo
 * entries. ObjectTypeInfo is the list entry type, and entries are equal when their type numbers
 * match.
 */
using System;
using System.Collections.Generic;
using Domain;
using Mesa;
using MesaUtilities;
using FindObject;

// Summary:
//      Presenter for 'Source' view
namespace CBMailMerge
{
    public class SourcePresenter
    {
        private List<Guid> _selectedItems;
        private string _templateText;
        private ISourceView _view;
        private StoredQueryInfo _storedQueryInfo;
        private MesaApiUi _mesaApiUi;
		/// <summary>
		/// Taken from a static singleton at construction; only the public GetObjectInfo overload
		/// uses it to look up schema objects.
		/// </summary>
		private CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;
		/// <summary>
		/// Set by the CommitPresenter workers to the server result-set id and read back by
		/// StartMerge.
		/// </summary>
		private Guid _findResultsID = Guid.Empty;
        private Guid _objectID = Guid.Empty;
        /// <summary>
        /// Stays -1 until Initialize or the setter assigns it; the flag below records that a caller
        /// chose the type, so Initialize leaves it alone.
        /// </summary>
        private int _objectType = -1;
        private bool _objectTypeSpecified = false;
        private Source _source = Source.StoredQuery;
        private List<ObjectTypeInfo> _objectTypes = new List<ObjectTypeInfo>();
        private List<StoredQueryInfo> _storedQueries = new List<StoredQueryInfo>();

        // Constructor based on view
        public SourcePresenter(ISourceView view)
        {
            _view = view;
        }

        public void Initialize(MesaApiUi mesaApiUi, bool addTypeFilters, bool filterList)
        {
            _mesaApiUi = mesaApiUi;

            // Without an explicit type, the value saved under this view's registry key is used. A
            // value that does not parse gives -1, and a missing key gives 4.
            if (_objectTypeSpecified == false)
            {
                string objectType = string.Empty;
                if (_mesaApiUi.RegistryGetKeyValue(_view.ViewName, "ObjectType", ref objectType))
                    _objectType = MesaUtilsBase.ParseInteger(objectType, -1);
                else
                    _objectType = 4;
            }

            // Needs _mesaApiUi, so it must follow the assignment above.
            LoadObjectTypes(addTypeFilters, filterList);
        }

        public Guid FindResultsID
        {
            get { return _findResultsID; }
            set { _findResultsID = value; }
        }

        public Guid ObjectID
        {
            get { return _objectID; }
            set { _objectID = value; }
        }

        public StoredQueryInfo StoreQueryInfo
        {
            get { return _storedQueryInfo; }
        }

        public bool IsSourceFixed()
        {
            // ProgressPresenter uses this to choose between uploading item ids and running the
            // stored query.
            if (Source == Source.UploadedResults || Source == Source.ObjectID)
                return true;

            return false;
        }

        public void Loaded()
        {
            // Each visit to the page resets the source to StoredQuery, replacing any value set
            // before.
            _source = Source.StoredQuery;
        }

        public bool Validate()
        {
            // The page counts as complete once StoredQueryChanged has supplied a non-null query.
            if (_storedQueryInfo != null)
            {
				return true;
			}

            return false;
        }

        public Source Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public int ObjectType
        {
            get { return _objectType; }

			set
            {
                _objectType = value;
                _objectTypeSpecified = true;
            }
        }

        public List<Guid> SelectedItems
        {
            get { return _selectedItems; }
            set { _selectedItems = value; }
        }

        public string TemplateText
        {
            get { return _templateText; }
            set { _templateText = value; }
        }

        public void StoredQueryChanged(StoredQueryInfo storedQueryInfo)
        {
            _storedQueryInfo = storedQueryInfo;
        }

        void LoadObjectTypes(bool addTypeFilters, bool filterList)
        {
            _objectTypes.Clear();

            ObjectTypeInfo objectInfo = null;

            // The two pseudo entries come first, with type values 0 and -1.
            if (addTypeFilters)
            {
                objectInfo = new ObjectTypeInfo();
                objectInfo.Name = "<All Types>";
                objectInfo.ObjectType = 0;
                _objectTypes.Add(objectInfo);

                objectInfo = new ObjectTypeInfo();
                objectInfo.Name = "<Generic Templates>";
                objectInfo.ObjectType = -1;
                _objectTypes.Add(objectInfo);
            }

            SchemaObject schemaObject = null;
            List<SchemaObject> objectList = null;

            // When filterList is false, no server types are loaded, leaving only the pseudo
            // entries or an empty list.
            if (filterList)
                objectList = _mesaApiUi.MailMergeGetObjectTypes();

            if (objectList != null)
            {
                for (int i = 0; i < objectList.Count; i++)
                {
                    schemaObject = objectList[i];
                    objectInfo = GetObjectInfo(schemaObject);
                    _objectTypes.Add(objectInfo);
                }
            }

            // The view receives the list and the current type so it can select the matching entry.
            _view.LoadObjectTypes(_objectTypes, _objectType);
        }

        public ObjectTypeInfo GetObjectInfo(int objectType)
        {
			SchemaObject schemaObject = _requestManager.GetSchemaObject(objectType);
            return GetObjectInfo(schemaObject);
        }

        ObjectTypeInfo GetObjectInfo(SchemaObject obj)
        {
            ObjectTypeInfo objectInfo = new ObjectTypeInfo();
            objectInfo.Name = obj.Name;
            // Each entry carries the 16-pixel image for its type from the shared image manager.
            objectInfo.Image = _mesaApiUi.ImageManager.GetImage(obj.Id, ImageSize.Sixteen);
            objectInfo.ObjectType = obj.Id;

            return objectInfo;
        }
    }

    /// <summary>
    /// Entries compare and hash by ObjectType alone, so two entries for the same type with
    /// different names are equal, and a non-ObjectTypeInfo argument compares unequal.
    /// </summary>
    public class ObjectTypeInfo : IEquatable<ObjectTypeInfo>
    {
        public int ObjectType;
        public string Name;
        public System.Drawing.Image Image;

        /// <summary>
        /// Name is the text shown for the entry.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public override int GetHashCode()
        {
            return ObjectType.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ObjectTypeInfo);
        }

        public bool Equals(ObjectTypeInfo compareTo)
        {
            if (compareTo == null)
                return false;

            return compareTo.ObjectType == ObjectType;
        }
    }
}

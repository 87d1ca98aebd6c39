/*
 * Builds the list of object types a user can pick from and hands it to a picker view. Initialize
 * stores the API UI object, then LoadObjectTypes asks the shared request manager for user-defined
 * types limited to a fixed set of type ids. Each schema object becomes an ObjectTypeInfo with its
 * name, id and 16-pixel image, mail and people types are dropped, and the rest are kept in
 * _objectTypes. That list is then passed to the view.
 */
using System.Collections.Generic;
using System.Linq;
using CBMailMerge;
using Domain;
using Mesa;
using MesaApi;
using MesaUtilities;

namespace ElneVik
{
    internal class ObjectTypePickerPresenter
    {
        private IObjectTypePickerView _view;
        private MesaApiUi _mesaApiUi;

        /// <summary>
        /// Shared request-manager instance that supplies the schema object list.
        /// </summary>
        private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
        private List<ObjectTypeInfo> _objectTypes = new List<ObjectTypeInfo>();

        public ObjectTypePickerPresenter(IObjectTypePickerView view)
        {
            _view = view;
        }

        public void Initialize(MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;
            
            // _mesaApiUi must already be set here, since GetObjectInfo reads its ImageManager for
            // each type's image.
            LoadObjectTypes();
            _view.LoadObjectTypes(_objectTypes, -1);
        }

        #region Helper Methods

        private ObjectTypeInfo GetObjectInfo(SchemaObject obj)
        {
            ObjectTypeInfo info = new ObjectTypeInfo();

            info.Name = obj.Name;
            info.Image = _mesaApiUi.ImageManager.GetImage(obj.Id, ImageSize.Sixteen);
            info.ObjectType = obj.Id;
            
            return info;
        }

        private void LoadObjectTypes()
        {
            // Cleared first so that calling this again replaces the list rather than appending to
            // it.
            _objectTypes.Clear();

            ObjectTypeInfo info = null;

            SchemaObject obj = null;
            List<SchemaObject>schemasObj = null;

            int[] allowedObjectTypes = { (int)ExtendedObject.Contact,
            (int)ExtendedObject.Client, (int)ExtendedObject.CoworkerNote, (int)ExtendedObject.Matter,
            (int)ExtendedObject.Project, (int)ExtendedObject.Company, (int)ExtendedObject.Issue,
            (int)ExtendedObject.Opportunity };


            schemasObj = _requestManager.GetObjectTypeList(ObjectVisibility.UserDefined, true, allowedObjectTypes).ToList();       

            if (schemasObj != null)
            {
                for (int i = 0; i < schemasObj.Count; i++)
                {
                    obj = schemasObj[i];

                    // The image is fetched for every returned type, including the ones skipped
                    // just below.
                    info = GetObjectInfo(obj);

                    //skip types we don't want to allow 
                    if( (info.ObjectType == (int)ExtendedObject.EmailMessage ||
                        info.ObjectType == (int)ExtendedObject.MailMessage ||
                        info.ObjectType == (int)ExtendedObject.LibraryMailMessage ) )
                    {
                        continue;
                    }
                    if (info.ObjectType == (int)ExtendedObject.People)
                    {
                        // Ignore the "All People," which really means Contacts
                        continue;
                    }

                    // Only types that passed both skip checks reach the list, in the order the
                    // request manager returned them.
                    _objectTypes.Add(info);
                }
            }
        }

        #endregion
    }
}

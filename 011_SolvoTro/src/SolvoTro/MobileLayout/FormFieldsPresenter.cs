/*
 * Form-field variant that enables single-line address fields, loads the saved form layout with
 * MobileFormRead and writes it back on Save with MobileFormUpdate, both keyed by Guid.Empty.
 */
using System;

using Mesa;
using MesaApi;
using MesaUtilities;


namespace SolvoTro.MobileLayout
{
	public class FormFieldsPresenter : FieldsPresenterBase
	{       
        /// <summary>
        /// The view is set here because the base Reload uses it during Initialize.
        /// </summary>
        public FormFieldsPresenter(IFormFieldsView view)
        {
            _singleAddressField = true;
            _view = view;
        }

        public override void Initialize(object mesaApi, int objectType)
        {
            _view.Title = "Form fields:";
            base.Initialize(mesaApi, objectType);
        }

        protected override CBFieldCollection ReadSelectedFields()
        {
            CBFieldCollection mobileFields = new CBFieldCollection();
            _mesaApi.MobileFormRead(Guid.Empty, _objectType, ref mobileFields);

            return mobileFields;
        }

        /// <summary>
        /// Returns false without writing when nothing changed. Otherwise it rebuilds the collection
        /// from GetValue's position-ordered IDs, so the stored order follows the positions, then
        /// clears the dirty flag.
        /// </summary>
        public override bool Save()
        {
            if (!_dirty)
            {
                return false;
            }
           
            string value = GetValue();
            string[] ids = value.Split(';');
            CBFieldCollection mobileFields = new CBFieldCollection();
            foreach (string s in ids)
            {
                CBFieldData data = new CBFieldData();
                data.FieldID = s;
                mobileFields.Add(data);
            }

            _mesaApi.MobileFormUpdate(Guid.Empty, _objectType, mobileFields);
            _dirty = false;

            _optionsPresenter.UpdateDirtyState();

            return true;
        }
	}
}

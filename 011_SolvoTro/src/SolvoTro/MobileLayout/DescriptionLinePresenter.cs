/*
 * Edits which field forms the description line of one object type: ReadSelectedFields supplies the
 * stored field ID, and Save writes GetValue back to the mobile settings.
 */
using Mesa;
using Domain;
using MesaUtilities;
using FindObject;

namespace SolvoTro.MobileLayout
{
    public class DescriptionLinePresenter : FieldsPresenterBase
    {
        public DescriptionLinePresenter(IFormFieldsView view)
        {
            _singleAddressField = false;
            _singleSelection = true;
            _selectAtLeastOne = true;
            _view = view;
        }

        public override void Initialize(object mesaApi, int objectType)
        {
            // Runs only when the object type changes, so showing the same type again keeps any
            // unsaved edits.
            if (_objectType != objectType)
            {
                _view.Title = "Description line:";
                _view.ShowButtons(false);
                base.Initialize(mesaApi, objectType);
            }
        }

        protected override CBFieldCollection ReadSelectedFields()
        {
            CBFieldCollection fields = new CBFieldCollection();
            CBFieldData field = new CBFieldData();
            // Wraps the single stored field ID in a one-item collection.
            field.FieldID = _mobileSettings.ReadDescriptionLine(_objectType);
            fields.Add(field);
            return fields;
        }

        public override bool Save()
        {
            if (!_dirty)
                return false;

            string strLine = GetValue();
            _mobileSettings.SaveDescriptionLine(_objectType, strLine);
            // Clears the flag before UpdateDirtyState so the options presenter sees this editor as
            // saved.
            _dirty = false;
            _optionsPresenter.UpdateDirtyState();
            return true;

        }
    }
}

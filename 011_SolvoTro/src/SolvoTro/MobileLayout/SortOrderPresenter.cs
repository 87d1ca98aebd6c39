/*
 * Edits the stored sort order for one object type, set up with the base's single-selection and
 * select-at-least-one flags and with the view's ascending/descending control shown. The value is
 * kept as a direction followed by semicolon-separated field IDs, read and written through
 * MobileSettings.
 */
using System;
using Mesa;
using MesaUtilities;

namespace SolvoTro.MobileLayout
{
    public class SortOrderPresenter : FieldsPresenterBase
    {
        public SortOrderPresenter(IFormFieldsView view)
        {
            _singleSelection = true;
            _selectAtLeastOne = true;
            _view = view;
        }

        public override void Initialize(object mesaApi, int objectType)
        {
            // Only a change of object type rebuilds the settings and view setup; calling again
            // with the same type keeps the current, possibly unsaved, state.
            if (_objectType != objectType)
            {
                _mobileSettings = new MobileSettings(mesaApi as Mesa.MesaApi);
                _view.Title = "Sort order:";
                _view.ShowAscDesc(true);
                _view.ShowHideShowButtons(false);
                base.Initialize(mesaApi, objectType);
            }
        }

        protected override string GetValue()
        {
            // SortAscDesc 1 with a base value of "12:5" gives "1;12:5", the shape
            // ReadSelectedFields parses back.
            string line = String.Format("{0};{1}", _view.SortAscDesc, base.GetValue());
            return line;
        }

		protected override CBFieldCollection ReadSelectedFields()
		{
			CBFieldCollection selectedFields = new CBFieldCollection();
			string configData = _mobileSettings.ReadSortOrder(_objectType);
			string[] strArray = configData.Split(';');

            for (int i = 0; i < strArray.Length; i++)
            {
                string sz = strArray[i];
                // The first segment sets the view's direction, and each later segment becomes one
                // field ID, so "0;12:5" yields direction 0 and field "12:5".
                if (i == 0)
                    _view.SortAscDesc = MesaUtilities.MesaUtilsBase.ParseInteger(sz, 0);
                else
                {
                    CBFieldData field = new CBFieldData();
                    field.FieldID = sz;
			        selectedFields.Add(field);
                }
            }
			return selectedFields;
		}

        public override bool Save()
        {
            // Returns false without writing when nothing changed, and true after a write.
            if (!_dirty)
                return false;

            string line = GetValue();
            _mobileSettings.SaveSortOrder(_objectType, line);
			_dirty = false;
			_optionsPresenter.UpdateDirtyState();
            return true;
        }

    }
}

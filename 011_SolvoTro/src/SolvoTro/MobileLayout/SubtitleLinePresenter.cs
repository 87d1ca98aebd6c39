/*
 * Edits the subtitle line for one object type, with the view's hide/show buttons turned off. It
 * reads the stored value as semicolon-separated field IDs and, when dirty, saves the base's value
 * back through MobileSettings.
 */
using System;
using Mesa;
using MesaUtilities;

namespace SolvoTro.MobileLayout
{
    public class SubtitleLinePresenter : FieldsPresenterBase
    {
        public SubtitleLinePresenter(IFormFieldsView view)
        {
            _view = view;
        }

        public override void Initialize(object mesaApi, int objectType)
        {
            // Only a change of object type rebuilds the settings and view setup.
            if (_objectType != objectType)
            {
                _mobileSettings = new MobileSettings(mesaApi as Mesa.MesaApi);
                _view.Title = "Subtitle line:";
                _view.ShowHideShowButtons(false);
                base.Initialize(mesaApi, objectType);
            }
        }

		protected override CBFieldCollection ReadSelectedFields()
		{
			CBFieldCollection selectedFields = new CBFieldCollection();
			string line = _mobileSettings.ReadSubtitle(_objectType);

			// An empty stored subtitle splits into one empty string, so a single field with an
			// empty ID is returned.
			string[] strArray = line.Split(';');
            foreach (string sz in strArray)
            {
                CBFieldData field = new CBFieldData();
                field.FieldID = sz;
			    selectedFields.Add(field);
            }
			return selectedFields;
		}

        public override bool Save()
        {
            if (!_dirty)
                return false;

            // Unlike the sort order, no direction prefix is added; the base value is stored as is.
            string line = base.GetValue();
            _mobileSettings.SaveSubtitle(_objectType, line);
			_dirty = false;
			_optionsPresenter.UpdateDirtyState();
            return true;
        }

    }
}

/*
 * Gives the item an id when it is opened and keeps that id read-only. After the base open, an
 * empty CaseId field is filled with an id generated for the Case object type. IsReadOnly locks the
 * control bound to that field, whatever the base would return.
 */
using PrivaNo;
using MesaUtilities;

namespace ElneVik
{
    public class AssetPresenter : PresenterBase
    {
        public AssetPresenter(IFormView view)
            : base(view)
        {
        }

        public override bool Validate(int objectType, int itemType, object value)
        {
            return base.Validate(objectType, itemType, value);
        }

        public override void AfterOpenItem()
        {
            base.AfterOpenItem();
            // Runs after the base open, so the loaded values are in place when the id is checked.
            VerifyOnNew();
        }

        private void VerifyOnNew()
        {
            // A CaseId that already has a value is left alone, so reopening a saved item keeps its
            // id.
            if (ObjectLoaded && string.IsNullOrEmpty(GetValueString((int)Mesa.CaseField.CaseId)))
            {
                SetValue((int)Mesa.CaseField.CaseId, GenerateId((int)Mesa.ObjectType.Case, true), true);
            }
        }

        public override bool IsReadOnly(ICBControl cbControl)
        {
            if (cbControl != null)
            {
                switch (cbControl.ItemType)
                {
                    case (int)Mesa.CaseField.CaseId:
                        return true;
                }
            }
            return base.IsReadOnly(cbControl);
        }
    }
}

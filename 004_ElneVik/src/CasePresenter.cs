/*
 * Drives a case form. After opening, a case with no CaseId gets a generated id and defaults for
 * its date, escalation and status fields, and the CaseId control is read-only. The Accept, Reopen
 * and Complete action keys are handled here, the last two through the ICaseFormView the presenter
 * was built with; other keys go to the base.
 */
using System;
using PrivaNo;
using MesaUtilities;

namespace ElneVik
{
    public class CasePresenter : PresenterBase
    {
        public ICaseFormView CaseView
        {
            // Null when the view does not implement ICaseFormView, in which case the Reopen and
            // Complete actions throw a NullReferenceException.
            get { return this.View as ICaseFormView; }
        }

        public CasePresenter(IFormView view)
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
            VerifyOnNew();
        }

        private void VerifyOnNew()
        {
            if (ObjectLoaded && string.IsNullOrEmpty(GetValueString((int)Mesa.CaseField.CaseId)))
            {
                SetValue((int)Mesa.CaseField.CaseId, GenerateId((int)Mesa.ObjectType.Case, true), true);
                // The three defaults sit inside the CaseId check, so they apply only to an item
                // opened without an id, and each is set only if that field has no value yet.
                if (!HasValue((int)Mesa.CaseField.DateTime7))
                {
                    SetValue((int)Mesa.CaseField.DateTime7, DateTime.Now, true);
                }
                if (!HasValue((int)Mesa.CaseField.CaseEscalated))
                {
                    SetValue((int)Mesa.CaseField.CaseEscalated, "Normal", true);
                }
                if (!HasValue((int)Mesa.CaseField.Status7))
                {
                    SetValue((int)Mesa.CaseField.Status7, "New", true);
                }
            }
        }

        public override bool DoActionByKey(string actionKey)
        {
            if (MesaUtilities.MesaUtilsBase.StringsAreEqual("Accept", actionKey))
            {
                Accept();
                return true;
            }
            else if (MesaUtilities.MesaUtilsBase.StringsAreEqual("Reopen", actionKey))
            {
                CaseView.ReopenCase();
                return true;
            }
            else if (MesaUtilities.MesaUtilsBase.StringsAreEqual("Complete", actionKey))
            {
                CaseView.CloseCase();
                return true;
            }

            return base.DoActionByKey(actionKey);
        }

        public void Accept()
        {
            if (ObjectLoaded)
            {
                // The result of Save is not checked, so the refresh from the server runs after it
                // either way.
                Save();
                SaveAndRefreshFromServer();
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

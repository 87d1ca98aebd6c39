/*
 * Presents a form whose ExpectedRevenue field is kept equal to Amount times Probability. It is
 * recalculated through GetValue after opening, and from the view whenever probability or amount
 * change and before every save; its control is read-only. AfterViewInitialized must run first,
 * since it records which controls the view has and picks the accept and close custom actions by
 * the view's designed object type. On open, an item missing a status or DatetTime4 value gets New
 * and the current time.
 */
using System;
using PrivaNo;
using MesaUtilities;

namespace ElneVik
{
    public class SalesPresenter : PresenterBase
    {
        /// <summary>
        /// Set in AfterViewInitialized, and true only when the view has both Amount and Probability
        /// controls; until then, recalculation from the view is skipped.
        /// </summary>
        private bool _hasCalculationFields = false;
        private bool _hasStatusField = false;
        private CustomActions _acceptAction;
        private CustomActions _closeAction;

        public string Status
        {
            get
            {
                object status = null;
                // Reads the live control value when the view has a Status control, so unsaved
                // edits show; otherwise it falls back to the presenter's GetValue.
                if (_hasStatusField)
                {
                    status = View.GetValue((int)Mesa.OpportunityField.Status);
                }
                else
                {
                    status = GetValue((int)Mesa.OpportunityField.Status);
                }
                return MesaUtilities.MesaUtilsBase.ParseString(status);
            }
        }

        public ISalesFormView SalesView
        {
            get { return this.View as ISalesFormView; }
        }

        public SalesPresenter(IFormView view)
            : base(view)
        {
        }

        public override void AfterViewInitialized()
        {
            base.AfterViewInitialized();

            // Verify calculation fields
            _hasCalculationFields = View.ControlExists((int)Mesa.OpportunityField.Amount) && View.ControlExists((int)Mesa.OpportunityField.Probability);
            // Verify status field
            _hasStatusField = View.ControlExists((int)Mesa.OpportunityField.Status);

            // Views designed for any other object type leave both actions at their default value.
            switch (View.DesignedForObjectType)
            {
                case (int)Mesa.ObjectType.Opportunity:
                    _acceptAction = CustomActions.AcceptOpportunity;
                    _closeAction = CustomActions.CloseOpportunity;
                    break;
                case (int)Mesa.ObjectType.IncidentForm:
                    _acceptAction = CustomActions.AcceptCase;
                    _closeAction = CustomActions.CloseCase;
                    break;
            }
        }

        public override void ValueDidChange(ICBControl control)
        {
            if (control != null && control.ObjectType == this.ObjectType)
            {
                switch (control.ItemType)
                {
                    case (int)Mesa.OpportunityField.Probability:
                    case (int)Mesa.OpportunityField.Amount:
                        // The recalculation reads from the view, so the just-edited value is used.
                        // These two fields are not passed to the base, unlike the other fields of
                        // this object type.
                        CalculateExpectedRevenue(true);
                        break;
                    default:
                        base.ValueDidChange(control);
                        break;
                }
            }
            else
            {
                base.ValueDidChange(control);
            }
        }

        public override void AfterOpenItem()
        {
            base.AfterOpenItem();
            VerifyOnNew();
            // Runs after VerifyOnNew and reads through GetValue rather than the view, so it does
            // not depend on which controls exist.
            CalculateExpectedRevenue();
        }

        public override bool Save()
        {
            // Recalculated from the view before saving, so the stored ExpectedRevenue matches the
            // amount and probability being saved.
            CalculateExpectedRevenue(true);
            return base.Save();
        }

        public override bool DoActionByKey(string actionKey)
        {
            return base.DoActionByKey(actionKey);
        }

        /// <summary>
        /// Calculates the expected revenue. This method can use the View or the Model
        /// </summary>
        /// <param name="fromView">Uses the view when true, otherwise uses the model</param>
        private void CalculateExpectedRevenue(bool fromView = false)
        {
            if (ObjectLoaded)
            {
                // Reading from the view needs both controls; reading through GetValue makes no
                // control check.
                if (fromView && !_hasCalculationFields)
                {
                    return;
                }
                object probabilityVal = fromView ? View.GetValue((int)Mesa.OpportunityField.Probability) : GetValue((int)Mesa.OpportunityField.Probability);
                bool valid;
                decimal probability = MesaUtilities.MesaUtilsBase.ParseDecimal(probabilityVal, out valid);
                if (!valid)
                {
                    // A probability that does not parse counts as 1, so expected revenue equals
                    // the amount, and an amount that does not parse counts as 0. Example: amount
                    // 5000 and probability 0.4 give 2000, while a probability of 0 parses and
                    // gives 0.
                    probability = decimal.One;
                }
                object amountVal = fromView ? View.GetValue((int)Mesa.OpportunityField.Amount) : GetValue((int)Mesa.OpportunityField.Amount);
                decimal amount = MesaUtilities.MesaUtilsBase.ParseDecimal(amountVal, decimal.Zero);
                decimal expectedRevenue = amount * probability;
                SetValue((int)Mesa.OpportunityField.ExpectedRevenue, expectedRevenue, true);
            }
        }

        private void VerifyOnNew()
        {
            if (ObjectLoaded)
            {
                // Each default applies only where the field is empty, so saved values survive
                // reopening.
                if (!HasValue((int)Mesa.OpportunityField.Status))
                {
                    SetValue((int)Mesa.OpportunityField.Status, "New", true);
                }
                if (!HasValue((int)Mesa.OpportunityField.DatetTime4))
                {
                    SetValue((int)Mesa.OpportunityField.DatetTime4, DateTime.Now, true);
                }
            }
        }

        public override bool IsReadOnly(ICBControl cbControl)
        {
            if (cbControl != null)
            {
                switch (cbControl.ItemType)
                {
                    // ExpectedRevenue is derived, so its control is locked and the value is set
                    // only by CalculateExpectedRevenue.
                    case (int)Mesa.OpportunityField.ExpectedRevenue:
                        return true;
                }
            }
            return base.IsReadOnly(cbControl);
        }
    }
}

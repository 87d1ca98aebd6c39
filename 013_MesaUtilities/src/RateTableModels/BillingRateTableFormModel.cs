using System;
using System.Collections.Generic;

namespace MesaUtilities.RateTableModels
{
    /// <summary>
    /// ViewModel used to represent the UI state of the billing rate table form
    /// </summary>
    public class BillingRateTableFormModel
    {
        /// <summary>
        /// Collection of available billing rate tables for the admin form 
        /// </summary>
        public List<CBKeyValuePair> Collection { get; set; }

        /// <summary>
        /// The ID of the currently selected rate table
        /// </summary>
        public Guid? SelectedTableId { get; set; }

        /// <summary>
        /// The ID of the currently selected version
        /// </summary>
        public Guid CurrentVersionId { get; set; }

        /// <summary>
        /// Title for the admin selection form (add vs update)
        /// </summary>
        public string TableTitle { get; set; }

        /// <summary>
        /// Whether the current selection and effective dates respect default
        /// </summary>
        public bool UsesDefault { get; set; }

        /// <summary>
        /// Whether the selected table disallow matter billing rate overrides
        /// </summary>
        public bool DisallowMattersSetting { get; set; }

        /// <summary>
        /// Whether the current admin configuration disallow matter overrides
        /// </summary>
        public bool DisallowMattersSetting_GlobalValue { get; set; }

        /// <summary>
        /// Whether to respect default table configuration
        /// </summary>
        public bool UseDefaultConfiguration { get; set; }

        /// <summary>
        /// Collection starts empty. The defaults respect the default table and allow matter
        /// overrides, both at the table level and globally.
        /// </summary>
        public BillingRateTableFormModel()
        {
            this.Collection = new List<CBKeyValuePair>();

            // UsesDefault and UseDefaultConfiguration both start as true, so a new form follows
            // the default table until it is changed.
            this.UsesDefault = true;
            this.UseDefaultConfiguration = true;
            this.DisallowMattersSetting = false;
            this.DisallowMattersSetting_GlobalValue = false;
        }
    }
}

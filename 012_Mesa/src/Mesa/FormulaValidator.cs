using MesaApi;

namespace Mesa {
    /// <summary>
    /// Provides a field validator that validates the formula fields in the designer.
    /// </summary>
    class FormulaValidator : FieldValidatorBase {
        /// <summary>
        /// Creates a new instance of the FormulaValidator class.
        /// </summary>
        public FormulaValidator() {
        }
   
        /// <summary>
        /// Overridden to provides a ToolTip that describes validation errors.
        /// </summary>
        /// <returns>Returns the tooltip string associated with the provided error code.</returns>
        public override string OnGetToolTipText() {
            // The same message is returned for every failure, because no error code is examined
            // here.
            return "Formula is not valid.";
        }
    }
}

namespace ElneVik
{
    /// <summary>
    /// Interface for a control available for validation in outlook.
    /// </summary>
    public interface ICBDesignerControl
    {
        /// <summary>
        /// Gets or sets the unique identification for this control in
        /// the given view.
        /// </summary>
        string FieldId { get; set; }
    }
}

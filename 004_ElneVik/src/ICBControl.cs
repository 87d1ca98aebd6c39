namespace ElneVik
{
    using MesaUtilities;
    using System.ComponentModel;

    /// <summary>
    /// Interface for a control available for validation in outlook.
    /// </summary>
    public interface ICBControl
    {
        /// <summary>
        /// This event is raised to notify the presenter of any
        /// validation to this control.
        /// </summary>
        event CancelEventHandler Validating;

        /// <summary>
        /// The view this control belongs to, set through Initialize or directly.
        /// </summary>
        IFormView View { get; set; }
        /// <summary>
        /// Gets or sets the unique identification for this control in
        /// the given view.
        /// </summary>
        string FieldId { get; set; }

        /// <summary>
        /// Gets the objecttype for this control.
        /// </summary>
        int ObjectType{ get; }

        /// <summary>
        /// Gets the item type for this control.
        /// </summary>
        int ItemType { get; }

        /// <summary>
        /// Gets the parent's item type (in the case of props, field locator).
        /// </summary>
        int ParentItemType { get; }

        /// <summary>
        /// Gets or sets the value of this control.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Gets whether this control has enough information to be save.
        /// </summary>
        bool CanSave { get;  }

        /// <summary>
        /// Gets or sets whether this control can be modified.
        /// </summary>
        bool ReadOnly { get; set; }

        /// <summary>
        /// Clears the details in this control
        /// </summary>
        void Clear();

        /// <summary>
        /// Binds the control to its view and object type and gives it any data it needs before use.
        /// </summary>
        void Initialize(IFormView view, int objectType, object dataObject);
    }
}

using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// Methods and properties all form layouts will inherit
    /// from in order to standardize form testing and 
    /// copying logic.
    /// </summary>
    public interface IFormLayout
    {
        #region Properties
        int ID { get; set; }

        int ObjectType { get; set; }

        string Title { get; set; }

        Guid CreatorId { get; set; }

        bool IsDefault { get; set; }

        bool IsPublicPage { get; set; }

        bool CanEdit { get; set; }

        FormMode FormMode { get; set; }

        /// <summary>
        /// The array and the list forms both expose the layout properties; code that sets one
        /// should keep the other consistent.
        /// </summary>
        CBFormLayoutProperty[] Properties { get; set; }

        List<CBFormLayoutProperty> PropertyCollection { get; set; }

        /// <summary>
        /// Rows are exposed both as an array and as a list, for the same reason.
        /// </summary>
        CBFormRow[] RowList { get; set; }

        List<CBFormRow> RowCollection { get; set; }

        #endregion //Properties
    }//End of Interface IFormLayout
}

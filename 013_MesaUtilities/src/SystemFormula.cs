using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class SystemFormula
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public Guid UserID { get; set; }
        public int ObjectType { get; set; }
        public int QueryId { get; set; }
        public FormulaAggregate Aggregate { get; set; }
        public int AggregateField { get; set; }
        public string FormatString { get; set; }
        public bool SetAsDefault { get; set; }
        public int Position { get; set; }
    }

    /// <summary>
    /// A dynamically built object that represents what is entered into the Formula screen.
    /// A formula can consist of other predefined reports in the arguments or hard-coded field
    /// layout presentation chains (ie person > work > type, instead of person > type).
    /// 
    /// Unless some attention is taken, the formula will break for data derived from forms.
    /// 
    /// Legacy SyM class.
    /// </summary>
    [Serializable]
    public class FormulaModel
    {
        /// <summary>
        /// Name of the table the data is coming from.
        /// Consider this the primary table. Purpose of this is to maintain 
        /// readability / semantics, and to help out with the form table joins.
        /// </summary>
        public string ObjectName { get; set; }

        /// <summary>
        /// If this is going to be displayed in a grid or summary report... create
        /// a display name. Generally: object type name + selection chain
        /// </summary>
        public string FieldName { get; set; }

        public int ID { get; set; }

        /// <summary>
        /// Must have at lease one. all else may be empty.
        /// </summary>
        public int ObjectType { get; set; }
        public int ItemType { get; set; }

        /// <summary>
        /// [CURRENT] [FORM.AVGAGE] [FORM.AVGAGE DIV 1500.0] [FORM.AVGAGE DIV 1500.0 - VAR.CURRENT] 
        /// </summary>
        public string Formula { get; set; }

        /// <summary>
        /// Used by reports, etc that don't support this feature.
        ///   FormulaBlankHandling.IgnoreEmpty
        ///   FormulaBlankHandling.AsZero
        ///   FormulaBlankHandling.AsCurrent
        ///   FormulaBlankHandling.TreatBlankAsZero
        /// </summary>
        public int BlankHandling { get; set; }

        public List<FormulaArgumentModel> Arguments { get; set; }

        /// <summary>
        /// An empty or null Formula counts as empty, whatever is in Arguments.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(Formula);
        }

        public int Error { get; set; }
    }

    /// <summary>
    /// Allows the user to create more complicated join relationships. Because the SELECT
    /// query cannot be concretely defined, we dynamically build it from these elements.
    /// </summary>
    [Serializable]
    public class FormulaFieldChainModel
    {
        public int ObjectType { get; set; }
        public int ItemType { get; set; }
        public int Position { get; set; }
    }

    /// <summary>
    /// Represents how other reports are used within this formula. The Request.Ordinal is like
    /// a representation of the argument selection identifiers. Request.Key is also a function
    /// of chain the selection.
    /// /// 
    /// Supports request.SelectedItems, request.AreItemsSelected, and request.SetSelectedItems
    /// as a result of the filter selections.
    /// 
    /// Legacy SyM class.
    /// </summary>
    [Serializable]
    public class FormulaArgumentModel
    {
        public int Ordinal { get; set; }

        /// <summary>
        /// Use this if the storedquery is a grid in the system, and not a saved report.
        /// </summary>
        public int Aggregate { get; set; }

        /// <summary>
        /// Use this if the storedquery is a saved report.
        /// </summary>
        public int StoredQueryId { get; set; }

        public List<FormulaFieldChainModel> FieldChain { get; set; }

        public FormulaArgumentModel()
        {
            // -1 means the argument is not set; these defaults come from the constructor, not from
            // the property declarations.
            Aggregate = -1;
            StoredQueryId = -1;
        }
    }
}

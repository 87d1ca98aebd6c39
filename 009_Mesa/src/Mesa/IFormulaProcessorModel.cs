/*
 * Contract for running formulas and following their progress, plus a delegate that takes a single
 * string message.
 */
using System;
using System.Collections.Generic;

namespace Mesa
{
    public delegate void SetMessageHandler(string text);

    public interface IFormulaProcessorModel
    {
        #region Interface methods
        List<MesaUtilities.SchemaObject> GetObjectsWithFormulas();
        List<MesaUtilities.FormulaModel> ReadFormulas(int objectType);
        /// <summary>
        /// The Guid returned here is the conversationHandle that GetLatestMessages takes when it
        /// polls for status messages.
        /// </summary>
        Guid ProcessFormula(int objectType, int itemType, bool reportProgress);
        /// <summary>
        /// Callers repeat this call until isComplete comes back true.
        /// </summary>
        List<StatusMessage> GetLatestMessages(Guid conversationHandle, out bool isComplete);
        #endregion
    }
}

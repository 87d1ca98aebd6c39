using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// Holds all items related to a specific instance of an error message
    /// </summary>
    public class ApplicationError : CDException
    {
        #region Variables

        #region Constructors
        /// <summary>
        /// Overridden constructor
        /// </summary>
        /// <param name="Message">Error Message</param>
        /// <param name="Source">Error Message Source</param>
        /// <param name="StackTrace">Error Message Stack Trace</param>
        /// <param name="Procedure">Procedure causing error</param>
        public ApplicationError(string Source, string Message, string StackTrace,
            string Procedure)
            : base(Message)
        {

            // Check for errors
            Source.Length.Equal(Source.Length, 0,
                () => throw new InvalidOperationException(CBMessages.MissingArgument.Replace("{p}", "Source")));
            // Length is read before any check, so a null argument throws NullReferenceException
            // rather than the missing-argument message.
            StackTrace.Length.Equal(StackTrace.Length, 0,
                () => throw new InvalidOperationException(CBMessages.MissingArgument.Replace("{p}", "StackTrace")));
            Procedure.Length.Equal(Procedure.Length, 0,
                () => throw new InvalidOperationException(CBMessages.MissingArgument.Replace("{p}", "Procedure")));

            // These assignments hide the base exception members of the same names; a reference
            // typed as the base type sees the base values instead.
            this.Source = Source;
            this.StackTrace = StackTrace;
            this.Procedure = Procedure;
            // Starts empty so ToString can loop without a null check, unless a caller sets
            // ParameterList to null.
            this._parameterList = new List<AppErrorParameter>();
        } // End of CBException.Constructor()
        #endregion

        #region Properties
        public string Source { get; set; }
        public string StackTrace { get; set; }
        public string Procedure { get; set; }

        private List<AppErrorParameter> _parameterList;
        public List<AppErrorParameter> ParameterList
        {
            get
            {
                return this._parameterList;
            }
            set
            {
                this._parameterList = value;
            }
        }
        #endregion

        #region Other Methods
        // ***********************************************
        // Method: ToString()
        // Returns a text representation of the object.
        // Parameter list:
        // 1) string MessageDelimiter
        // ***********************************************
        public override string ToString(string MessageDelimiter)
        {
            // Declare local variables
            string ExceptionMessage;

            // Initialize local variables
            ExceptionMessage = this.Message + MessageDelimiter;
            // Every part is followed by the delimiter, including the last, so the result always
            // ends with it.
            ExceptionMessage += this.Source + MessageDelimiter;
            ExceptionMessage += this.StackTrace + MessageDelimiter;
            ExceptionMessage += this.Procedure + MessageDelimiter;

            foreach (AppErrorParameter parameter in this.ParameterList)
            {
                // Each parameter renders as "Name (Type): Value ", with "null" for a null Value,
                // then the delimiter.
                ExceptionMessage += parameter.Name + " (" + parameter.Type + "): " +
                    (parameter.Value != null ? parameter.Value.ToString() : "null") + " " + MessageDelimiter;
            }

            // Return result
            return ExceptionMessage;
        } // End of CBException.ToString() Method
        #endregion
        #endregion
    }
}

using System;
using System.Collections.Generic;

namespace Domain
{
    /// <summary>
    /// One validation failure the server reports with a ValidationFailure response.
    /// </summary>
    public class ValidationError
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// A failure the user can correct, with the server's validation errors; a
    /// MesaUtilities.ValidationException, so callers that catch that type catch this one.
    /// </summary>
    public class ValidationException : MesaUtilities.ValidationException
    {
        public ValidationException(string message)
            : this(message, new List<ValidationError>())
        {
        }

        public ValidationException(string message, List<ValidationError> errors)
            : base(message)
        {
            Errors = errors;
        }

        public List<ValidationError> Errors { get; }
    }
}

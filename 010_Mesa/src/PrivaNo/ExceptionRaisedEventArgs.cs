/*
 * Carries an exception and an optional message to event handlers. The two-argument constructor
 * chains to the one-argument one, and Message stays empty when no message is given.
 */
using System;

namespace PrivaNo
{
    public class ExceptionRaisedEventArgs : EventArgs
    {
        public string Message
        {
            get 
            {
                return _message; 
            }
        }

        public Exception Exception
        {
            get
            {
                return _exception;
            }
        }

        string _message = string.Empty;
        Exception _exception = null;
        public ExceptionRaisedEventArgs(Exception ex)
        {
            _exception = ex; 
        }

        public ExceptionRaisedEventArgs(Exception ex, string message) : this(ex)
        {
            _message = message;
        }
    }
}

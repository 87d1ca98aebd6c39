using System;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Provides indication that a subject has changed.
    /// </summary>
    public class SubjectChangedEventArgs : EventArgs
    {
        /// <summary>
        /// This is set only by a constructor, so handlers see the value given when the event was
        /// raised. It is null when the parameterless constructor is used.
        /// </summary>
        private string subject;

        /// <summary>
        /// gets the new subject that indicates the subject has changed.
        /// </summary>
        public string Subject
        {
            get { return subject; }
        }

        /// <summary>
        /// constructor that does not accept a subject. Use this constructor
        /// when you are just indicating that the subject has changed and not
        /// what the new subject is. The Subject property will be null in this
        /// case.
        /// </summary>
        public SubjectChangedEventArgs()
        { }

        /// <summary>
        /// constructor that allows you to provide the new subject.
        /// </summary>
        /// <param name="subject">The new subject.</param>
        public SubjectChangedEventArgs(string subject)
        {
            this.subject = subject;
        }
    }
}

/*
 * Completion event data for the parsing service's GetAccountInfo, ParseResume and ParseJobOrder
 * asynchronous calls; each class only passes the error, the cancellation flag and the user state
 * to AsyncCompletedEventArgs and carries no result.
 */
namespace MesaUtilities.ParsingService {
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Event data of the parsing service's asynchronous calls, whose handlers reference.cs declares.
    /// </summary>
    public partial class GetAccountInfoCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// Internal, so only code of this assembly raises these events with it.
        /// </summary>
        internal GetAccountInfoCompletedEventArgs(Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    public partial class ParseResumeCompletedEventArgs : AsyncCompletedEventArgs {
        internal ParseResumeCompletedEventArgs(Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    public partial class ParseJobOrderCompletedEventArgs : AsyncCompletedEventArgs {
        internal ParseJobOrderCompletedEventArgs(Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }
}

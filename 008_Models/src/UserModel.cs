/*
 * Device verification form data, and a small error shape returned to web callers.
 * WebException.FromException turns an exception into either a logged-out signal or an error
 * message.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MesaUtilities;

namespace Models
{
    public class VerifyDeviceViewModel : VerifyDeviceViewModelBase
    {
        [Required]
        public string DeviceVerificationCode { get; set; }
        public bool ResendCode { get; set; }
        public bool RequireResend { get; set; }

        public VerifyDeviceViewModel()
        {
        }

        public VerifyDeviceViewModel(VerifyDeviceViewModelBase modelBase) : base(modelBase)
        {
        }

        /// <summary>
        /// A default userDeviceId is Guid.Empty, which is passed on to the base constructor like
        /// any other id.
        /// </summary>
        public VerifyDeviceViewModel(LoginViewModelBase modelBase, Guid userDeviceId = new Guid()) : base(modelBase, userDeviceId)
        {
        }
    }

    public class WebException
    {
        public bool? LoggedOut { get; set; }
        public string ErrorMessage { get; set; }

        public WebException()
        {
        }

        public WebException(bool loggedOut)
        {
            LoggedOut = loggedOut;
        }

        public WebException(string error)
        {
            ErrorMessage = error;
        }

        /// <summary>
        /// A CBException with SessionLost yields LoggedOut true and no message. Any other
        /// CBException or exception yields its Message, with LoggedOut left null. A null argument
        /// returns null.
        /// </summary>
        public static WebException FromException(Exception ex)
        { 
            var cbEx = ex as CBException;
            if (cbEx != null)
            {
                if (cbEx.ErrorCode == ErrorCodes.SessionLost)
                {
                    return new WebException(true);
                }
                else
                {
                    return new WebException(cbEx.Message);
                }
            }
            else if (ex != null)
            {
                return new WebException(ex.Message);
            }
            else
            {
                return null;
            }
        }
    }
}

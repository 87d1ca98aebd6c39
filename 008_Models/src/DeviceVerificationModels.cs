/*
 * View models for the login steps that follow credentials: first-time login and sending a device
 * verification code. Both build on a base that adds the device id, the chosen verification method
 * and a remember-device flag to the login fields. Their constructors copy from an earlier login
 * model, so user name, password and return URL carry across steps.
 */
using MesaUtilities;
using MesaUtilities.LicenseModels;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Models
{
    public class FirstTimeLoginModel : VerifyDeviceViewModelBase
    {
        [Required]
        public string Email { get; set; }

        public string DisplayName { get; set; }

        public string PhoneMobile { get; set; }

        public FirstTimeLoginModel()
        {
        }

        /// <summary>
        /// Login fields come through the base; email, display name and mobile phone default to
        /// null.
        /// </summary>
        public FirstTimeLoginModel(LoginViewModelBase modelBase, Guid userDeviceId = default(Guid), string email = null, string displayName = null, string phoneMobile = null) : base(modelBase, userDeviceId)
        {
            this.Email = email;
            this.DisplayName = displayName;
            this.PhoneMobile = phoneMobile;
        }
    }

    public class SendDeviceVerificationCodeViewModel : VerifyDeviceViewModelBase
    {
        public DeviceVerificationMethod[] DeviceVerificationMethods { get; set; }

        public SendDeviceVerificationCodeViewModel()
        {
        }

        /// <summary>
        /// The methods array may be passed as null and is stored as given.
        /// </summary>
        public SendDeviceVerificationCodeViewModel(LoginViewModelBase modelBase, Guid userDeviceId, DeviceVerificationMethod[] deviceVerificationMethods = null) : base(modelBase, userDeviceId)
        {
            this.DeviceVerificationMethods = deviceVerificationMethods;
        }
    }

    public class VerifyDeviceViewModelBase : LoginViewModelBase
    {
        public DeviceVerificationMethodTypes SelectedDeviceVerificationMethod { get; set; }

        public Guid UserDeviceId { get; set; }

        public bool RememberDevice { get; set; }

        public VerifyDeviceViewModelBase()
        {
        }

        /// <summary>
        /// Copies the device id and remember flag, but SelectedDeviceVerificationMethod goes back
        /// to its default value.
        /// </summary>
        public VerifyDeviceViewModelBase(VerifyDeviceViewModelBase modelBase) : base(modelBase)
        {
            this.UserDeviceId = modelBase.UserDeviceId;
            this.RememberDevice = modelBase.RememberDevice;
        }

        /// <summary>
        /// Starts from a plain login model; the device id defaults to Guid.Empty and RememberDevice
        /// to false.
        /// </summary>
        public VerifyDeviceViewModelBase(LoginViewModelBase modelBase, Guid userDeviceId = default(Guid)) : base(modelBase)
        {
            this.UserDeviceId = userDeviceId;
        }
    }
}

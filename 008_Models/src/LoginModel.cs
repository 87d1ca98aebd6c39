/*
 * Login-side models: the login form, the signed-in user's session data and a simple form result.
 * UserData falls back to default date and time format strings whenever none is stored, and joins
 * the two into one combined format.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MesaUtilities;

namespace Models
{
    public class LoginViewModel : LoginViewModelBase
    {
        public string CompanyName { get; set; }

        public LoginViewModel()
        {
        }

        /// <summary>
        /// Copies the shared login fields from an existing base model; CompanyName is not set here
        /// and stays null.
        /// </summary>
        public LoginViewModel(LoginViewModelBase modelBase) : base(modelBase)
        {
            
        }
    }

    public class UserData
    {
        public const string DEFAULTDATEFORMAT = "MMMM DD YYYY";
        public const string DEFAULTTIMEFORMAT = "h:mm A";
        private string _dateFormat;
        private string _timeFormat;

        public Guid SessionId { get; set; }
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Server { get; set; }
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public bool RememberPassword { get; set; }
        public bool AutoLogin { get; set; }

        /// <summary>
        /// The getter returns DEFAULTDATEFORMAT when the stored value is null or empty, so
        /// assigning "" or null resets the format to the default instead of clearing it.
        /// </summary>
        public string DateFormat { 
            get {
                if (String.IsNullOrEmpty(_dateFormat)) {
                    return UserData.DEFAULTDATEFORMAT;
                } else {
                    return _dateFormat;
                }
            } 
            set {
                _dateFormat = value;
            }
        }

        public string TimeFormat { 
            get {
                if (String.IsNullOrEmpty(_timeFormat)) {
                    return UserData.DEFAULTTIMEFORMAT;
                } else {
                    return _timeFormat;
                }
            } 
            set {
                _timeFormat = value;
            }            
        }

        /// <summary>
        /// Joins the two formats with one space; with both defaults this gives "MMMM DD YYYY h:mm
        /// A".
        /// </summary>
        public string DateTimeFormat {  
            get {
                return String.Format("{0} {1}", DateFormat, TimeFormat);
            }
        }

        /// <summary>
        /// A new UserData has RememberPassword and AutoLogin on unless a caller turns them off.
        /// </summary>
        public UserData()
        {
            RememberPassword = true;
            AutoLogin = true;
        }
    }

    public class WebFormResponse
    {
        public bool success { get; set; }
        public string error { get; set; }
    }
}

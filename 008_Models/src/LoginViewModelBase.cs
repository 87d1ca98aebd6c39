/*
 * Login form fields: a return URL, a required user name and a password marked for password
 * display. The copy constructor lets later login-step models carry all three forward, password
 * included.
 */
using MesaUtilities;
using System.Web;
using System.ComponentModel.DataAnnotations;

namespace Models

{
    public class LoginViewModelBase
    {
        public string ReturnUrl { get; set; }

        [Required]
        [Display(Name = "User name")]
        public string UserName { get; set; }

        [DataType(DataType.Password)]
        [Display(Name = "Password")]
        public string Password { get; set; }

        public LoginViewModelBase()
        {
        }

        public LoginViewModelBase(LoginViewModelBase modelBase)
        {
            this.ReturnUrl = modelBase.ReturnUrl;
            this.UserName = modelBase.UserName;
            this.Password = modelBase.Password;
        }
    }
}

/*
 * Holds a description and an email address as a pair; both start as empty strings and the
 * constructor overwrites them.
 */
namespace DormeNo
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ExcludeItem
    {
        public string Desc = string.Empty;
        public string Email = string.Empty;
			
        public ExcludeItem(string desc, string email)
        {
            Desc = desc;
            Email = email;
        }
    }
}

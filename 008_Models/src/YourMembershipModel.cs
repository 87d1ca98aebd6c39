/*
 * Holds member profile data as string properties plus an ordered list of name-value pairs.
 */
using System.Collections.Generic;

namespace Models
{
    public class YourMembershipModel
    {
        public string profileID { get; set; }
        public string memberGuid { get; set; }
        public string memberID { get; set; }
        public string myError { get; set; }
        public List<KeyValuePair<string, string>> profileFields { get; set; }
        public string memberName { get; set; }
        public string memberExpiration { get; set; }

        public YourMembershipModel()
        {
            // Starting with an empty list lets callers add pairs without a null check.
            profileFields = new List<KeyValuePair<string, string>>();
        }
    }
}

/*
 * Carries a collection of key/value fields together with a success flag and an error message.
 */
using MesaUtilities;

namespace DormeNo
{
    public class cbFieldsToSet
    {
        public CBKeyValuePairCollection Fields { get; set; }
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }
}

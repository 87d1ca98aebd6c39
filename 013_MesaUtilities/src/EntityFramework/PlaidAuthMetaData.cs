using System.Linq;
using System.Web;

namespace MesaUtilities.EntityFramework
{
    /// <summary>
    /// Used to deserialize some of the metaData Plaid sends when onSuccess is fired.
    /// </summary>
    public class PlaidAuthMetaData
    {
        /// <summary>
        /// The lowercase names match the JSON keys so deserialization binds them without
        /// attributes.
        /// </summary>
        public string public_token { get; set; }
        public PlaidAuthMetaDataInstitution institution { get; set; }
        public PlaidAuthMetaDataAccount[] accounts { get; set; }

        /// <summary>
        /// Set manually from the POST data.
        /// </summary>
        public int cbAccountId { get; set; }

    }

    /// <summary>
    /// The institution part of the metadata Plaid sends.
    /// </summary>
    public class PlaidAuthMetaDataInstitution
    {
        public string name { get; set; }
        public string institution_id { get; set; }
    }

    /// <summary>
    /// Only used to assist with deserialization.
    /// </summary>
    public class PlaidAuthMetaDataAccount
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}

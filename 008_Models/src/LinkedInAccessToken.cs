/*
 * Maps the token response's expires_in and access_token JSON fields onto typed properties.
 */
using Newtonsoft.Json;

namespace Models
{

    public class LinkedInAccessToken {
        [JsonProperty("expires_in")]
        public int ExpirationInSeconds { get; set; }
        [JsonProperty("access_token")]
        public string Token { get; set; }
    }
}

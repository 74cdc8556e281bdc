/*
 * Request body with the username, password and grant_type keys that an OAuth 2.0 password grant
 * uses.
 */
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class UserToken
    {
        [JsonProperty(PropertyName = "username")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        [JsonProperty(PropertyName = "grant_type")]
        public string GrantType { get; set; }
    }
}

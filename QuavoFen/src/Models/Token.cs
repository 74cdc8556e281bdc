/*
 * Maps the OAuth 2.0 token response keys access_token, token_type and expires_in onto properties,
 * reading expires_in as an int.
 */
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class Token
    {
        [JsonProperty (PropertyName = "access_token")]
        public string AccessToken { get; set; }
        
        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }
    }
}

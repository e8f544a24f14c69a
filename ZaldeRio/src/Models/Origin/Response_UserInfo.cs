/*
 * Sign-in and profile responses: GetLocalCloudUserToken unwraps "signIn" to reach the token
 * string, and GetUserProfileResponse unwraps "me" into a UserProfile.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{

    public class GetUserProfileResponse
    {
        [JsonProperty("me")]
        public UserProfile Profile { get; set; }
    }

    public class LocalCloudSignIn
    {
        [JsonProperty("token")]
        public string Token { get; set; }
    }

    public class GetLocalCloudUserToken
    {
        [JsonProperty("signIn")]
        public LocalCloudSignIn SignIn { get; set; }
    }

}

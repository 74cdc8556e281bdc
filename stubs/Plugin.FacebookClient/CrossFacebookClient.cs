// Stand-in for the Plugin.FacebookClient package: the Facebook sign-in service. No one is
// ever signed in to it here, so it answers every request with "not signed in".
using System.Threading.Tasks;
using Plugin.FacebookClient.Abstractions;

namespace Plugin.FacebookClient
{
    /// <summary>
    /// Gives the device's Facebook sign-in service.
    /// </summary>
    public static class CrossFacebookClient
    {
        private static readonly IFacebookClient current = new SignedOutClient();

        public static IFacebookClient Current
        {
            get { return current; }
        }

        /// <summary>
        /// A sign-in service with no signed-in user.
        /// </summary>
        private sealed class SignedOutClient : IFacebookClient
        {
            public bool IsLoggedIn
            {
                get { return false; }
            }

            public void Logout()
            {
            }

            public Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions)
            {
                return Task.FromResult(new FacebookResponse<string>(
                    FacebookActionStatus.Unauthorized, "Not signed in to Facebook", null));
            }
        }
    }
}

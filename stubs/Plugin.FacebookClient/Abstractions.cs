// Stand-in for the Plugin.FacebookClient package: the sign-in service's interface and its
// answers.
using System.Threading.Tasks;

namespace Plugin.FacebookClient.Abstractions
{
    /// <summary>
    /// The Facebook sign-in service.
    /// </summary>
    public interface IFacebookClient
    {
        bool IsLoggedIn { get; }

        void Logout();

        Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions);
    }

    /// <summary>
    /// How a request to the service ended.
    /// </summary>
    public enum FacebookActionStatus
    {
        Canceled,
        Unauthorized,
        Completed,
        Error,
    }

    /// <summary>
    /// The service's answer: how the request ended, a message and the data (JSON text).
    /// </summary>
    public class FacebookResponse<T>
    {
        public FacebookResponse(FacebookActionStatus status, string message, T data)
        {
            Status = status;
            Message = message;
            Data = data;
        }

        public FacebookActionStatus Status { get; }

        public string Message { get; }

        public T Data { get; }
    }
}

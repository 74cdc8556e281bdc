/*
 * Wraps one shared HttpClient. Get, Post, Put and GetList all pass their request to Read, which
 * awaits it, turns a non-success status or any exception into default(T), and otherwise
 * deserializes the body with Json.NET. Get, Post and Put build their URL with ApiPath, while
 * GetList, CheckConnection and GetToken take or build full URLs themselves. GetToken sends a form
 * and deserializes without Read's checks. The two login helpers are Post with a credentials
 * object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuavoFen.Helper;
using QuavoFen.Models;

namespace QuavoFen.Services
{
    /// <summary>
    /// Calls the restaurant API. GetList takes a full URL; the other calls take a path under
    /// {base}api, with or without its leading slash. A failed call gives null (an empty list for
    /// GetList).
    /// </summary>
    public class ApiServices
    {
        /// <summary>
        /// This is static and shared by all instances, so view models that each create their own
        /// ApiServices still reuse one client.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();
        private readonly ApiURL url = new ApiURL();

        private string ApiPath(string path)
        {
            // For example, "cliente/login" and "/cliente/login" both give {base}api/cliente/login.
            // A null path throws here, before Read's try block is reached.
            return url.GetApiURL() + "api" + (path.StartsWith("/") ? path : "/" + path);
        }

        public async Task<string> CheckConnection()
        {
            try
            {
                // Callers compare the result to "ok". Any other text is the fixed message or the
                // exception's message, which CreateUserViewModel shows in a dialog.
                var response = await client.GetAsync(url.GetApiURL() + "api/general/ping");
                return response.IsSuccessStatusCode ? "ok" : "El servidor no responde";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public async Task<ObservableCollection<T>> GetList<T>(string fullUrl)
        {
            // Read gives null on failure. That null becomes an empty collection, so callers loop
            // over the result without a null check.
            var list = await Read<List<T>>(client.GetAsync(fullUrl));
            return list == null ? new ObservableCollection<T>() : new ObservableCollection<T>(list);
        }

        public Task<T> Get<T>(string path)
        {
            return Read<T>(client.GetAsync(ApiPath(path)));
        }

        public Task<T> Post<T>(T body, string path)
        {
            // The body and the reply share type T, so the server's answer must deserialize into
            // the same model that was sent.
            return Read<T>(client.PostAsync(ApiPath(path), Json(body)));
        }

        public Task<T> Put<T>(T body, string path)
        {
            return Read<T>(client.PutAsync(ApiPath(path), Json(body)));
        }

        public Task<Recommender> Login(string email, string password)
        {
            var credentials = new Recommender { Email = email, Password = password };
            // Only Email and Password are set; every other member of the object is serialized at
            // its default value.
            return Post(credentials, "/cliente/login");
        }

        public Task<Restaurant> LoginCompany(string email, string password)
        {
            var credentials = new Restaurant { Email = email, Password = password };
            return Post(credentials, "/clienteempresa/login");
        }

        /// <summary>
        /// Asks for a token with the saved credentials; the reply is read whatever its status.
        /// </summary>
        public async Task<T> GetToken<T>()
        {
            // The credentials come from Settings, so they must be stored before this call. Unset
            // ones are sent as empty strings.
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", Settings.StoreUserEmail },
                { "password", Settings.StoreUserPassword }
            });
            var response = await client.PostAsync(url.GetApiURL() + "token", form);
            // There is no try block here, so a network failure throws to the caller instead of
            // giving default(T).
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        private static StringContent Json(object body)
        {
            return new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Takes the request task unawaited, so an exception raised while sending surfaces at the
        /// await inside the try and is caught.
        /// </summary>
        private static async Task<T> Read<T>(Task<HttpResponseMessage> request)
        {
            try
            {
                var response = await request;
                if (!response.IsSuccessStatusCode)
                {
                    return default(T);
                }
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                Console.WriteLine("error api: " + ex.Message);
                return default(T);
            }
        }
    }
}

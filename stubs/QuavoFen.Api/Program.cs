// Stand-in for the restaurant API server: starts the minimal API on 127.0.0.1 with a store freshly
// loaded from seed.json.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace QuavoFen.Api
{
    /// <summary>
    /// Starts the API stand-in in-process; tests call Start("http://127.0.0.1:0") and read UrlOf.
    /// </summary>
    public static class ApiServer
    {
        /// <summary>
        /// Builds the server with a clean store, maps every route, starts listening on 127.0.0.1 at
        /// the port of url (0 picks a free one) and returns the running app.
        /// </summary>
        public static WebApplication Start(string url)
        {
            var uri = new Uri(url);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(ApiServer).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, uri.Port));
            var app = builder.Build();
            var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));

            app.UseRouting();

            app.MapPost("/token", async (HttpRequest req) =>
            {
                if (!req.HasFormContentType)
                {
                    return Http.Json(new { error = "invalid_request" }, 400);
                }
                var form = await req.ReadFormAsync();
                return store.Run(() => GuestRoutes.Token(store, form["grant_type"], form["username"], form["password"]));
            });
            var api = app.MapGroup("/api");
            GuestRoutes.Map(api, store);
            RecommenderRoutes.Map(api, store);
            OwnerRoutes.Map(api, store);

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>
        /// The base URL the app listens on, ending in '/', e.g. "http://127.0.0.1:41234/".
        /// </summary>
        public static string UrlOf(WebApplication app) => app.Urls.First().TrimEnd('/') + "/";
    }

    /// <summary>
    /// Reading and writing JSON with Newtonsoft, so the models' JsonProperty names are used.
    /// </summary>
    public static class Http
    {
        public static IResult Json(object value, int status = 200) => Results.Text(JsonConvert.SerializeObject(value), "application/json", statusCode: status);

        /// <summary>
        /// The request body as T, or null when it is empty or not JSON of that shape.
        /// </summary>
        public static async Task<T> Read<T>(HttpRequest req) where T : class
        {
            string text = await new StreamReader(req.Body).ReadToEndAsync();
            try
            {
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Runs the API stand-in until stopped: URL from args[0], QUAVOFEN_API_URL or http://127.0.0.1:5080/.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("QUAVOFEN_API_URL") ?? "http://127.0.0.1:5080/";
            var app = ApiServer.Start(url);
            Console.WriteLine("QuavoFen API stand-in listening on " + ApiServer.UrlOf(app));
            app.WaitForShutdown();
        }
    }
}

extern alias api;

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Android.Device;
using Microsoft.AspNetCore.Builder;
using api::QuavoFen.Api;
using Newtonsoft.Json.Linq;
using QuavoFen.Droid;
using Xunit;

namespace QuavoFen.Tests
{
    /// <summary>
    /// The guest and sign-in jobs (issue 3): start, landing, search, sign-in, new account and the
    /// restaurants near the device.
    /// </summary>
    public class GuestTests
    {
        static readonly (string, string)[] Ana = { ("StoreUserEmail", "ana@correo.mx"), ("StoreUserPassword", "Ana12345") };

        static string Tap(AppHarness app, string text)
        {
            app.Phone.Do("tap " + app.Phone.Find(text));
            app.Phone.Wait(1);
            return app.Phone.Screen;
        }

        static void Type(AppHarness app, string placeholder, string text)
        {
            app.Phone.Do("type " + app.Phone.Find(placeholder) + " " + text);
        }

        /// <summary>
        /// What the device printed while the action ran (URIs handed to other apps).
        /// </summary>
        static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        static void Stop(WebApplication server)
        {
            server.StopAsync().GetAwaiter().GetResult();
            server.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        [Theory]
        [InlineData("", "", "", "Mejores restaurantes")]
        [InlineData("ana@correo.mx", "Ana12345", "", "Ana Martínez este es tu resumen")]
        [InlineData("dueno@lacasona.mx", "Casona2026", "Empresa", "== Panel Admin ==")]
        [InlineData("ana@correo.mx", "otra", "", "Mejores restaurantes")]
        [InlineData("dueno@lacasona.mx", "otra", "Empresa", "== Iniciar Sesión ==")]
        public void StartOpensThePageOfTheSavedAccount(string email, string password, string type, string expected)
        {
            using var app = AppHarness.Start(("StoreUserEmail", email), ("StoreUserPassword", password), ("StoreUserType", type));
            app.Phone.Wait(1);

            Assert.Contains(expected, app.Phone.Screen);
        }

        [Fact]
        public void LandingShowsTheServersListsAndContacts()
        {
            using var app = AppHarness.Start();
            string screen = app.Phone.Screen;

            Assert.Contains("Café Aurora", screen);
            Assert.Contains("button: Mariscos", screen);
            Assert.Contains("El mejor mole de Coyoacán", screen);
            Assert.Contains("open URI mailto:", Printed(() => app.Phone.Do("tap " + app.Phone.Find("correo"))));
            Assert.Contains("open URI sms:", Printed(() => app.Phone.Do("tap " + app.Phone.Find("SMS"))));
        }

        [Fact]
        public void LandingReloadsOnceTheServerAnswers()
        {
            using var app = AppHarness.Start();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            Environment.SetEnvironmentVariable("QUAVOFEN_API_URL", url);
            Phone phone = Phone.Start(new MainActivity());
            Assert.DoesNotContain("Café Aurora", phone.Screen);

            var server = ApiServer.Start(url);
            try
            {
                phone.Do("tap " + phone.Find("Recargar"));
                phone.Wait(1);
                Assert.Contains("Café Aurora", phone.Screen);
                Assert.DoesNotContain("Recargar", phone.Screen);
            }
            finally
            {
                Stop(server);
            }
        }

        [Fact]
        public void LandingOpensCategoryRestaurantProfileAndScannedRestaurant()
        {
            using var app = AppHarness.Start();

            Assert.Contains("La Casona Roma", Tap(app, "button: Mexicana"));
            app.Phone.Do("back");
            Assert.Contains("No hay restaurantes en esta categoría", Tap(app, "button: Mariscos"));
            app.Phone.Do("back");
            Assert.StartsWith("== Restaurant ==", Tap(app, "Sushi Kaizen"));
            app.Phone.Do("back");
            Assert.StartsWith("== Carla Gómez ==", Tap(app, "carla.jpg"));
            app.Phone.Do("back");
            Tap(app, "camara.png");
            app.Phone.Do("scan https://recommender.example/r/emp-trattoria-nonna");
            app.Phone.Wait(1);
            Assert.Contains("Trattoria della Nonna", app.Phone.Screen);
        }

        [Fact]
        public void SearchListsRestaurantsAndRecommenders()
        {
            using var app = AppHarness.Start();
            Tap(app, "Buscar Restaurant");

            Type(app, "Restaurant o recommender", "cas");
            Assert.DoesNotContain("cell:", app.Phone.Screen);
            Type(app, "Restaurant o recommender", "zzzz");
            app.Phone.Wait(1);
            Assert.Contains("No se encontraron resultados", app.Phone.Screen);
            Type(app, "Restaurant o recommender", "ana mart");
            app.Phone.Wait(1);
            Assert.StartsWith("== Ana Martínez ==", Tap(app, "Ana Martínez"));
            app.Phone.Do("back");
            Type(app, "Restaurant o recommender", "casona");
            app.Phone.Wait(1);
            Assert.StartsWith("== Restaurant ==", Tap(app, "La Casona Polanco"));
            app.Phone.Do("back");
            Assert.Contains("Mejores restaurantes", Tap(app, "Regresar"));
        }

        [Fact]
        public void SignInOpensTheHomeAndIsSaved()
        {
            using var app = AppHarness.Start();
            Tap(app, "Iniciar Sesión");
            Type(app, "Ingresa tu email", "ana@correo.mx");
            Type(app, "Ingresa tu contraseña", "Ana12345");

            Assert.Contains("Ana Martínez este es tu resumen", Tap(app, "Entrar"));
            Assert.Equal("ana@correo.mx", app.Setting("StoreUserEmail"));
            Assert.Equal("", app.Setting("StoreUserType"));
        }

        [Fact]
        public void OwnerSignInOpensThePanelAndSavesTheType()
        {
            using var app = AppHarness.Start();
            Tap(app, "Iniciar Sesión");
            Type(app, "Ingresa tu email", "dueno@lacasona.mx");
            Type(app, "Ingresa tu contraseña", "Casona2026");

            Assert.StartsWith("== Panel Admin ==", Tap(app, "Entrar"));
            Assert.NotEqual("", app.Setting("StoreUserType"));
        }

        [Fact]
        public void SignInRefusesAnEmptyFieldAndAWrongPassword()
        {
            using var app = AppHarness.Start();
            Tap(app, "Iniciar Sesión");
            Type(app, "Ingresa tu email", "ana@correo.mx");

            Assert.Contains("Debes escribir tu email y tu contraseña", Tap(app, "Entrar"));
            app.Phone.Do("Aceptar");
            Type(app, "Ingresa tu contraseña", "Ana00000");
            Assert.Contains("Email o contraseña incorrectos", Tap(app, "Entrar"));
            app.Phone.Do("Aceptar");
            Assert.StartsWith("== Iniciar Sesión ==", app.Phone.Screen);
            Assert.Equal("", app.Setting("StoreUserEmail"));
        }

        [Fact]
        public void NewAccountIsStoredAndSignedIn()
        {
            using var app = AppHarness.Start();
            Tap(app, "Iniciar Sesión");
            Tap(app, "Crear cuenta");
            app.Phone.Do("back");
            Assert.StartsWith("== Iniciar Sesión ==", app.Phone.Screen);
            Tap(app, "Crear cuenta");
            Assert.Contains("open https://", Printed(() => app.Phone.Do("tap " + app.Phone.Find("Terminos"))));
            Type(app, "Ingresa tu nombre", "Eva Torres");
            Type(app, "Ingresa tu contraseña", "Eva12345");

            Assert.Contains("Debes escribir tu nombre, tu email y tu contraseña", Tap(app, "Registrarse"));
            app.Phone.Do("Aceptar");
            Type(app, "Ingresa tu email", "ana@correo.mx");
            Assert.Contains("Ese email ya tiene una cuenta", Tap(app, "Registrarse"));
            app.Phone.Do("Aceptar");
            Type(app, "Ingresa tu email", "eva@correo.mx");
            Assert.Contains("Eva Torres este es tu resumen", Tap(app, "Registrarse"));
            var stored = app.Get<JObject>("clienteExterno/getRecommender/" + app.Setting("StoreUserId"));
            Assert.Equal("eva@correo.mx", (string)stored["email"]);
        }

        [Fact]
        public void NearMeListsTheNearestRestaurants()
        {
            using var app = AppHarness.Start(Ana);
            try
            {
                Environment.SetEnvironmentVariable("QUAVOFEN_LOCATION", "19.43,-99.13");
                string screen = Tap(app, "Restaurantes cercanos");
                Assert.True(screen.IndexOf("La Casona de Coyoacán") < screen.IndexOf("La Casona Polanco"));
                Assert.DoesNotContain("Sushi Kaizen", screen);
                Assert.StartsWith("== Restaurant ==", Tap(app, "El Fogón Norteño"));

                app.Phone.Do("back");
                app.Phone.Do("back");
                Environment.SetEnvironmentVariable("QUAVOFEN_LOCATION", "0,0");
                Assert.Contains("No se encontraron restaurantes cerca de tu zona", Tap(app, "Restaurantes cercanos"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("QUAVOFEN_LOCATION", null);
            }
        }
    }
}

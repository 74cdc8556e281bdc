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
    /// The guest and sign-in jobs: start, landing, search, sign-in, new account and the
    /// restaurants near the device.
    /// </summary>
    public class GuestTests
    {
        /// <summary>
        /// Saved preferences of an existing customer, so the app starts already signed in as that
        /// user.
        /// </summary>
        static readonly (string, string)[] Ana = { ("StoreUserEmail", "ana@correo.mx"), ("StoreUserPassword", "Ana12345") };

        /// <summary>
        /// Shuts down a server that was started outside the harness, since the harness's StopApi
        /// only handles its own. Both calls are awaited so the server is down before the test goes
        /// on.
        /// </summary>
        static void Stop(WebApplication server)
        {
            server.StopAsync().GetAwaiter().GetResult();
            server.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        /// <summary>
        /// The saved email, password and type decide the first page. A valid customer opens the
        /// home summary and a valid owner opens the admin panel. A wrong password sends a customer
        /// to the landing page but sends an owner to the sign-in page.
        /// </summary>
        [Theory]
        [InlineData("", "", "", "Mejores restaurantes")]
        [InlineData("ana@correo.mx", "Ana12345", "", "Ana Martínez este es tu resumen")]
        [InlineData("dueno@lacasona.mx", "Casona2026", "Empresa", "== Panel Admin ==")]
        [InlineData("ana@correo.mx", "otra", "", "Mejores restaurantes")]
        [InlineData("dueno@lacasona.mx", "otra", "Empresa", "== Iniciar Sesión ==")]
        public void StartOpensThePageOfTheSavedAccount(string email, string password, string type, string expected)
        {
            using var app = AppHarness.Start(("StoreUserEmail", email), ("StoreUserPassword", password), ("StoreUserType", type));
            // Gives the automatic sign-in time to finish its round trip to the server before the
            // screen is read.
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
            // The contact buttons are checked through the lines their taps print, which Printed
            // captures.
            Assert.Contains("open URI mailto:", AppHarness.Printed(() => app.Phone.Do("tap " + app.Phone.Find("correo"))));
            Assert.Contains("open URI sms:", AppHarness.Printed(() => app.Phone.Do("tap " + app.Phone.Find("SMS"))));
        }

        [Fact]
        public void LandingReloadsOnceTheServerAnswers()
        {
            using var app = AppHarness.Start();
            // Binding to port 0 gets a free loopback port, and stopping the listener at once
            // leaves nothing answering on it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            // The phone started next reads this URL, so its landing page loads with no server
            // behind it. The harness's own phone keeps using its own API.
            Environment.SetEnvironmentVariable("QUAVOFEN_API_URL", url);
            Phone phone = Phone.Start(new MainActivity());
            Assert.DoesNotContain("Café Aurora", phone.Screen);

            // Brings a server up on that same port, so the Reload tap should now fill the lists
            // and remove the Reload button.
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
                // Runs even when an assertion fails, so the extra server never outlives the test.
                Stop(server);
            }
        }

        [Fact]
        public void LandingOpensCategoryRestaurantProfileAndScannedRestaurant()
        {
            using var app = AppHarness.Start();

            // Each tap waits one second for the page's data, and "back" returns to the landing
            // page before the next check.
            Assert.Contains("La Casona Roma", app.Tap("button: Mexicana", 1));
            app.Phone.Do("back");
            Assert.Contains("No hay restaurantes en esta categoría", app.Tap("button: Mariscos", 1));
            app.Phone.Do("back");
            Assert.StartsWith("== Restaurant ==", app.Tap("Sushi Kaizen", 1));
            app.Phone.Do("back");
            Assert.StartsWith("== Carla Gómez ==", app.Tap("carla.jpg", 1));
            app.Phone.Do("back");
            // The camera image opens the scanner page, and the "scan" command hands it a read
            // code. An unknown code raises an alert, which "Aceptar" closes.
            app.Tap("camara.png", 1);
            app.Phone.Do("scan no-existe");
            app.Phone.Wait(1);
            Assert.Contains("Esta empresa no existe", app.Phone.Screen);
            app.Phone.Do("Aceptar");
            app.Tap("camara.png", 1);
            // A link carrying a known company id opens that restaurant's page.
            app.Phone.Do("scan https://recommender.example/r/emp-trattoria-nonna");
            app.Phone.Wait(1);
            Assert.Contains("Trattoria della Nonna", app.Phone.Screen);
        }

        [Fact]
        public void SearchListsRestaurantsAndRecommenders()
        {
            using var app = AppHarness.Start();
            app.Tap("Buscar Restaurant", 1);

            app.Type("Restaurant o recommender", "cas");
            app.Phone.Wait(1);
            // The three-letter query must show no result cells. The longer queries below do list
            // matches.
            Assert.DoesNotContain("cell:", app.Phone.Screen);
            app.Type("Restaurant o recommender", "zzzz");
            app.Phone.Wait(1);
            Assert.Contains("No se encontraron resultados", app.Phone.Screen);
            app.Type("Restaurant o recommender", "ana mart");
            app.Phone.Wait(1);
            Assert.StartsWith("== Ana Martínez ==", app.Tap("Ana Martínez", 1));
            app.Phone.Do("back");
            app.Type("Restaurant o recommender", "casona");
            app.Phone.Wait(1);
            Assert.StartsWith("== Restaurant ==", app.Tap("La Casona Polanco", 1));
            app.Phone.Do("back");
            Assert.Contains("Mejores restaurantes", app.Tap("Regresar", 1));
        }

        [Fact]
        public void CategoryAndSearchWithoutTheServerStopAndSaySo()
        {
            using var app = AppHarness.Start();
            // Stops the API after the landing page has loaded, so every later request fails.
            app.StopApi();

            string screen = app.Tap("button: Mexicana", 1);
            Assert.Contains("-- alert: Error --", screen);
            // After the alert is dismissed, no activity indicator may still be running.
            Assert.DoesNotContain("activity indicator: running", app.Phone.Do("Aceptar"));
            app.Phone.Do("back");
            app.Tap("Buscar Restaurant", 1);
            app.Type("Restaurant o recommender", "casona");
            app.Phone.Wait(1);
            Assert.Contains("-- alert: Error --", app.Phone.Screen);
            Assert.DoesNotContain("activity indicator: running", app.Phone.Do("Aceptar"));
        }

        [Fact]
        public void SignInOpensTheHomeAndIsSaved()
        {
            using var app = AppHarness.Start();
            app.Tap("Iniciar Sesión", 1);
            app.Type("Ingresa tu email", "ana@correo.mx");
            app.Type("Ingresa tu contraseña", "Ana12345");

            Assert.Contains("Ana Martínez este es tu resumen", app.Tap("Entrar", 1));
            // Signing in saves the email, and a customer's saved type is the empty string.
            Assert.Equal("ana@correo.mx", app.Setting("StoreUserEmail"));
            Assert.Equal("", app.Setting("StoreUserType"));
        }

        [Fact]
        public void OwnerSignInOpensThePanelAndSavesTheType()
        {
            using var app = AppHarness.Start();
            app.Tap("Iniciar Sesión", 1);
            app.Type("Ingresa tu email", "dueno@lacasona.mx");
            app.Type("Ingresa tu contraseña", "Casona2026");

            Assert.StartsWith("== Panel Admin ==", app.Tap("Entrar", 1));
            // Unlike a customer's, an owner's saved type is not empty.
            Assert.NotEqual("", app.Setting("StoreUserType"));
        }

        [Fact]
        public void SignInRefusesAnEmptyFieldAndAWrongPassword()
        {
            using var app = AppHarness.Start();
            app.Tap("Iniciar Sesión", 1);
            app.Type("Ingresa tu email", "ana@correo.mx");

            Assert.Contains("Debes escribir tu email y tu contraseña", app.Tap("Entrar", 1));
            app.Phone.Do("Aceptar");
            app.Type("Ingresa tu contraseña", "Ana00000");
            Assert.Contains("Email o contraseña incorrectos", app.Tap("Entrar", 1));
            app.Phone.Do("Aceptar");
            Assert.StartsWith("== Iniciar Sesión ==", app.Phone.Screen);
            // Neither failed attempt saved anything to preferences.
            Assert.Equal("", app.Setting("StoreUserEmail"));
        }

        [Fact]
        public void NewAccountIsStoredAndSignedIn()
        {
            // An owner with a wrong saved password starts on the sign-in page, which is where
            // "back" from the new-account page must return.
            using var app = AppHarness.Start(("StoreUserEmail", "dueno@lacasona.mx"), ("StoreUserPassword", "otra"), ("StoreUserType", "Empresa"));
            app.Phone.Wait(1);
            app.Tap("Crear cuenta", 1);
            app.Phone.Do("back");
            Assert.StartsWith("== Iniciar Sesión ==", app.Phone.Screen);
            app.Tap("Crear cuenta", 1);
            Assert.Contains("open https://", AppHarness.Printed(() => app.Phone.Do("tap " + app.Phone.Find("Terminos"))));
            app.Type("Ingresa tu nombre", "Eva Torres");
            app.Type("Ingresa tu contraseña", "Eva12345");

            Assert.Contains("Debes escribir tu nombre, tu email y tu contraseña", app.Tap("Registrarse", 1));
            app.Phone.Do("Aceptar");
            app.Type("Ingresa tu email", "ana@correo.mx");
            Assert.Contains("Ese email ya tiene una cuenta", app.Tap("Registrarse", 1));
            app.Phone.Do("Aceptar");
            app.Type("Ingresa tu email", "eva@correo.mx");
            Assert.Contains("Eva Torres este es tu resumen", app.Tap("Registrarse", 1));
            // The id saved at registration is used to read the new account back from the server.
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
                string screen = app.Tap("Restaurantes cercanos", 1);
                // The expected names come from the server's own nearest-restaurants endpoint for
                // the same coordinates.
                foreach (var near in app.Get<JArray>("restaurant/closer/19.43/-99.13"))
                {
                    Assert.Contains((string)near["nombreComercial"], screen);
                }
                Assert.StartsWith("== Restaurant ==", app.Tap("El Fogón Norteño", 1));

                app.Phone.Do("back");
                app.Phone.Do("back");
                Environment.SetEnvironmentVariable("QUAVOFEN_LOCATION", "0,0");
                Assert.Contains("No se encontraron restaurantes cerca de tu zona", app.Tap("Restaurantes cercanos", 1));
            }
            finally
            {
                // Clears the location so that later tests run with a device that knows no
                // location.
                Environment.SetEnvironmentVariable("QUAVOFEN_LOCATION", null);
            }
        }
    }
}

/*
 * Drives the recommender home screen end to end through AppHarness. Each test starts from saved
 * sign-in settings, reads back the rendered screen text and cross-checks it against the server
 * through app.Get. Every test owns its harness through a using declaration, so the harness is
 * disposed when the test ends. Several tests call StopApi partway through a flow to check that the
 * screen keeps the user's input or its summary instead of moving on. TitleOf and Home cover what
 * the text alone cannot carry: the title line, and the HomePage instance for tab icons,
 * notification colours and the animation.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using Lottie.Forms;
using Newtonsoft.Json.Linq;
using QuavoFen.Views;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;

namespace QuavoFen.Tests
{
    /// <summary>
    /// The recommender home's jobs, signed in as a seeded recommender through saved settings.
    /// </summary>
    public class HomeTests
    {
        /// <summary>
        /// Saved-setting pairs handed to AppHarness.Start. This account has reviews, favourites,
        /// coupons and notifications in the seeded data, which most tests below depend on.
        /// </summary>
        static readonly (string, string)[] Ana = { ("StoreUserEmail", "ana@correo.mx"), ("StoreUserPassword", "Ana12345") };
        /// <summary>
        /// A second account whose reviews and favourites are empty and which has no followers.
        /// UserWithNothingSeesEmptyReviewsAndFavourites depends on that.
        /// </summary>
        static readonly (string, string)[] Diego = { ("StoreUserEmail", "diego@correo.mx"), ("StoreUserPassword", "Diego123") };

        /// <summary>
        /// Takes the first line of the rendered screen, trimmed. Pages render their title there as
        /// "== Name ==", so comparing titles ignores everything below. A screen without a newline
        /// returns the whole trimmed text.
        /// </summary>
        static string TitleOf(string screen)
        {
            return screen.Split('\n')[0].Trim();
        }

        static HomePage Home()
        {
            // Assumes the main page is a NavigationPage whose root is the HomePage. With any other
            // shape the cast throws, and the test fails at this point rather than at an assertion.
            return (HomePage)((NavigationPage)Application.Current.MainPage).RootPage;
        }

        [Fact]
        public void HomeShowsListsAndSummaryAndOpensWhatIsTapped()
        {
            using var app = AppHarness.Start(Ana);
            string screen = app.Phone.Screen;
            // The recommender is read from the API so that the summary counts are compared with
            // what the server holds, not with fixed numbers.
            var ana = app.Get<JObject>("clienteExterno/getRecommender/cli-ana");

            // The counts entry is built from the totalOpinions and TotalFotos fields with the
            // labels between them. It therefore checks both the values and the order in which they
            // are laid out.
            foreach (string text in new[] { "Ana Martínez este es tu resumen", "image: https://media.example/img/ana.jpg",
                ana["totalOpinions"] + "\nreviews\n" + ana["TotalFotos"] + "\nfotos", "button: Mexicana", "button: Mariscos",
                "Café Aurora", "Trattoria della Nonna", "Carla Gómez | Mi lugar favorito", "Bruno Sánchez | Muy rico todo" })
            {
                Assert.Contains(text, screen);
            }
            // The loading text must be gone, which shows the screen was read only after the data
            // arrived.
            Assert.DoesNotContain("Cargando..", screen);

            // Each tap returns the screen it lands on. Back is needed before the next tap because
            // every target here lives on the home screen.
            Assert.Contains("Calle 5 de Mayo 12", app.Tap("Café Aurora", 1));
            app.Phone.Do("back");
            Assert.Equal("== Mexicana ==", TitleOf(app.Tap("button: Mexicana", 1)));
            app.Phone.Do("back");
            // Tapping a review author's photo opens that author's profile, whose name is the
            // title.
            Assert.Equal("== Carla Gómez ==", TitleOf(app.Tap("img/carla.jpg", 1)));
        }

        [Fact]
        public void HomeKeepsItsSummaryWhenTheServerIsGoneOnReturn()
        {
            using var app = AppHarness.Start(Ana);
            // Leaves the home first so that coming back runs whatever the home does on return. The
            // API is stopped only after leaving, so that return meets a dead server.
            app.Tap("Mis reviews", 1);
            app.StopApi();
            app.Phone.Do("back");
            // Gives the return time to attempt its reload. If a failed reload wiped the summary,
            // the assertion below would catch it.
            app.Phone.Wait(1);

            Assert.Contains("Ana Martínez este es tu resumen", app.Phone.Screen);
        }

        [Fact]
        public void CameraShowsACodeReadTwiceOnce()
        {
            using var app = AppHarness.Start(Ana);
            app.Tap("button: Cámara", 1);
            var scanner = (ZXingScannerPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
            // The same QR result is raised twice in a row. The test expects only one alert from
            // it.
            scanner.RaiseScanResult(new ZXing.Result("emp-la-casona", null, null, ZXing.BarcodeFormat.QR_CODE));
            scanner.RaiseScanResult(new ZXing.Result("emp-la-casona", null, null, ZXing.BarcodeFormat.QR_CODE));

            Assert.Contains("-- alert: Scanned Barcode --", app.Phone.Do("show"));
            // Dismissing the single alert must land back on the home, with no second copy of the
            // alert left behind.
            string screen = app.Phone.Do("OK");
            Assert.DoesNotContain("-- alert:", screen);
            Assert.Contains("Ana Martínez este es tu resumen", screen);
        }

        [Fact]
        public void FounderCommentNeedsTextThenMakesTheUserAFounder()
        {
            using var app = AppHarness.Start(Ana);
            // With the editor still empty, sending shows a validation message, and Aceptar closes
            // it before the real send.
            Assert.Contains("Debes de escribir tu comentario", app.Tap("Enviar comentario", 1));
            app.Phone.Do("Aceptar");

            app.Type("Tu comentario", "Me encanta la app");
            // A successful send hides the comment box, starts the animation and sets the server's
            // fundador field to "True"; all three are checked below.
            string screen = app.Tap("Enviar comentario", 1);

            Assert.Contains("¡Ya eres fundador!", screen);
            Assert.DoesNotContain("Tu comentario", screen);
            Assert.True(Home().FindByName<AnimationView>("animationView").IsPlaying);
            Assert.Equal("True", (string)app.Get<JObject>("clienteExterno/getRecommender/cli-ana")["fundador"]);
        }

        [Fact]
        public void FounderCommentBoxStaysWhenTheServerIsGone()
        {
            using var app = AppHarness.Start(Ana);
            app.Type("Tu comentario", "Me encanta la app");
            // The API is stopped after typing, so the send fails. The typed text must stay in the
            // editor and the founder message must not appear.
            app.StopApi();

            string screen = app.Tap("Enviar comentario", 1);
            Assert.Contains("editor \"Tu comentario\": Me encanta la app", screen);
            Assert.DoesNotContain("¡Ya eres fundador!", screen);
        }

        [Fact]
        public void NotificationsAreListedPolledAndOpened()
        {
            using var app = AppHarness.Start(Ana);
            // Tab 2 on screen is Children[1] of the HomePage, the notifications tab.
            string screen = app.Phone.Do("tab 2");
            Assert.Contains("Nueva promoción en El Fogón Norteño", screen);
            Assert.Contains("Bruno Sánchez te sigue", screen);
            // The tab icon and ColorNoti are read from the page object because the text screen
            // does not show them. The two seeded notifications must get different colours.
            Assert.Equal("exclamacion.png", ((FileImageSource)Home().Children[1].IconImageSource).File);
            Assert.Equal("#1da1f2", Home().Notificaciones.Single(n => n.IdNotificacion == "noti-ana-1").ColorNoti);
            Assert.Equal("#9f9f9f", Home().Notificaciones.Single(n => n.IdNotificacion == "noti-ana-2").ColorNoti);

            app.Phone.Do("tab 1");
            // Leaving the tab for another page and coming back precedes the check that new
            // notifications arrive by polling.
            app.Tap("Mis reviews", 6);
            app.Phone.Do("back");
            app.Phone.Do("tab 2");
            // The follow is posted straight to the API, outside the app. It must appear on the
            // notifications tab after the wait with no tap, which shows the tab polls by itself.
            var follow = new StringContent("{\"idFollower\":\"cli-diego\",\"idToFollow\":\"cli-ana\"}", Encoding.UTF8, "application/json");
            new HttpClient().PostAsync(app.Api + "api/cliente/follow", follow).Wait();
            app.Phone.Wait(6);
            Assert.Contains("Diego Ruiz te sigue", app.Phone.Screen);

            Assert.Contains("Cerveza de cortesía: Con cualquier corte.", app.Tap("Nueva promoción en El Fogón Norteño", 1));
            app.Phone.Do("back");
            Assert.Equal("== Bruno Sánchez ==", TitleOf(app.Tap("Bruno Sánchez te sigue", 1)));
            // Opening the notification does not mark it as seen on the server: its Vista flag is
            // still false afterwards.
            var seen = app.Get<JArray>("notificacion/ByRecommender/cli-ana").Single(n => (string)n["idNotificacion"] == "noti-ana-1");
            Assert.False((bool)seen["Vista"]);
        }

        [Fact]
        public void SignOutCanBeCancelledAndClearsTheSavedUser()
        {
            using var app = AppHarness.Start(Ana);
            app.Tap("Cerrar sesión", 1);
            // Cancelling the sign-out confirmation keeps the user on the home, whose title is
            // Inicio.
            Assert.Equal("== Inicio ==", TitleOf(app.Phone.Do("cancelar")));

            app.Tap("Cerrar sesión", 1);
            // Confirming sign-out lands on the landing page and sets both saved credentials to
            // empty strings.
            Assert.Contains("Mejores restaurantes", app.Phone.Do("cerrar sesion"));
            Assert.Equal("", app.Setting("StoreUserEmail"));
            Assert.Equal("", app.Setting("StoreUserPassword"));
        }

        [Fact]
        public void MyPhotosOpensTheGalleryOfTheUsersPhotos()
        {
            using var app = AppHarness.Start(Ana);
            string screen = app.Tap("Mis fotos", 1);

            // Only the prefix of the photo address is checked, so any of the user's photos
            // satisfies it.
            Assert.Contains("image: https://media.example/img/ana-", screen);
            Assert.Contains("Ana Martínez", screen);
        }

        [Fact]
        public void SavedCouponIsUsedOnce()
        {
            using var app = AppHarness.Start(Ana);
            string screen = app.Tap("Mis cupones", 1);
            Assert.Contains("Desayuno completo $129", screen);
            Assert.Contains("Parrillada para 4 -20%", screen);

            // The first use of the coupon succeeds. After going back, using the same coupon again
            // gets the already-used message.
            app.Tap("Usar cupón", 1);
            Assert.Contains("¡Cupón utilizado correctamente!", app.Phone.Do("Sí, usar cupón"));
            app.Phone.Do("back");
            app.Tap("Usar cupón", 1);
            Assert.Contains("¡Ya has utilizado este Cupón!", app.Phone.Do("Sí, usar cupón"));
        }

        [Fact]
        public void FriendsOpensFriendsPage()
        {
            using var app = AppHarness.Start(Ana);

            Assert.Equal("== Amigos ==", TitleOf(app.Tap("button: Amigos", 1)));
        }

        [Fact]
        public void MyReviewsPageThroughTheUsersReviews()
        {
            using var app = AppHarness.Start(Ana);
            string screen = app.Tap("Mis reviews", 1);
            // Each review row joins restaurant, title, date and text with " | ". Only the first
            // page is listed, so the later review appears only after Ver más opiniones.
            Assert.Contains("La Casona de Coyoacán | El mejor mole de Coyoacán | 2026-11-20 | El mole poblano", screen);
            Assert.Contains("image: https://media.example/img/ana-mole.jpg", screen);
            Assert.DoesNotContain("Pasta fresca de verdad", screen);

            screen = app.Tap("Ver más opiniones", 1);
            Assert.Contains("Pasta fresca de verdad", screen);
            // Once the last page is loaded, the load-more button is removed.
            Assert.DoesNotContain("Ver más opiniones", screen);
        }

        [Fact]
        public void MyReviewIsEditedAndShownWithItsNewText()
        {
            using var app = AppHarness.Start(Ana);
            app.Tap("Mis reviews", 1);
            app.Tap("edit.png", 1);
            // Emptying the title and saving is refused with a message. Saving goes through only
            // after both the title and the text are filled.
            app.Type("Título", "");
            Assert.Contains("Debes escribir el título y el texto de tu review", app.Tap("button: Guardar", 1));
            app.Phone.Do("Aceptar");

            app.Type("Título", "Mole de campeonato");
            app.Type("Tu review", "El mejor mole que he probado.");
            // The saved row keeps the review's original date and shows the new title and text.
            Assert.Contains("La Casona de Coyoacán | Mole de campeonato | 2026-11-20 | El mejor mole que he probado.", app.Tap("button: Guardar", 1));
        }

        [Fact]
        public void MyFavouritesListsThemAndOpensOne()
        {
            using var app = AppHarness.Start(Ana);
            string screen = app.Tap("Mis favoritos", 1);
            Assert.Contains("El Fogón Norteño", screen);
            Assert.Contains("Café Aurora", screen);

            Assert.Contains("Calle 5 de Mayo 12", app.Tap("Café Aurora", 1));
        }

        [Fact]
        public void UserWithNothingSeesEmptyReviewsAndFavourites()
        {
            using var app = AppHarness.Start(Diego);
            Assert.Contains("No tienes  reviews", app.Tap("Mis reviews", 1));
            app.Phone.Do("back");
            Assert.Contains("No tienes restaurantes favoritos", app.Tap("Mis favoritos", 1));
        }

        [Fact]
        public void RegisterRestaurantLooksTheNameUpThenStoresItOnce()
        {
            using var app = AppHarness.Start(Ana);
            app.Tap("Registrar un restaurante", 1);
            // Continuar searches existing restaurants by the typed name, so a partial name lists
            // matches. Tapping a match opens its details with its address.
            app.Type("Nombre del restaurant", "Casona");
            Assert.Contains("La Casona Roma", app.Tap("Continuar", 1));
            Assert.Contains("Colima 210", app.Tap("La Casona Roma", 1));
            app.Phone.Do("back");

            app.Type("Nombre del restaurant", "Tacos Don Pepe");
            app.Tap("Continuar", 1);
            // Registering without an address is refused. The address entry's placeholder then
            // turns into the required-field message, which is why the next line finds the entry by
            // that text.
            Assert.Contains("Debes llenar este campo *", app.Tap("button: Registrar", 1));
            app.Type("Debes llenar este campo *", "Av. Juárez 10, Centro");
            string screen = app.Tap("button: Registrar", 1);

            Assert.Contains("Tacos Don Pepe", screen);
            Assert.Contains("Av. Juárez 10, Centro", screen);
            // A search on part of the new name must return exactly one restaurant, which shows the
            // registration was stored only once.
            Assert.Single(app.Get<JArray>("restaurant/searchByName/Pepe"));
        }

        [Fact]
        public void RegisterRestaurantWithoutTheServerIsRefused()
        {
            using var app = AppHarness.Start(Ana);
            // The API is stopped before the flow starts, yet the whole form can still be filled.
            // Only the final register step fails, with a refusal message.
            app.StopApi();
            app.Tap("Registrar un restaurante", 1);
            app.Type("Nombre del restaurant", "Tacos Don Pepe");
            app.Tap("Continuar", 1);
            // Here the address entry is found by its original placeholder, because no refused
            // attempt has replaced it yet.
            app.Type("Dirección", "Av. Juárez 10, Centro");

            Assert.Contains("No pudimos registrar este restaurant", app.Tap("button: Registrar", 1));
        }
    }
}

/*
 * Drives the restaurant page and the pages opened from it through AppHarness, as a guest or signed
 * in with saved credentials. Most tests tap a restaurant on the landing, act on one section and
 * check the screen text together with the server through app.Get. Some post straight to app.Api
 * with HttpClient to change the server behind the app, and others stop and restart the API to
 * check that failed loads can be retried. Scanning a QR code reaches the same page and survey. The
 * anonymous survey stores its opinion apart from the signed comments.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace QuavoFen.Tests
{
    /// <summary>
    /// The restaurant page's jobs, from the landing as a guest or from the home of a
    /// recommender signed in through saved settings.
    /// </summary>
    public class RestaurantTests
    {
        /// <summary>
        /// Saved-setting pairs for a recommender who has coupons, an earlier survey of the main
        /// restaurant and the right to send suggestions.
        /// </summary>
        static readonly (string, string)[] Ana = { ("StoreUserEmail", "ana@correo.mx"), ("StoreUserPassword", "Ana12345") };
        /// <summary>
        /// Saved-setting pairs for a recommender with no favourites and no survey yet of the main
        /// restaurant.
        /// </summary>
        static readonly (string, string)[] Diego = { ("StoreUserEmail", "diego@correo.mx"), ("StoreUserPassword", "Diego123") };

        /// <summary>
        /// First trimmed line of the screen, where a page renders its title as "== Name ==".
        /// </summary>
        static string TitleOf(string screen)
        {
            return screen.Split('\n')[0].Trim();
        }

        [Fact]
        public void RestaurantPageShowsTheRestaurant()
        {
            using var app = AppHarness.Start();
            string screen = app.Tap("La Casona de Coyoacán");

            Assert.Equal("== Restaurant ==", TitleOf(screen));
            // The ranking figures are read from the API, so the screen's percentages are checked
            // against the server rather than fixed values.
            var ranking = app.Get<JObject>("restaurant/getGeneralRanking/emp-la-casona");
            foreach (string text in new[] { "La Casona de Coyoacán", "Cocina mexicana tradicional", "Restaurante", "$180 - $450",
                "Av. Francisco Sosa 120", "55 5554 1200", "https://lacasona.example", "\n" + app.Get<JObject>("restaurant/emp-la-casona")["ranking"] + "\n",
                "lacasona-patio.jpg", "cell: Mexicana", "cell: Desayuno", "cell: Wi-Fi", "cell: Familiar",
                "Verde\n" + ranking["Verde"] + "%", "Rojo\n" + ranking["Rojo"] + "%", "Servicio\n" })
            {
                // Carriage returns are removed so that expected texts spanning lines compare with
                // \n only.
                Assert.Contains(text, screen.Replace("\r", ""));
            }
        }

        [Fact]
        public void RestaurantPageClosesWithoutAConnection()
        {
            using var app = AppHarness.Start();
            // After start, the API address is pointed at a local port with nothing answering.
            // Loading the restaurant then fails, and the page closes back to the landing.
            Environment.SetEnvironmentVariable("QUAVOFEN_API_URL", "http://127.0.0.1:9/");

            Assert.Contains("Mejores restaurantes", app.Tap("La Casona de Coyoacán"));
        }

        [Fact]
        public void FavouriteIsAddedThenRemoved()
        {
            using var app = AppHarness.Start(Diego);
            app.Tap("La Casona de Coyoacán");

            string screen = app.Tap("Añadir Favoritos");
            Assert.Contains("button: Quitar", screen);
            // Adding a favourite switches the button to Quitar and stores the restaurant in the
            // user's favourites on the server.
            Assert.Contains(app.Get<JArray>("cliente/favoritos/cli-diego"), f => (string)f["EmpresaId"] == "emp-la-casona");

            screen = app.Tap("Quitar");
            Assert.Contains("button: Añadir Favoritos", screen);
            Assert.Empty(app.Get<JArray>("cliente/favoritos/cli-diego"));

            app.Tap("Añadir Favoritos");
            // The favourite is removed directly on the server, while the page still shows Quitar.
            // Tapping it then reports an error, and after Aceptar the button still says Quitar.
            var remove = new StringContent("{\"IdCliente\":\"cli-diego\",\"IdEmpresa\":\"emp-la-casona\",\"Action\":\"remove\"}", Encoding.UTF8, "application/json");
            new HttpClient().PostAsync(app.Api + "api/restaurant/addfavorite", remove).Wait();
            Assert.Contains("parece que hay un error", app.Tap("Quitar"));
            Assert.Contains("button: Quitar", app.Phone.Do("Aceptar"));
        }

        [Fact]
        public void GuestIsSentToLoginForAFavouriteOrASuggestion()
        {
            using var app = AppHarness.Start();
            app.Tap("La Casona de Coyoacán");

            // A guest is sent to sign in for both a favourite and a suggestion. Back from the
            // sign-in page returns to the restaurant for the second attempt.
            Assert.Contains("Primero debes registrarte!", app.Tap("Añadir Favoritos"));
            Assert.Equal("== Iniciar Sesión ==", TitleOf(app.Phone.Do("Aceptar")));
            app.Phone.Do("back");
            app.Tap("Enviar sugerencia");
            app.Phone.Do("type " + app.Phone.Find("editor") + " Más mesas");
            Assert.Contains("Primero debes registrarte!", app.Tap("button: Enviar"));
            Assert.Equal("== Iniciar Sesión ==", TitleOf(app.Phone.Do("Aceptar")));
        }

        [Fact]
        public void CheckInIsStoredOnlyWhenConfirmed()
        {
            using var app = AppHarness.Start(Diego);
            app.Tap("La Casona de Coyoacán");
            // The notification count is taken before the check-in, so declining can be shown to
            // add nothing.
            int before = app.Get<JArray>("notificacion/ByEmpresa/emp-la-casona").Count;

            Assert.Contains("¿Deseas registrar tu visita?", app.Tap("Registrar visita"));
            app.Phone.Do("No");
            Assert.Equal(before, app.Get<JArray>("notificacion/ByEmpresa/emp-la-casona").Count);

            app.Tap("Registrar visita");
            Assert.Contains("Tu visita se ha registrado!", app.Phone.Do("Si"));
            // Confirming adds a notification for the business whose title names the visitor.
            Assert.Contains(app.Get<JArray>("notificacion/ByEmpresa/emp-la-casona"), n => ((string)n["Titulo"]).Contains("Diego Ruiz"));
        }

        [Fact]
        public void SuggestionIsSentAndEmptyTextRefused()
        {
            using var app = AppHarness.Start(Ana);
            app.Tap("La Casona de Coyoacán");

            string screen = app.Tap("Enviar sugerencia");
            Assert.Contains("Sugerencia", screen);
            // Sending an empty suggestion is refused with a prompt to write one first.
            Assert.Contains("Escribe tu sugerencia", app.Tap("button: Enviar"));
            app.Phone.Do("Aceptar");
            app.Phone.Do("type " + app.Phone.Find("editor") + " Pongan más mesas en la terraza");
            Assert.Contains("Tu sugerencia se ha enviado", app.Tap("button: Enviar"));
            Assert.Equal("== Restaurant ==", TitleOf(app.Phone.Do("Aceptar")));
            Assert.Contains(app.Get<JArray>("clienteempresa/RetrieveSugerenciasByEmpresaId/emp-la-casona/0"),
                s => (string)s["descripcion"] == "Pongan más mesas en la terraza" && (string)s["idCliente"] == "cli-ana");

            Assert.Contains("Pregunta rápida", app.Tap("Hacer una pregunta"));
            // Tapping X closes the quick-question form back to the restaurant page.
            Assert.Equal("== Restaurant ==", TitleOf(app.Tap("tap: X")));
        }

        [Fact]
        public void CommentsListTheReviewsRefreshAndOpenTheAuthor()
        {
            using var app = AppHarness.Start();
            app.Tap("La Casona de Coyoacán");

            string screen = app.Tap("Comentarios");
            Assert.Contains("Carla Gómez | Bien pero ruidoso | La comida rica, pero había demasiado ruido para platicar. | 3", screen);
            Assert.Contains("Ana Martínez | El mejor mole de Coyoacán", screen);
            string refreshed = app.Phone.Do("refresh");
            // Splitting into exactly two parts means the review appears only once after the
            // refresh, not duplicated.
            Assert.Equal(2, refreshed.Split("Bien pero ruidoso").Length);
            Assert.Equal("== Ana Martínez ==", TitleOf(app.Tap("Ana Martínez")));
        }

        [Fact]
        public void GalleryPagesThroughThePhotosAndAPhotoOpensFullSize()
        {
            using var app = AppHarness.Start();
            app.Tap("La Casona de Coyoacán");

            string screen = app.Tap("Galería");
            Assert.Contains("image: https://media.example/img/ana-mole.jpg", screen);
            Assert.Contains("Foto en\nLa Casona de Coyoacán", screen.Replace("\r", ""));
            // The forward and back arrows page through the photos one at a time.
            Assert.Contains("bruno-enchiladas.jpg", app.Tap("adelante.png"));
            Assert.Contains("ana-mole.jpg", app.Tap("atras.png"));

            app.Phone.Do("back");
            // Back returns to the restaurant page, where tapping one of its own images opens it
            // full size on the Imagen page.
            screen = app.Tap("lacasona-salon.jpg");
            Assert.Equal("== Imagen ==", TitleOf(screen));
            Assert.Contains("lacasona-salon.jpg", screen);
        }

        [Fact]
        public void RestaurantWithoutPhotosShowsTheEmptyGallery()
        {
            using var app = AppHarness.Start();
            // A restaurant with no photos shows the empty message both on its page and in the
            // gallery.
            Assert.Contains("Este restaurant aún no tiene fotos", app.Tap("Sushi Kaizen"));
            Assert.Contains("No tienes fotos aún", app.Tap("Galería"));
        }

        [Fact]
        public void PromotionsLoadMoreAndACouponIsSavedOnce()
        {
            using var app = AppHarness.Start(Ana);
            app.Tap("La Casona de Coyoacán");

            string screen = app.Tap("Promociones");
            Assert.Contains("2x1 en margaritas", screen);
            Assert.DoesNotContain("Cumpleañero gratis", screen);
            app.StopApi();
            // With the API stopped, load-more adds nothing. After the restart, the same button
            // still loads the next promotion.
            Assert.DoesNotContain("Cumpleañero gratis", app.Tap("Ver más promociones"));
            app.RestartApi();
            Assert.Contains("Cumpleañero gratis", app.Tap("Ver más promociones"));

            app.Tap("Cumpleañero gratis");
            Assert.Contains("Se ha guardado tu cupón", app.Phone.Do("Guardar Cupón"));
            app.Tap("Aceptar");
            app.Tap("Cumpleañero gratis");
            // Saving the same coupon a second time is refused because it is already saved.
            Assert.Contains("este cupón ya está guardado", app.Phone.Do("Guardar Cupón"));
            app.Phone.Do("Aceptar");
            Assert.Equal("== Restaurant ==", TitleOf(app.Tap("] X")));
        }

        [Fact]
        public void ACouponIsUsedFromThePromotions()
        {
            using var app = AppHarness.Start(Ana);
            app.Tap("La Casona de Coyoacán");
            app.Tap("Promociones");

            app.Tap("15% en pozole");
            // Going back from the coupon's action sheet closes it without choosing anything.
            Assert.DoesNotContain("-- action sheet:", app.Phone.Do("back"));
            app.Tap("15% en pozole");
            app.Phone.Do("Utilizar Cupón");
            Assert.Contains("¡Cupón utilizado correctamente!", app.Phone.Do("Sí, usar cupón"));
        }

        [Fact]
        public void DirectionsGoToTheMaps()
        {
            using var app = AppHarness.Start();
            app.Tap("La Casona de Coyoacán");

            // Printed captures console output, where the directions request shows the restaurant's
            // name and coordinates.
            Assert.Contains("[maps] navigate to La Casona de Coyoacán at 19.4326,-99.1332", AppHarness.Printed(() => app.Tap("Cómo llegar")));
        }

        [Fact]
        public void ScannedRestaurantOpensAndItsSurveyIsStored()
        {
            using var app = AppHarness.Start(Diego);
            app.Tap("Escanear QR");
            // A scanned address ending in the restaurant id opens that restaurant. The later test
            // shows a bare id is accepted too.
            string screen = app.Phone.Do("scan https://qr.example/r/emp-la-casona");
            Assert.Equal("== Restaurant ==", TitleOf(screen));
            Assert.Equal("== Comentarios ==", TitleOf(app.Tap("Comentarios")));
            Assert.Equal("== Restaurant ==", TitleOf(app.Phone.Do("back")));

            screen = app.Tap("Cara verde");
            // Tapping a face preselects it in the Comida picker. Index 3 is Cara verde in each
            // face picker, and index 1 picks the second listed choice.
            Assert.Contains("picker \"Comida\": (0) Cara roja, (1) Cara naranja, (2) Cara amarilla, (3) Cara verde = Cara verde", screen);
            app.Phone.Do("pick " + app.Phone.Find("picker \"Servicio\"") + " 3");
            app.Phone.Do("pick " + app.Phone.Find("picker \"Ambiente\"") + " 3");
            app.Phone.Do("pick " + app.Phone.Find("picker \"Precio\"") + " 1");
            app.Phone.Do("type " + app.Phone.Find("entry \"Título\"") + " Muy buena cena");
            app.Phone.Do("pick " + app.Phone.Find("picker \"Mesero\"") + " 1");
            Assert.Contains("Tu encuesta se ha enviado", app.Tap("Enviar encuesta"));

            // The signed survey is stored as a comment under this customer's IdCliente.
            var opinion = app.Get<JArray>("restaurant/getComments/emp-la-casona").First(o => (string)o["IdCliente"] == "cli-diego");
            Assert.Equal("Muy buena cena", (string)opinion["TituloComentario"]);
        }

        [Fact]
        public void ScanRefusesAnUnknownRestaurantAndASecondSurvey()
        {
            using var app = AppHarness.Start(Ana);
            app.Tap("Escanear QR");
            Assert.Contains("Esta empresa no existe", app.Phone.Do("scan https://qr.example/r/emp-nada"));
            // Dismissing the unknown-restaurant alert leaves no activity indicator running.
            Assert.DoesNotContain("activity indicator: running", app.Phone.Do("Aceptar"));

            app.Tap("Escanear QR");
            // This customer has already surveyed the restaurant, so the scan is refused.
            Assert.Contains("Ya has encuestado este restaurant", app.Phone.Do("scan emp-la-casona"));
        }

        [Fact]
        public void AnonymousSurveyNeedsEveryFace()
        {
            using var app = AppHarness.Start(Ana);
            app.Tap("La Casona Polanco");
            app.Tap("Contestar encuesta");

            // Sending before every question has a face is refused.
            Assert.Contains("Elige una cara para cada pregunta", app.Tap("Enviar encuesta"));
            app.Phone.Do("Aceptar");
            foreach (string pregunta in new[] { "Comida", "Servicio", "Ambiente", "Precio" })
            {
                app.Phone.Do("pick " + app.Phone.Find("picker \"" + pregunta + "\"") + " 0");
            }
            app.Phone.Do("type " + app.Phone.Find("entry \"Título\"") + " Sin firma");
            // The switch makes the survey anonymous. It appears in the anonymous reviews and not
            // among this customer's signed comments.
            app.Phone.Do("toggle " + app.Phone.Find("switch"));
            Assert.Contains("Tu encuesta se ha enviado", app.Tap("Enviar encuesta"));

            Assert.Contains(app.Get<JArray>("clienteempresa/ReviewsAnonimos/emp-casona-polanco/0"), o => (string)o["tituloComentario"] == "Sin firma");
            Assert.DoesNotContain(app.Get<JArray>("restaurant/getComments/emp-casona-polanco"), o => (string)o["IdCliente"] == "cli-ana");
        }
    }
}

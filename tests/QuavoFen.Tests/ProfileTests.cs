/*
 * Exercises recommender profiles, following and profile editing through AppHarness, either signed
 * in with saved credentials or as a guest. A profile is reached by tapping a reviewer photo, a
 * follower name, or through the search via OpenProfile. After each action the tests compare the
 * screen text with server state read back by app.Get, such as isFollowing or the stored
 * Recommender.
 */
using System;
using System.IO;
using QuavoFen.Models;
using Xunit;

namespace QuavoFen.Tests
{
    /// <summary>
    /// A recommender's profile, following, the follower lists and editing my profile.
    /// </summary>
    public class ProfileTests
    {
        /// <summary>
        /// Starts a harness with only the email and password settings saved, and the caller
        /// disposes it.
        /// </summary>
        static AppHarness SignedIn(string email, string password)
        {
            return AppHarness.Start(("StoreUserEmail", email), ("StoreUserPassword", password));
        }

        /// <summary>
        /// Opens a recommender's profile from the search, the way a user finds someone.
        /// </summary>
        static void OpenProfile(AppHarness app, string name)
        {
            // Find returns the reference of the search entry that the type command needs.
            app.Tap("Buscar");
            app.Phone.Do("type " + app.Phone.Find("Restaurant o recommender") + " " + name);
            // Matching "| " plus the name picks the result row for that recommender, not other
            // text that contains the name.
            app.Tap("| " + name);
        }

        [Fact]
        public void ReviewerPhotoOpensProfileWithPagedReviews()
        {
            using var app = SignedIn("bruno@correo.mx", "Bruno123");

            app.Tap("img/ana.jpg");

            string screen = app.Phone.Screen;
            Assert.StartsWith("== Ana Martínez ==", screen);
            Assert.Contains("Coyoacán, Ciudad de México", screen);
            Assert.Contains("El mejor mole de Coyoacán", screen);
            // Only the first page of the profile's reviews is shown until Ver más opiniones is
            // tapped.
            Assert.DoesNotContain("Buen desayuno", screen);

            app.Tap("Ver más opiniones");

            Assert.Contains("Buen desayuno", app.Phone.Screen);
            Assert.DoesNotContain("Ver más opiniones", app.Phone.Screen);
        }

        [Fact]
        public void FollowThenUnfollow()
        {
            using var app = SignedIn("ana@correo.mx", "Ana12345");
            OpenProfile(app, "Diego Ruiz");

            app.Tap("Seguir");

            // The follow is checked in three places: on the server, in the button label, and in
            // the followed user's following count.
            Assert.True(app.Get<bool>("cliente/isFollowing/cli-ana/cli-diego"));
            Assert.Contains("(icon) Siguiendo", app.Phone.Screen);
            Assert.Equal("1", app.Get<Recommender>("clienteExterno/getRecommender/cli-diego").TotalFollowing);

            // Tapping the button again, now labelled Siguiendo, unfollows, and the server and the
            // label both revert.
            app.Tap("Siguiendo");

            Assert.False(app.Get<bool>("cliente/isFollowing/cli-ana/cli-diego"));
            Assert.Contains("(icon) Seguir", app.Phone.Screen);
        }

        [Fact]
        public void GuestIsSentToSignInToFollow()
        {
            using var app = AppHarness.Start();
            app.Tap("carla.jpg");

            // A guest who tries to follow is told to sign up first, and accepting opens the
            // sign-in page.
            Assert.Contains("Primero debes registrarte!", app.Tap("Seguir"));
            Assert.StartsWith("== Iniciar Sesión ==", app.Phone.Do("Aceptar"));
        }

        [Fact]
        public void FollowersListOpensProfileAndItsFollowing()
        {
            using var app = SignedIn("ana@correo.mx", "Ana12345");

            app.Tap("Seguidores");

            Assert.StartsWith("== Seguidores ==", app.Phone.Screen);
            Assert.Contains("Bruno Sánchez", app.Phone.Screen);
            app.Tap("Carla Gómez");
            Assert.StartsWith("== Carla Gómez ==", app.Phone.Screen);

            // From the follower's profile, that user's own following list opens.
            app.Tap("(icon) Seguidos");

            Assert.StartsWith("== Siguiendo ==", app.Phone.Screen);
            Assert.Contains("Ana Martínez", app.Phone.Screen);
        }

        [Fact]
        public void NoFollowersShowsEmptyState()
        {
            using var app = SignedIn("ana@correo.mx", "Ana12345");
            // This recommender has no followers, so the list shows its empty state.
            OpenProfile(app, "Diego Ruiz");

            app.Tap("(icon) Seguidores");

            Assert.Contains("No tienes recommenders en tu lista", app.Phone.Screen);
        }

        [Fact]
        public void EditProfileStoresEverythingAndRefusesEmptyName()
        {
            using var app = SignedIn("ana@correo.mx", "Ana12345");
            // A temp file with three bytes is the photo picked later with the photo command.
            string photo = Path.GetTempFileName();
            File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
            Environment.SetEnvironmentVariable("QUAVOFEN_FILES", Path.Combine(Path.GetTempPath(), "quavofen-tests", "files"));
            app.Tap("Editar perfil");

            // Types nothing after the entry reference, which empties the name, so accepting is
            // refused with a message.
            app.Phone.Do("type " + app.Phone.Find("entry: Ana Martínez") + " ");
            app.Tap("Aceptar");
            Assert.Contains("Debes de escribir tu nombre", app.Phone.Screen);
            app.Phone.Do("Aceptar");

            app.Phone.Do("type 2 Ana María");
            // Choosing option 0, Si, hides the wedding-date field.
            app.Phone.Do("pick " + app.Phone.Find("(0) Si") + " 0");
            Assert.DoesNotContain("Fecha de boda", app.Phone.Screen);
            app.Tap("image:");
            app.Phone.Do("photo " + photo);
            // Picking a state and then a municipality shows both together on one line.
            app.Tap("toca aqui");
            app.Tap("Jalisco");
            app.Tap("Zapopan");
            Assert.Contains("Estado: Jalisco | Municipio: Zapopan", app.Phone.Screen);
            app.Tap("Aceptar");
            app.Phone.Do("Aceptar");

            var stored = app.Get<Recommender>("clienteExterno/getRecommender/cli-ana");
            Assert.Equal("Ana María", stored.Nombre);
            Assert.Equal("Si", stored.Soltero);
            // The municipality is stored by its id, not by its name.
            Assert.Equal(1402, stored.Municipio);
            Assert.EndsWith(".jpg", stored.FotoPerfil);
            Assert.StartsWith("== Inicio ==", app.Phone.Screen);
            Assert.Contains("Ana María este es tu resumen", app.Phone.Screen);
            Assert.Contains("image: " + stored.FotoPerfil, app.Phone.Screen);

            app.Tap("Editar perfil");
            // Volver leaves the edit page without saving and returns to the home.
            app.Tap("Volver");
            Assert.StartsWith("== Inicio ==", app.Phone.Screen);
        }

        [Fact]
        public void EditProfileShowsAndSavesOnlyThePlacePickedInThisEdit()
        {
            // The saved place settings from an earlier pick must not show in a new edit. Accepting
            // without picking a place keeps the municipality the server already had.
            using var app = AppHarness.Start(("StoreUserEmail", "ana@correo.mx"), ("StoreUserPassword", "Ana12345"),
                ("StoreEstadoId", "14"), ("StoreEstadoNombre", "Jalisco"), ("StoreMunicipioId", "1402"), ("StoreMunicipioNombre", "Zapopan"));
            Assert.DoesNotContain("Zapopan", app.Tap("Editar perfil"));

            app.Tap("Aceptar");
            app.Phone.Do("Aceptar");
            Assert.Equal("Coyoacán", app.Get<Recommender>("clienteExterno/getRecommender/cli-ana").NombreMunicipio);
        }
    }
}

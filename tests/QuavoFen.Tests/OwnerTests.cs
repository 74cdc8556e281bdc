/*
 * Drives the business owner panel through AppHarness, signed in with saved settings whose
 * StoreUserType is Empresa. Owner defaults to the premium owner with two branches, while Aurora
 * reuses it with the basic-plan owner to reach plan limits and empty states. The section tests
 * open a section by its icon button, refuse an empty reply, save a real one, page with Ver más and
 * pull to refresh. Each reply is then checked both on screen and through app.Get. StopApi and
 * RestartApi check that failed replies and loads keep the typed text and can be tried again.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace QuavoFen.Tests
{
    /// <summary>
    /// The owner panel jobs, signed in as the seeded owner of La Casona (premium, two
    /// branches) or of Café Aurora (basic plan, nothing received yet).
    /// </summary>
    public class OwnerTests
    {
        /// <summary>
        /// The returned harness belongs to the caller, who disposes it with using. The wait after
        /// start lets the panel load before the first read of the screen.
        /// </summary>
        static AppHarness Owner(string email = "dueno@lacasona.mx", string password = "Casona2026")
        {
            var app = AppHarness.Start(("StoreUserEmail", email), ("StoreUserPassword", password), ("StoreUserType", "Empresa"));
            app.Phone.Wait(1);
            return app;
        }

        static AppHarness Aurora()
        {
            return Owner("hola@cafeaurora.mx", "Aurora2026");
        }

        /// <summary>
        /// Pulls the list down and lets the reload arrive.
        /// </summary>
        static string Pull(AppHarness app)
        {
            // Refreshes and then waits, so the returned screen is the reloaded one rather than the
            // one shown while loading.
            app.Phone.Do("refresh");
            app.Phone.Wait(1);
            return app.Phone.Screen;
        }

        [Fact]
        public void PanelShowsBusinessBranchesChartsAndSections()
        {
            using var app = Owner();
            string screen = app.Phone.Screen;

            Assert.Contains("image: https://media.example/img/lacasona-logo.png\nLa Casona de Coyoacán", screen);
            Assert.Contains("tap: La Casona Roma", screen);
            Assert.Contains("tap: La Casona Polanco", screen);
            // Monthly chart entries render as label = value (count). The month line ends in a
            // newline, so no further month follows the three listed.
            Assert.Contains("tap: chart: Sep 2026 = 3.1 (3) | chart: Oct 2026 = 3 (3) | chart: Nov 2026 = 3.6 (4)\n", screen);
            // Each rating row for a question lists the four faces from worst to best with their
            // counts.
            Assert.Contains("Comida | chart: Muy Malo = 1 (1) | chart: Malo = 8 (8) | chart: Bueno = 8 (8) | chart: Excelente = 9 (9)", screen);
            foreach (string section in new[] { "Reviews", "Reviews anónimos", "Meseros", "Sugerencias", "Preguntas rápidas" })
            {
                // Every section page has its name as its title. Back returns to the panel so the
                // next icon button can be tapped.
                Assert.StartsWith("== " + section + " ==", app.Tap("button: (icon) " + section, 1));
                app.Phone.Do("back");
            }
        }

        [Fact]
        public void BranchShowsItsChartsAndVolverReturns()
        {
            // app is assigned inside the lambda so Printed can capture the console output of the
            // start itself. using (app) then disposes the harness.
            AppHarness app = null;
            string printed = AppHarness.Printed(() => app = Owner());
            using (app)
            {
                // The output of the branch tap is appended, so printed covers both the start and
                // the branch switch.
                printed += AppHarness.Printed(() => app.Tap("La Casona Roma", 1));
                string screen = app.Phone.Screen;
                Assert.Contains("La Casona Roma\n[1] button: cerrar sesión", screen);
                Assert.Contains("chart: Sep 2026 = ", screen);
                // Opening a branch stores its id in StoreProvSucursalId. Returning to the main
                // business through its button stores the main id again.
                Assert.Equal("emp-casona-roma", app.Setting("StoreProvSucursalId"));

                screen = app.Tap("button: La Casona de Coyoacán", 1);
                Assert.DoesNotContain("button: La Casona de Coyoacán", screen);
                Assert.Contains("La Casona de Coyoacán\n[1] button: cerrar sesión", screen);
                Assert.Contains("chart: Sep 2026 = 3.1 (3)", screen);
                Assert.Equal("emp-la-casona", app.Setting("StoreProvSucursalId"));
                // Exactly three subscription lines are printed across start and switch, and one of
                // them is for the branch that was never opened.
                Assert.Equal(3, printed.Split('\n').Count(l => l.StartsWith("[push] subscribed to")));
                Assert.Contains("[push] subscribed to emp-casona-polanco", printed);
            }
        }

        [Fact]
        public void EmployeesListedAndAddedOnlyOnAPaidPlan()
        {
            using (var aurora = Aurora())
            {
                // The basic-plan owner sees an upgrade message instead of the list and gets no add
                // button.
                string basic = aurora.Tap("(icon) Meseros", 1);
                Assert.Contains("contrata el plan estándar o premium", basic);
                Assert.DoesNotContain("button: +", basic);
            }

            using var app = Owner();
            Assert.Contains("Juan Pérez | 2.9 | 12", app.Tap("(icon) Meseros", 1));
            app.Tap("button: +", 1);
            // Creating with an empty name turns the entry's placeholder into a required-field
            // message. The next line finds that entry by a prefix of this message.
            Assert.Contains("entry \"debes llenar este campo *\"", app.Tap("button: Crear", 1));
            app.Type("debes llenar", "Marta Ruiz");
            // A new employee is listed with 0 for both figures that show as 2.9 and 12 for the
            // first employee.
            Assert.Contains("Marta Ruiz | 0 | 0", app.Tap("button: Crear", 1));
            Assert.Contains(app.Get<JArray>("clienteempresa/getEmployees/emp-la-casona"), e => (string)e["Nombre"] == "Marta Ruiz");
        }

        [Fact]
        public void SignedReviewsPageReplyRefreshAndProfile()
        {
            using var app = Owner();
            string screen = app.Tap("(icon) Reviews", 1);
            string carla = screen.Split('\n').First(l => l.Contains("Bien pero ruidoso"));
            // Counts the star images in the row. Split gives one piece more than there are
            // matches, so 3 stars yield 4 pieces and the subtraction brings it back to 3.
            Assert.Equal(3, carla.Split("star.png").Length - 1);

            app.Tap("button: Responder", 1);
            Assert.Contains("Debes ingresar un comentario para responder", app.Phone.Screen);
            app.Phone.Do("Aceptar");
            app.Type("Responder a este review", "Gracias Carla");
            Assert.Contains("Tu respuesta: Gracias Carla", app.Tap("button: Responder", 1));
            // Page 0 of the comments is read from the API. Its first entry must carry the saved
            // reply.
            Assert.Equal("Gracias Carla", (string)app.Get<JArray>("clienteempresa/getcoments/emp-la-casona/0")[0]["Respuesta"]);

            Assert.Contains("Cena de San Valentín", app.Tap("button: Ver más", 1));
            // Pulling to refresh reloads only the first page. The entry added by Ver más
            // disappears, while the reply saved on the server is still shown.
            screen = Pull(app);
            Assert.DoesNotContain("Cena de San Valentín", screen);
            Assert.Contains("Tu respuesta: Gracias Carla", screen);
            Assert.StartsWith("== Carla Gómez ==", app.Tap("carla.jpg", 1));
        }

        [Fact]
        public void RepliesAndMoreWithoutTheServerCanBeTriedAgain()
        {
            // Each tuple holds a section button, that section's reply placeholder, and an entry
            // that only the second page contains.
            foreach (var (section, placeholder, more) in new[] {
                ("(icon) Reviews", "Responder a este review", "Cena de San Valentín"),
                ("(icon) Preguntas rápidas", "Responder a esta pregunta", "¿Tienen menú infantil?"),
                ("(icon) Sugerencias", "Responder a esta sugerencia", "Pongan la carta en braille.") })
            {
                // A new harness for each section, disposed at the end of each pass of the loop.
                using var app = Owner();
                app.Tap(section, 1);
                app.StopApi();
                app.Type(placeholder, "Gracias");
                Assert.Contains("-- alert: Error --", app.Tap("button: Responder", 1));
                // Dismissing the error leaves the typed reply in its entry, so it can be sent
                // again.
                Assert.Contains("entry \"" + placeholder + "\": Gracias", app.Phone.Do("Aceptar"));

                // This Ver más fails because the server is down. After the restart, the next tap
                // must still load the second page, so the failed attempt neither disabled the
                // button nor skipped a page.
                app.Tap("button: Ver más", 1);
                app.RestartApi();
                Assert.Contains(more, app.Tap("button: Ver más", 1));
            }
        }

        [Fact]
        public void AnonymousReviewsPageAndEmptyState()
        {
            using (var app = Owner())
            {
                string screen = app.Tap("(icon) Reviews anónimos", 1);
                Assert.Contains("Excelente servicio", screen);
                Assert.DoesNotContain("Bonito lugar", screen);
                screen = app.Tap("button: Ver más", 1);
                Assert.Contains("Bonito lugar", screen);
                Assert.Contains("Excelente servicio", screen);
                // Once the last page is loaded, a further tap leaves Ver más shown as disabled.
                Assert.Contains("button: Ver más (disabled)", app.Tap("button: Ver más", 1));
            }

            using var aurora = Aurora();
            // The basic-plan owner has no reviews, so the panel shows its empty-month message.
            Assert.Contains("No tienes reviews este mes.", aurora.Phone.Screen);
            Assert.Contains("Aún no tienes reviews anónimos", aurora.Tap("(icon) Reviews anónimos", 1));
        }

        [Fact]
        public void QuickQuestionsPageReplyRefreshAndProfile()
        {
            using var app = Owner();
            app.Tap("(icon) Preguntas rápidas", 1);
            // Replying with nothing typed shows a validation alert, and Aceptar dismisses it.
            app.Tap("button: Responder", 1);
            app.Phone.Do("Aceptar");
            app.Type("Responder a esta pregunta", "Sí, tenemos menú vegano");
            // The answered row joins the question, its timestamp and the owner's reply.
            Assert.Contains("¿Tienen opciones veganas? | 2026-12-08T11:00:00 | Tu respuesta: Sí, tenemos menú vegano", app.Tap("button: Responder", 1));
            Assert.Equal("Sí, tenemos menú vegano", (string)app.Get<JArray>("clienteempresa/RetrievePreguntasRapidas/emp-la-casona/0")[0]["respuesta"]);

            Assert.Contains("¿Tienen menú infantil?", app.Tap("button: Ver más", 1));
            // A refresh drops the second-page question again, as it does on the reviews page.
            Assert.DoesNotContain("¿Tienen menú infantil?", Pull(app));
            Assert.StartsWith("== Ana Martínez ==", app.Tap("ana.jpg", 1));
        }

        [Fact]
        public void SuggestionsPageReplyRefreshAndProfile()
        {
            using var app = Owner();
            app.Tap("(icon) Sugerencias", 1);
            app.Tap("button: Responder", 1);
            Assert.Contains("Debes ingresar un comentario para responder", app.Phone.Screen);
            app.Phone.Do("Aceptar");
            app.Type("Responder a esta sugerencia", "Ya la bajamos");
            Assert.Contains("Bajen un poco la música en la tarde. | 2026-12-07 | Tu respuesta: Ya la bajamos", app.Tap("button: Responder", 1));
            Assert.Equal("Ya la bajamos", (string)app.Get<JArray>("clienteempresa/RetrieveSugerenciasByEmpresaId/emp-la-casona/0")[0]["respuesta"]);

            Assert.Contains("Pongan la carta en braille.", app.Tap("button: Ver más", 1));
            Assert.DoesNotContain("Pongan la carta en braille.", Pull(app));
            Assert.StartsWith("== Carla Gómez ==", app.Tap("carla.jpg", 1));
        }

        [Fact]
        public void NotificationsTabListsTheBusinessNotifications()
        {
            using var app = Owner();
            string screen = app.Phone.Do("tab 3");

            // Each notification row joins its date, its kind and the author with the content.
            Assert.Contains("8 de diciembre de 2026 | Nueva pregunta rápida | Ana Martínez: ¿Tienen opciones veganas?", screen);
            Assert.Contains("Nueva sugerencia", screen);
            Assert.DoesNotContain("No tienes notificaciones aún.", screen);
            Assert.StartsWith("== Notificación ==", app.Tap("Nueva pregunta rápida", 1));
        }

        [Fact]
        public void SearchOpensAndSignOutConfirmsThenLands()
        {
            using var app = Owner();
            Assert.StartsWith("== Buscar ==", app.Tap("button: Buscar empresas", 1));
            app.Phone.Do("back");

            app.Tap("cerrar sesión", 1);
            app.Phone.Do("cancelar");
            // Cancelling the confirmation leaves the saved email untouched.
            Assert.Equal("dueno@lacasona.mx", app.Setting("StoreUserEmail"));
            app.Tap("cerrar sesión", 1);
            app.Phone.Do("cerrar sesion");
            app.Phone.Wait(1);
            Assert.Contains("Mejores restaurantes", app.Phone.Screen);
            // Confirming sign-out clears both the saved email and the saved user type.
            Assert.Equal("", app.Setting("StoreUserEmail"));
            Assert.Equal("", app.Setting("StoreUserType"));
        }
    }
}

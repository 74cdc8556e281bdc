// Stand-in for the restaurant API server: routes of a signed-in recommender (sign-in, profile,
// reviews, follows, favourites, visits, coupons, notifications, surveys, questions, suggestions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using QuavoFen.Models;

namespace QuavoFen.Api
{
    /// <summary>
    /// Body of the two sign-in routes.
    /// </summary>
    public class Credentials
    {
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
    }

    /// <summary>
    /// Recommender routes.
    /// </summary>
    public static class RecommenderRoutes
    {
        const int PageSize = 5;

        public static void Map(RouteGroupBuilder api, Store s)
        {
            api.MapPost("/cliente/login", async (HttpRequest req) =>
            {
                var body = await Http.Read<Credentials>(req);
                return s.Run(() =>
                {
                    var c = body == null ? null : s.Recomendadores.FirstOrDefault(x => Store.Same(x.Email, body.Email?.Trim()) && x.Password == body.Password);
                    return c == null ? Results.Unauthorized() : Http.Json(s.RecommenderView(c));
                });
            });

            api.MapPut("/cliente/update", async (HttpRequest req) =>
            {
                var body = await Http.Read<Recommender>(req);
                return s.Run(() => Update(s, body));
            });

            api.MapPut("/cliente/updateOpinion", async (HttpRequest req) =>
            {
                var body = await Http.Read<Opinion>(req);
                return s.Run(() =>
                {
                    var o = body == null ? null : s.FindOpinion(body.IdOpinion);
                    if (o == null)
                    {
                        return Results.NotFound();
                    }
                    if (string.IsNullOrWhiteSpace(body.TituloComentario) || string.IsNullOrWhiteSpace(body.Comentario))
                    {
                        return Results.BadRequest();
                    }
                    o.TituloComentario = body.TituloComentario.Trim();
                    o.Comentario = body.Comentario.Trim();
                    return Http.Json(s.OpinionView(o));
                });
            });

            api.MapPost("/cliente/comentario", async (HttpRequest req) =>
            {
                var body = await Http.Read<ComentarioCliente>(req);
                return s.Run(() =>
                {
                    if (body == null || string.IsNullOrWhiteSpace(body.Comentario))
                    {
                        return Results.BadRequest();
                    }
                    if (s.Client(body.IdCliente) == null)
                    {
                        return Results.NotFound();
                    }
                    body.IdComentario = string.IsNullOrEmpty(body.IdComentario) ? Store.NewId() : body.IdComentario;
                    s.Comentarios.Add(body);
                    return Http.Json(body);
                });
            });

            api.MapGet("/cliente/followersSiguiendoReviews/{idCliente}", (string idCliente) => s.Run(() =>
            {
                if (s.Client(idCliente) == null)
                {
                    return Results.NotFound();
                }
                var followed = Following(s, idCliente).Select(c => c.IdCliente).ToList();
                return Http.Json(s.Opiniones.Where(o => followed.Any(id => Store.Same(id, o.IdCliente)))
                    .OrderByDescending(o => o.FechaOpinion, StringComparer.Ordinal).Select(s.OpinionView));
            }));

            api.MapGet("/cliente/myreviews/{idCliente}/{pageIndex:int}", (string idCliente, int pageIndex) => s.Run(() =>
            {
                if (s.Client(idCliente) == null)
                {
                    return Results.NotFound();
                }
                return Http.Json(Store.Page(OpinionsOf(s, idCliente), pageIndex, PageSize).Select(o => new ReviewRecommender
                {
                    IdOpinion = o.IdOpinion,
                    NombreRestaurante = s.Restaurant(o.IdEmpresa)?.NombreComercial,
                    Titulo = o.TituloComentario,
                    Descripcion = o.Comentario,
                    Respuesta = o.Respuesta,
                    Calificacion = o.RankingGeneral
                }));
            }));
            api.MapGet("/cliente/opinions/{idCliente}/{page:int}", (string idCliente, int page) => s.Run(() =>
            {
                if (s.Client(idCliente) == null)
                {
                    return Results.NotFound();
                }
                return Http.Json(Store.Page(OpinionsOf(s, idCliente), page, PageSize).Select(s.OpinionView));
            }));

            api.MapGet("/cliente/favoritos/{idCliente}", (string idCliente) => s.Run(() =>
            {
                if (s.Client(idCliente) == null)
                {
                    return Results.NotFound();
                }
                return Http.Json(s.Favoritos.Where(f => Store.Same(f.IdCliente, idCliente)).OrderByDescending(f => f.Fecha)
                    .Select(f => (f, r: s.Restaurant(f.IdEmpresa))).Where(x => x.r != null)
                    .Select(x => new ClienteFavoritos { ClienteFavoritoId = x.f.Id, EmpresaId = x.r.IdEmpresa, EmpresaFoto = x.r.FotoPerfil, EmpresaNombre = x.r.NombreComercial }));
            }));

            api.MapGet("/cliente/followers/{idCliente}", (string idCliente) => s.Run(() =>
            {
                if (s.Client(idCliente) == null)
                {
                    return Results.NotFound();
                }
                var ids = s.Seguidores.Where(f => Store.Same(f.idToFollow, idCliente)).Select(f => f.idFollower).ToList();
                return Http.Json(s.Recomendadores.Where(c => ids.Any(id => Store.Same(id, c.IdCliente))).Select(s.RecommenderView));
            }));
            api.MapGet("/cliente/following/{idCliente}", (string idCliente) => s.Run(() =>
                s.Client(idCliente) == null ? Results.NotFound() : Http.Json(Following(s, idCliente).Select(s.RecommenderView))));
            api.MapGet("/cliente/isFollowing/{idCliente}/{idOtro}", (string idCliente, string idOtro) => s.Run(() =>
                Http.Json(s.Seguidores.Any(f => Store.Same(f.idFollower, idCliente) && Store.Same(f.idToFollow, idOtro)))));

            api.MapPost("/cliente/follow", async (HttpRequest req) =>
            {
                var body = await Http.Read<Follower>(req);
                return s.Run(() =>
                {
                    if (body == null || Store.Same(body.idFollower, body.idToFollow))
                    {
                        return Results.BadRequest();
                    }
                    var me = s.Client(body.idFollower);
                    var other = s.Client(body.idToFollow);
                    if (me == null || other == null)
                    {
                        return Results.NotFound();
                    }
                    if (s.Seguidores.Any(f => Store.Same(f.idFollower, me.IdCliente) && Store.Same(f.idToFollow, other.IdCliente)))
                    {
                        return Results.Conflict();
                    }
                    var follow = new Follower { idFollower = me.IdCliente, idToFollow = other.IdCliente, authorized = true, fecha = Store.Now() };
                    s.Seguidores.Add(follow);
                    s.Notify(other.IdCliente, 0, $"{me.Nombre} te sigue", $"{me.Nombre} comenzó a seguirte", me.IdCliente, me.FotoPerfil);
                    return Http.Json(follow);
                });
            });
            api.MapPost("/cliente/unfollow", async (HttpRequest req) =>
            {
                var body = await Http.Read<Follower>(req);
                return s.Run(() =>
                {
                    var follow = body == null ? null : s.Seguidores.FirstOrDefault(f => Store.Same(f.idFollower, body.idFollower) && Store.Same(f.idToFollow, body.idToFollow));
                    if (follow == null)
                    {
                        return Results.NotFound();
                    }
                    s.Seguidores.Remove(follow);
                    follow.authorized = false;
                    return Http.Json(follow);
                });
            });

            api.MapGet("/notificacion/ByRecommender/{idCliente}", (string idCliente) => s.Run(() =>
                s.Client(idCliente) == null ? Results.NotFound() : Http.Json(NotificationsOf(s, idCliente))));
            api.MapGet("/notificacion/ByEmpresa/{idEmpresa}", (string idEmpresa) => s.Run(() =>
                s.Restaurant(idEmpresa) == null ? Results.NotFound() : Http.Json(NotificationsOf(s, idEmpresa))));
            api.MapGet("/notificacion/Vista/{idNotificacion}", (string idNotificacion) => s.Run(() =>
            {
                var n = s.Notificaciones.FirstOrDefault(x => Store.Same(x.IdNotificacion, idNotificacion));
                if (n == null)
                {
                    return Results.NotFound();
                }
                // The app reads Vista true as "still to be seen" (highlighted, exclamation icon) and
                // calls this route for those: seeing it clears the flag.
                n.Vista = false;
                n.ColorNoti = Store.ColorNoti(false);
                return Http.Json(true);
            }));
            api.MapGet("/notificacion/getNotiDisplay/{idNotificacion}", (string idNotificacion) => s.Run(() =>
            {
                var n = s.Notificaciones.FirstOrDefault(x => Store.Same(x.IdNotificacion, idNotificacion));
                return n == null ? Results.NotFound() : Http.Json(Display(s, n));
            }));

            api.MapPost("/restaurant/addfavorite", async (HttpRequest req) =>
            {
                var body = await Http.Read<ClienteRestaurant>(req);
                return s.Run(() => Favorite(s, body));
            });
            api.MapPost("/restaurant/checkin", async (HttpRequest req) =>
            {
                var body = await Http.Read<ClienteRestaurant>(req);
                return s.Run(() =>
                {
                    var c = body == null ? null : s.Client(body.IdCliente);
                    var r = body == null ? null : s.Restaurant(body.IdEmpresa);
                    if (c == null || r == null)
                    {
                        return Results.NotFound();
                    }
                    s.Visitas.Add(new ClientPlaceRecord { Id = Store.NewId(), IdCliente = c.IdCliente, IdEmpresa = r.IdEmpresa, Fecha = Store.Now() });
                    s.Notify(r.IdEmpresa, 6, $"{c.Nombre} registró su visita", $"{c.Nombre} está en {r.NombreComercial}", c.IdCliente, c.FotoPerfil);
                    body.IsTrue = true;
                    return Http.Json(body);
                });
            });

            api.MapPost("/restaurant/promocionesCliente", async (HttpRequest req) =>
            {
                var body = await Http.Read<RestaurantPromotion>(req);
                return s.Run(() =>
                {
                    if (body == null || s.Client(body.IdCliente) == null)
                    {
                        return Results.NotFound();
                    }
                    var saved = s.Cupones.Where(c => Store.Same(c.IdCliente, body.IdCliente) && c.Estado == 0).Select(c => c.IdPromocion).ToList();
                    body.Promociones = s.Promociones.Where(p => saved.Any(id => Store.Same(id, p.IdPromocion)))
                        .OrderByDescending(p => p.FechaPublicacion).Select(s.PromoView).ToList();
                    return Http.Json(body);
                });
            });
            api.MapPost("/restaurant/savepromocion", async (HttpRequest req) =>
            {
                var body = await Http.Read<CuponCliente>(req);
                return s.Run(() => Coupon(s, body, false));
            });
            api.MapPost("/restaurant/usepromocion", async (HttpRequest req) =>
            {
                var body = await Http.Read<CuponCliente>(req);
                return s.Run(() => Coupon(s, body, true));
            });

            api.MapPost("/preguntas/checksurvey", async (HttpRequest req) =>
            {
                var body = await Http.Read<CheckSurvey>(req);
                return s.Run(() =>
                {
                    if (body == null)
                    {
                        return Results.BadRequest();
                    }
                    var r = s.Restaurant(body.idEmpresa);
                    body.validEmpresa = r != null;
                    body.encuesta = r != null && !Answered(s, body.idUsuario, r.IdEmpresa);
                    body.idOpinion = body.encuesta ? Store.NewId() : null;
                    return Http.Json(body);
                });
            });
            api.MapPost("/preguntas/sendsurvey", async (HttpRequest req) =>
            {
                var body = await Http.Read<SendSurvey>(req);
                return s.Run(() => Survey(s, body));
            });

            api.MapPost("/clienteempresa/createSugerencia", async (HttpRequest req) =>
            {
                var body = await Http.Read<Suggestion>(req);
                return s.Run(() =>
                {
                    if (body == null || string.IsNullOrWhiteSpace(body.descripcion))
                    {
                        return Results.BadRequest();
                    }
                    var c = s.Client(body.idCliente);
                    var r = s.Restaurant(body.idEmpresa);
                    if (c == null || r == null)
                    {
                        return Results.NotFound();
                    }
                    var stored = new Suggestion { idEmpresasSugerencias = Store.NewId(), idCliente = c.IdCliente, idEmpresa = r.IdEmpresa, descripcion = body.descripcion.Trim(), fechaSugerencia = Store.Fecha(Store.Now()) };
                    s.Sugerencias.Add(stored);
                    s.Notify(r.IdEmpresa, 3, "Nueva sugerencia", $"{c.Nombre}: {stored.descripcion}", stored.idEmpresasSugerencias, c.FotoPerfil);
                    return Http.Json(s.SuggestionView(stored));
                });
            });
            api.MapPost("/clienteempresa/createPreguntaRapida", async (HttpRequest req) =>
            {
                var body = await Http.Read<PreguntaRapida>(req);
                return s.Run(() =>
                {
                    if (body == null || string.IsNullOrWhiteSpace(body.pregunta))
                    {
                        return Results.BadRequest();
                    }
                    var c = s.Client(body.idCliente);
                    var r = s.Restaurant(body.idEmpresa);
                    if (c == null || r == null)
                    {
                        return Results.NotFound();
                    }
                    var stored = new PreguntaRapida { idPregunta = Store.NewId(), idCliente = c.IdCliente, idEmpresa = r.IdEmpresa, pregunta = body.pregunta.Trim(), fechaPublicacion = Store.Fecha(Store.Now()) };
                    s.PreguntasRapidas.Add(stored);
                    s.Notify(r.IdEmpresa, 2, "Nueva pregunta rápida", $"{c.Nombre}: {stored.pregunta}", stored.idPregunta, c.FotoPerfil);
                    return Http.Json(s.QuestionView(stored));
                });
            });
        }

        static IEnumerable<Opinion> OpinionsOf(Store s, string idCliente) =>
            s.Opiniones.Where(o => Store.Same(o.IdCliente, idCliente)).OrderByDescending(o => o.FechaOpinion, StringComparer.Ordinal);

        static IEnumerable<Recommender> Following(Store s, string idCliente)
        {
            var ids = s.Seguidores.Where(f => Store.Same(f.idFollower, idCliente)).Select(f => f.idToFollow).ToList();
            return s.Recomendadores.Where(c => ids.Any(id => Store.Same(id, c.IdCliente)));
        }

        static List<Notificacion> NotificationsOf(Store s, string idReceptor) =>
            s.Notificaciones.Select((n, i) => (n, i)).Where(x => Store.Same(x.n.idReceptor, idReceptor))
                .OrderByDescending(x => x.n.fechaNotificacion).ThenByDescending(x => x.i).Select(x => x.n).ToList();

        static bool Answered(Store s, string idCliente, string idEmpresa) =>
            !string.IsNullOrEmpty(idCliente)
            && (s.Encuestas.Any(e => Store.Same(e.IdCliente, idCliente) && Store.Same(e.IdEmpresa, idEmpresa))
                || s.Opiniones.Any(o => Store.Same(o.IdCliente, idCliente) && Store.Same(o.IdEmpresa, idEmpresa)));

        /// <summary>
        /// PUT cliente/update: copies the non-empty fields sent onto the stored recommender.
        /// </summary>
        static IResult Update(Store s, Recommender body)
        {
            var c = body == null ? null : s.Client(body.IdCliente);
            if (c == null)
            {
                return Results.NotFound();
            }
            if (!string.IsNullOrWhiteSpace(body.Email) && s.Recomendadores.Any(x => x != c && Store.Same(x.Email, body.Email.Trim())))
            {
                return Results.Conflict();
            }
            c.Nombre = string.IsNullOrWhiteSpace(body.Nombre) ? c.Nombre : body.Nombre.Trim();
            c.Email = string.IsNullOrWhiteSpace(body.Email) ? c.Email : body.Email.Trim();
            c.Password = string.IsNullOrEmpty(body.Password) ? c.Password : body.Password;
            c.Sexo = body.Sexo ?? c.Sexo;
            c.Soltero = body.Soltero ?? c.Soltero;
            c.Hijos = body.Hijos ?? c.Hijos;
            c.FotoPerfil = body.FotoPerfil ?? c.FotoPerfil;
            c.Nivel = body.Nivel ?? c.Nivel;
            c.Fundador = body.Fundador ?? c.Fundador;
            c.OneSignalId = body.OneSignalId ?? c.OneSignalId;
            c.FechaNacimiento = body.FechaNacimiento == DateTime.MinValue ? c.FechaNacimiento : body.FechaNacimiento;
            c.FechaBoda = body.FechaBoda == DateTime.MinValue ? c.FechaBoda : body.FechaBoda;
            c.Puntos = body.Puntos == 0 ? c.Puntos : body.Puntos;
            c.Estado = body.Estado == 0 ? c.Estado : body.Estado;
            c.Municipio = body.Municipio == 0 ? c.Municipio : body.Municipio;
            return Http.Json(s.RecommenderView(c));
        }

        /// <summary>
        /// POST restaurant/addfavorite. Action "verify": IsTrue = it is a favourite. "add" and "remove":
        /// IsTrue = the action was done (RestaurantViewModel reads a removal's IsTrue as success).
        /// </summary>
        static IResult Favorite(Store s, ClienteRestaurant body)
        {
            if (body == null || !new[] { "verify", "add", "remove" }.Contains(body.Action?.ToLowerInvariant()))
            {
                return Results.BadRequest();
            }
            var c = s.Client(body.IdCliente);
            var r = s.Restaurant(body.IdEmpresa);
            // A guest (no such client) may only verify: it has no favourites.
            if (r == null || (c == null && body.Action.ToLowerInvariant() != "verify"))
            {
                return Results.NotFound();
            }
            var fav = s.Favoritos.FirstOrDefault(f => c != null && Store.Same(f.IdCliente, c.IdCliente) && Store.Same(f.IdEmpresa, r.IdEmpresa));
            switch (body.Action.ToLowerInvariant())
            {
                case "verify":
                    body.IsTrue = fav != null;
                    break;
                case "add":
                    if (fav == null)
                    {
                        s.Favoritos.Add(new ClientPlaceRecord { Id = Store.NewId(), IdCliente = c.IdCliente, IdEmpresa = r.IdEmpresa, Fecha = Store.Now() });
                    }
                    body.IsTrue = true;
                    break;
                default:
                    body.IsTrue = fav != null && s.Favoritos.Remove(fav);
                    break;
            }
            return Http.Json(body);
        }

        /// <summary>
        /// savepromocion keeps a coupon (estado 0) and refuses one already kept or used; usepromocion
        /// marks it used (estado 1) and refuses a second use.
        /// </summary>
        static IResult Coupon(Store s, CuponCliente body, bool use)
        {
            if (body == null)
            {
                return Results.BadRequest();
            }
            var c = s.Client(body.IdCliente);
            var promo = s.Promociones.FirstOrDefault(p => Store.Same(p.IdPromocion, body.IdPromocion));
            if (c == null || promo == null)
            {
                return Results.NotFound();
            }
            var coupon = s.Cupones.FirstOrDefault(x => Store.Same(x.IdCliente, c.IdCliente) && Store.Same(x.IdPromocion, promo.IdPromocion));
            if (!use)
            {
                if (coupon != null)
                {
                    return Results.BadRequest();
                }
                coupon = new CuponCliente { IdCuponCliente = Store.NewId(), IdCliente = c.IdCliente, IdPromocion = promo.IdPromocion, Estado = 0 };
                s.Cupones.Add(coupon);
                return Http.Json(coupon);
            }
            if (coupon != null && coupon.Estado == 1)
            {
                return Results.BadRequest();
            }
            if (coupon == null)
            {
                coupon = new CuponCliente { IdCuponCliente = Store.NewId(), IdCliente = c.IdCliente, IdPromocion = promo.IdPromocion };
                s.Cupones.Add(coupon);
            }
            coupon.Estado = 1;
            coupon.FechaUso = Store.Now();
            return Http.Json(coupon);
        }

        /// <summary>
        /// POST preguntas/sendsurvey: stores the answers (1..5 each) for the charts and a signed
        /// Opinion (or an OpinionAnonima) rated with their average; answers the survey with idOpinion set.
        /// </summary>
        static IResult Survey(Store s, SendSurvey body)
        {
            if (body == null)
            {
                return Results.BadRequest();
            }
            var r = s.Restaurant(string.IsNullOrEmpty(body.idSucursal) ? body.idEmpresa : body.idSucursal);
            var c = s.Client(body.idCliente);
            if (r == null || (c == null && !body.anonymous))
            {
                return Results.NotFound();
            }
            var sent = new[] { (body.pregunta1, body.respuesta1), (body.pregunta2, body.respuesta2), (body.pregunta3, body.respuesta3), (body.pregunta4, body.respuesta4) };
            var answers = new int[s.Preguntas.Count];
            for (int i = 0; i < sent.Length && i < answers.Length; i++)
            {
                int index = s.Preguntas.FindIndex(p => Store.Same(p.IdPregunta, sent[i].Item1));
                if (!int.TryParse(sent[i].Item2, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) || value < 1 || value > 5)
                {
                    return Results.BadRequest();
                }
                answers[index >= 0 ? index : i] = value;
            }
            if (answers.Any(a => a == 0))
            {
                return Results.BadRequest();
            }
            if (Answered(s, body.idCliente, r.IdEmpresa))
            {
                return Results.Conflict();
            }
            if (!string.IsNullOrEmpty(body.idEmpleado) && !s.Empleados.Any(e => Store.Same(e.IdMesero, body.idEmpleado) && Store.Same(e.IdEmpresa, r.IdEmpresa)))
            {
                return Results.NotFound();
            }
            DateTime now = Store.Now();
            string id = string.IsNullOrEmpty(body.idOpinion) || s.FindOpinion(body.idOpinion) != null ? Store.NewId() : body.idOpinion;
            double rating = Math.Round(answers.Average(), 1);
            string foto = string.IsNullOrWhiteSpace(body.fotoComentario) ? null : body.fotoComentario;
            s.Encuestas.Add(new SurveyRecord { IdOpinion = id, IdEmpresa = r.IdEmpresa, IdCliente = body.idCliente, IdEmpleado = body.idEmpleado, Fecha = now, Respuestas = answers.ToList() });
            if (foto != null)
            {
                s.Fotos.Add(new Foto { urlFoto = foto, idEmpresa = r.IdEmpresa, idCliente = body.anonymous ? null : body.idCliente, fecha = now });
            }
            if (body.anonymous)
            {
                s.OpinionesAnonimas.Add(new OpinionAnonima { idOpinionAnonima = id, idEmpresa = r.IdEmpresa, tituloComentario = body.tituloComentario, comentario = body.comentario, foto = foto, fechaOpinion = Store.Fecha(now), RankingGeneral = Store.RatingText(rating) });
                s.Notify(r.IdEmpresa, 1, "Nueva opinión anónima", body.tituloComentario ?? "", id, "https://media.example/img/anonimo.png");
            }
            else
            {
                s.Opiniones.Add(new Opinion { IdOpinion = id, IdCliente = c.IdCliente, IdEmpresa = r.IdEmpresa, TituloComentario = body.tituloComentario, Comentario = body.comentario, Foto = foto, FechaOpinion = Store.Fecha(now), RankingGeneral = rating });
                s.Notify(r.IdEmpresa, 1, $"Nueva opinión de {c.Nombre}", body.tituloComentario ?? "", id, c.FotoPerfil);
                foreach (var follower in s.Seguidores.Where(f => Store.Same(f.idToFollow, c.IdCliente)).ToList())
                {
                    s.Notify(follower.idFollower, 7, $"{c.Nombre} publicó una opinión", $"Sobre {r.NombreComercial}", id, c.FotoPerfil);
                }
            }
            body.idOpinion = id;
            body.idEmpresa = r.IdEmpresa;
            return Http.Json(body);
        }

        /// <summary>
        /// What a notification refers to (its idTipo), ready to show: the comment, its answer, and the
        /// name and photo of the other party.
        /// </summary>
        static NotiDisplay Display(Store s, Notificacion n)
        {
            var view = new NotiDisplay { NotiId = n.IdNotificacion, Titulo = n.Titulo, FechaTexto = n.FechaTexto, Comentario = n.Descripcion };
            bool toRestaurant = s.Restaurant(n.idReceptor) != null;
            (string Nombre, string Foto) party = s.Party(n.idTipo);
            switch (n.TipoNotificacion)
            {
                case 1:
                case 7:
                    var o = s.FindOpinion(n.idTipo);
                    var anon = s.OpinionesAnonimas.FirstOrDefault(a => Store.Same(a.idOpinionAnonima, n.idTipo));
                    if (o != null)
                    {
                        party = n.TipoNotificacion == 1 && !toRestaurant ? s.Party(o.IdEmpresa) : s.Party(o.IdCliente);
                        view.Comentario = o.Comentario;
                        view.Respuesta = o.Respuesta;
                    }
                    else if (anon != null)
                    {
                        party = ("Anónimo", "https://media.example/img/anonimo.png");
                        view.Comentario = anon.comentario;
                    }
                    break;
                case 2:
                    var q = s.PreguntasRapidas.FirstOrDefault(x => Store.Same(x.idPregunta, n.idTipo));
                    if (q != null)
                    {
                        party = toRestaurant ? s.Party(q.idCliente) : s.Party(q.idEmpresa);
                        view.Comentario = q.pregunta;
                        view.Respuesta = q.respuesta;
                    }
                    break;
                case 3:
                    var sug = s.Sugerencias.FirstOrDefault(x => Store.Same(x.idEmpresasSugerencias, n.idTipo));
                    if (sug != null)
                    {
                        party = toRestaurant ? s.Party(sug.idCliente) : s.Party(sug.idEmpresa);
                        view.Comentario = sug.descripcion;
                        view.Respuesta = sug.respuesta;
                    }
                    break;
                case 4:
                    var promo = s.Promociones.FirstOrDefault(p => Store.Same(p.IdPromocion, n.idTipo));
                    if (promo != null)
                    {
                        party = (s.Restaurant(promo.IdEmpresa)?.NombreComercial, promo.FotoPublicidad);
                        view.Comentario = promo.Titulo + ": " + promo.Descripcion;
                    }
                    break;
            }
            view.Nombre = party.Nombre;
            view.Foto = party.Foto ?? n.FotoPerfil;
            return view;
        }
    }
}

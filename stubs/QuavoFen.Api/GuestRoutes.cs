// Stand-in for the restaurant API server: routes anyone can call (catalogues, restaurants, search,
// photos, survey questions, promotions, sign-up and the token).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using QuavoFen.Models;

namespace QuavoFen.Api
{
    /// <summary>
    /// Guest routes: everything a visitor without an account reaches.
    /// </summary>
    public static class GuestRoutes
    {
        const int ListSize = 10;

        public static void Map(RouteGroupBuilder api, Store s)
        {
            api.MapGet("/general/ping", () => Http.Json("ok"));

            api.MapGet("/general/getGiroRest", () => s.Run(() => Http.Json(s.Giros)));
            api.MapGet("/general/getestados", () => s.Run(() => Http.Json(s.Estados.OrderBy(e => e.Nombre))));
            api.MapGet("/general/getmunicipiosbyid/{idEstado}", (string idEstado) => s.Run(() =>
                Http.Json(s.Municipios.Where(m => m.IdEstado.ToString(CultureInfo.InvariantCulture) == idEstado).OrderBy(m => m.Nombre))));
            api.MapGet("/restaurant/categoriaRest", () => s.Run(() =>
                Http.Json(s.TiposCocina.Select(t => new TipoCocina { IdTipoCocina = t.IdTipoCocina, Descripcion = t.Descripcion }))));

            api.MapGet("/restaurant/bestrestaurant", () => s.Run(() =>
                Http.Json(s.Restaurantes.Select(s.RestaurantView).OrderByDescending(r => r.Ranking).ThenBy(r => r.NombreComercial).Take(ListSize))));
            api.MapGet("/restaurant/poprestaurant", () => s.Run(() =>
                Http.Json(s.Restaurantes.Select(s.RestaurantView).OrderByDescending(r => int.Parse(r.TotalOpiniones, CultureInfo.InvariantCulture)).ThenByDescending(r => r.Ranking).Take(ListSize))));

            api.MapGet("/restaurant/getByCategory/{idTipoCocina}", (string idTipoCocina) => s.Run(() =>
            {
                if (!s.TiposCocina.Any(t => Store.Same(t.IdTipoCocina, idTipoCocina)))
                {
                    return Results.NotFound();
                }
                return Http.Json(s.Restaurantes.Where(r => r.Cocinas.Any(c => Store.Same(c, idTipoCocina))).Select(s.RestaurantView).OrderByDescending(r => r.Ranking));
            }));

            api.MapGet("/restaurant/search/{name}", (string name) => s.Run(() =>
            {
                var restaurants = s.Restaurantes.Where(r => Contains(r.NombreComercial, name)).Select(r => new Busqueda
                {
                    idEmpresa = r.IdEmpresa,
                    ranking = s.Ranking(r.IdEmpresa),
                    nombreComercial = r.NombreComercial,
                    direccion = r.Direccion,
                    fotoPerfil = r.FotoPerfil
                });
                var recommenders = s.Recomendadores.Where(c => Contains(c.Nombre, name)).Select(c => s.RecommenderView(c)).Select(c => new Busqueda
                {
                    idCliente = c.IdCliente,
                    RecommenderNombre = c.Nombre,
                    RecommenderMunicipioNombre = c.NombreMunicipio,
                    RecommenderEstadoNombre = c.NombreEstado,
                    RecommenderfotoPerfil = c.FotoPerfil
                });
                return Http.Json(restaurants.Concat(recommenders));
            }));
            api.MapGet("/restaurant/searchByName/{name}", (string name) => s.Run(() =>
                Http.Json(s.Restaurantes.Where(r => Contains(r.NombreComercial, name)).Select(s.RestaurantView).OrderBy(r => r.NombreComercial))));

            api.MapGet("/restaurant/closer/{lat}/{lon}", (string lat, string lon) => s.Run(() =>
            {
                if (!double.TryParse(lat, NumberStyles.Float, CultureInfo.InvariantCulture, out double la)
                    || !double.TryParse(lon, NumberStyles.Float, CultureInfo.InvariantCulture, out double lo))
                {
                    return Results.BadRequest();
                }
                return Http.Json(s.Restaurantes.Select(r => (r, km: Kilometres(la, lo, r.Latitud, r.Longitud)))
                    .Where(x => x.km <= 10).OrderBy(x => x.km).Select(x => s.RestaurantView(x.r)));
            }));

            api.MapGet("/restaurant/{idEmpresa}", (string idEmpresa) => s.Run(() =>
            {
                var r = s.Restaurant(idEmpresa);
                return r == null ? Results.NotFound() : Http.Json(s.RestaurantView(r));
            }));

            api.MapGet("/restaurant/getGeneralRanking/{idEmpresa}", (string idEmpresa) => s.Run(() =>
            {
                if (s.Restaurant(idEmpresa) == null)
                {
                    return Results.NotFound();
                }
                var ratings = s.Ratings(idEmpresa);
                var exact = Enumerable.Range(0, 4).Select(b => ratings.Count == 0 ? 0 : 100.0 * ratings.Count(r => Store.Band(r) == b) / ratings.Count).ToList();
                var percent = exact.Select(x => (int)Math.Floor(x)).ToList();
                // Whole percentages that add up to 100: the points left go to the largest remainders.
                int left = ratings.Count == 0 ? 0 : 100 - percent.Sum();
                foreach (int b in Enumerable.Range(0, 4).OrderByDescending(b => exact[b] - percent[b]).Take(left))
                {
                    percent[b]++;
                }
                return Http.Json(new CalificacionRespuesta { Rojo = percent[0], Naranja = percent[1], Amarillo = percent[2], Verde = percent[3] });
            }));

            api.MapGet("/restaurant/getResumenRanking/{idEmpresa}", (string idEmpresa) => s.Run(() =>
            {
                if (s.Restaurant(idEmpresa) == null)
                {
                    return Results.NotFound();
                }
                var surveys = s.Encuestas.Where(e => Store.Same(e.IdEmpresa, idEmpresa)).ToList();
                var summary = s.CategoriasPregunta.Select(c => (c, answers: Answers(s, surveys, c.IdCategoriaPregunta)))
                    .Where(x => x.answers.Count > 0)
                    .Select(x => new ResumenCalificacion { Nombre = x.c.Descripcion, Calificacion = Math.Round(x.answers.Average(), 1) });
                return Http.Json(summary.ToList());
            }));

            api.MapGet("/restaurant/getComments/{idEmpresa}", (string idEmpresa) => s.Run(() =>
            {
                if (s.Restaurant(idEmpresa) == null)
                {
                    return Results.NotFound();
                }
                return Http.Json(s.Opiniones.Where(o => Store.Same(o.IdEmpresa, idEmpresa))
                    .OrderByDescending(o => o.FechaOpinion, StringComparer.Ordinal).Select(s.OpinionView));
            }));

            api.MapGet("/cliente/lastOpinions", () => s.Run(() =>
                Http.Json(s.Opiniones.OrderByDescending(o => o.FechaOpinion, StringComparer.Ordinal).Take(ListSize).Select(s.OpinionView))));

            api.MapGet("/general/getPhotosCompanyId/{idEmpresa}", (string idEmpresa) => s.Run(() =>
            {
                var r = s.Restaurant(idEmpresa);
                if (r == null)
                {
                    return Results.NotFound();
                }
                return Http.Json(s.Fotos.Where(f => Store.Same(f.idEmpresa, idEmpresa)).OrderByDescending(f => f.fecha)
                    .Select(f => new Images { Url = f.urlFoto, Nombre = r.NombreComercial }));
            }));
            api.MapGet("/general/getPhotosUserId/{idCliente}", (string idCliente) => s.Run(() =>
            {
                var c = s.Client(idCliente);
                if (c == null)
                {
                    return Results.NotFound();
                }
                return Http.Json(s.Fotos.Where(f => Store.Same(f.idCliente, idCliente)).OrderByDescending(f => f.fecha)
                    .Select(f => new Images { Url = f.urlFoto, Nombre = c.Nombre }));
            }));

            api.MapGet("/preguntas/getPreguntas/{idEmpresa}", (string idEmpresa) => s.Run(() =>
            {
                if (s.Restaurant(idEmpresa) == null)
                {
                    return Results.NotFound();
                }
                return Http.Json(s.Preguntas.Select(p => new Preguntas
                {
                    IdPregunta = p.IdPregunta,
                    IdCategoriaPregunta = p.IdCategoriaPregunta,
                    Pregunta = p.Pregunta,
                    Descripcion = p.Descripcion,
                    Principal = p.Principal,
                    CategoriaPregunta = s.CategoriasPregunta.FirstOrDefault(c => Store.Same(c.IdCategoriaPregunta, p.IdCategoriaPregunta))
                }));
            }));

            api.MapPost("/restaurant/promociones", async (HttpRequest req) =>
            {
                var body = await Http.Read<RestaurantPromotion>(req);
                return s.Run(() => Promotions(s, body, 0));
            });
            api.MapPost("/restaurant/promocionesextra", async (HttpRequest req) =>
            {
                var body = await Http.Read<RestaurantPromotion>(req);
                return s.Run(() => Promotions(s, body, 1));
            });

            api.MapGet("/clienteExterno/getRecommender/{idCliente}", (string idCliente) => s.Run(() =>
            {
                var c = s.Client(idCliente);
                return c == null ? Results.NotFound() : Http.Json(s.RecommenderView(c));
            }));

            api.MapPost("/cliente/create", async (HttpRequest req) =>
            {
                var body = await Http.Read<Recommender>(req);
                return s.Run(() =>
                {
                    if (body == null || string.IsNullOrWhiteSpace(body.Nombre) || string.IsNullOrWhiteSpace(body.Email) || string.IsNullOrEmpty(body.Password)
                        || s.Recomendadores.Any(c => Store.Same(c.Email, body.Email.Trim())))
                    {
                        return Results.Conflict();
                    }
                    var client = new Recommender
                    {
                        IdCliente = Store.NewId(),
                        Nombre = body.Nombre.Trim(),
                        Email = body.Email.Trim(),
                        Password = body.Password,
                        Sexo = body.Sexo,
                        Soltero = body.Soltero,
                        Hijos = body.Hijos,
                        FechaAlta = Store.Now(),
                        FechaNacimiento = body.FechaNacimiento,
                        FechaBoda = body.FechaBoda,
                        FotoPerfil = body.FotoPerfil ?? "https://media.example/img/anonimo.png",
                        Nivel = "Novato",
                        Fundador = "False",
                        OneSignalId = body.OneSignalId,
                        Estado = body.Estado,
                        Municipio = body.Municipio
                    };
                    s.Recomendadores.Add(client);
                    return Http.Json(s.RecommenderView(client));
                });
            });

            api.MapPost("/general/createRestaurant", async (HttpRequest req) =>
            {
                var body = await Http.Read<RestaurantM>(req);
                return s.Run(() =>
                {
                    if (body == null || string.IsNullOrWhiteSpace(body.NombreEmpresa) || string.IsNullOrWhiteSpace(body.Direccion)
                        || !s.TiposCocina.Any(t => Store.Same(t.IdTipoCocina, body.IdTipoCocina))
                        || !s.Giros.Any(g => Store.Same(g.IdGiroEmpresa, body.IdGiroEmpresa)))
                    {
                        return Results.BadRequest();
                    }
                    var r = new RestaurantRecord
                    {
                        IdEmpresa = Store.NewId(),
                        NombreComercial = body.NombreEmpresa.Trim(),
                        RazonSocial = body.NombreEmpresa.Trim(),
                        Direccion = body.Direccion.Trim(),
                        FechaAlta = Store.Now(),
                        Estado = 1,
                        FotoPerfil = "https://restaurants.example/img/logo.png",
                        PrecioInicial = "",
                        PrecioFinal = "",
                        IdGiroEmpresa = body.IdGiroEmpresa,
                        IdPlan = Store.PlanBasicoId
                    };
                    r.Cocinas.Add(body.IdTipoCocina);
                    s.Restaurantes.Add(r);
                    return Http.Json(new RestaurantM { IdEmpresa = r.IdEmpresa, NombreEmpresa = r.NombreComercial, Direccion = r.Direccion, IdTipoCocina = body.IdTipoCocina, IdGiroEmpresa = r.IdGiroEmpresa });
                });
            });
        }

        /// <summary>
        /// POST /token (form grant_type=password, username, password): a bearer token for a recommender
        /// or a restaurant owner; 400 invalid_grant otherwise.
        /// </summary>
        public static IResult Token(Store s, string grantType, string username, string password)
        {
            bool known = s.Recomendadores.Any(c => Store.Same(c.Email, username) && c.Password == password)
                || s.Restaurantes.Any(r => r.Email != null && Store.Same(r.Email, username) && r.Password == password);
            if (grantType != "password" || string.IsNullOrEmpty(username) || !known)
            {
                return Http.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, 400);
            }
            return Http.Json(new Token { AccessToken = Guid.NewGuid().ToString("N"), TokenType = "bearer", ExpiresIn = 86399 });
        }

        /// <summary>
        /// One page of a restaurant's promotions, newest first; extra = 1 gives the page after pageIndex
        /// (the app asks the first page with pageIndex 0, then "more" with 0, 1, 2...).
        /// </summary>
        static IResult Promotions(Store s, RestaurantPromotion body, int extra)
        {
            if (body == null)
            {
                return Results.BadRequest();
            }
            if (s.Restaurant(body.IdEmpresa) == null)
            {
                return Results.NotFound();
            }
            int size = body.PageSize > 0 ? body.PageSize : 6;
            var promos = s.Promociones.Where(p => Store.Same(p.IdEmpresa, body.IdEmpresa) && p.Estado == 1).OrderByDescending(p => p.FechaPublicacion);
            body.Promociones = Store.Page(promos, body.PageIndex + extra, size).Select(s.PromoView).ToList();
            return Http.Json(body);
        }

        /// <summary>
        /// Answers of a restaurant's surveys to the questions of one category.
        /// </summary>
        public static List<int> Answers(Store s, IEnumerable<SurveyRecord> surveys, string idCategoria)
        {
            var indexes = s.Preguntas.Select((p, i) => (p, i)).Where(x => Store.Same(x.p.IdCategoriaPregunta, idCategoria)).Select(x => x.i).ToList();
            return surveys.SelectMany(e => indexes.Where(i => i < e.Respuestas.Count).Select(i => e.Respuestas[i])).ToList();
        }

        /// <summary>
        /// Search match: case- and accent-insensitive ("ana mart" finds "Ana Martínez").
        /// </summary>
        static bool Contains(string text, string part) => text != null && Plain(text).Contains(Plain(part.Trim()));

        static string Plain(string text)
        {
            var chars = text.ToLowerInvariant().ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                int accent = "áéíóúüñ".IndexOf(chars[i]);
                chars[i] = accent >= 0 ? "aeiouun"[accent] : chars[i];
            }
            return new string(chars);
        }

        static double Kilometres(double lat1, double lon1, double lat2, double lon2)
        {
            double rad = Math.PI / 180;
            double dLat = (lat2 - lat1) * rad;
            double dLon = (lon2 - lon1) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}

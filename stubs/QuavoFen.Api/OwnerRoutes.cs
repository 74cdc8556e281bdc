// Stand-in for the restaurant API server: routes of a restaurant owner's panel (sign-in, branches,
// charts, employees, and replies to reviews, quick questions and suggestions).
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
    /// Owner routes.
    /// </summary>
    public static class OwnerRoutes
    {
        const int PageSize = 5;

        public static void Map(RouteGroupBuilder api, Store s)
        {
            api.MapPost("/clienteempresa/login", async (HttpRequest req) =>
            {
                var body = await Http.Read<Credentials>(req);
                return s.Run(() =>
                {
                    var r = body == null ? null : s.Restaurantes.FirstOrDefault(x => x.Email != null && Store.Same(x.Email, body.Email?.Trim()) && x.Password == body.Password);
                    return r == null ? Results.Unauthorized() : Http.Json(s.RestaurantView(r));
                });
            });

            api.MapGet("/clienteempresa/getcoments/{idEmpresa}/{page:int}", (string idEmpresa, int page) => s.Run(() =>
                s.Restaurant(idEmpresa) == null ? Results.NotFound() : Http.Json(Store.Page(s.Opiniones.Where(o => Store.Same(o.IdEmpresa, idEmpresa))
                    .OrderByDescending(o => o.FechaOpinion, StringComparer.Ordinal), page, PageSize).Select(s.OpinionView))));
            api.MapGet("/clienteempresa/ReviewsAnonimos/{idEmpresa}/{page:int}", (string idEmpresa, int page) => s.Run(() =>
                s.Restaurant(idEmpresa) == null ? Results.NotFound() : Http.Json(Store.Page(s.OpinionesAnonimas.Where(o => Store.Same(o.idEmpresa, idEmpresa))
                    .OrderByDescending(o => o.fechaOpinion, StringComparer.Ordinal), page, PageSize).Select(s.AnonymousView))));
            api.MapGet("/clienteempresa/RetrievePreguntasRapidas/{idEmpresa}/{page:int}", (string idEmpresa, int page) => s.Run(() =>
                s.Restaurant(idEmpresa) == null ? Results.NotFound() : Http.Json(Store.Page(s.PreguntasRapidas.Where(q => Store.Same(q.idEmpresa, idEmpresa))
                    .OrderByDescending(q => q.fechaPublicacion, StringComparer.Ordinal), page, PageSize).Select(s.QuestionView))));
            api.MapGet("/clienteempresa/RetrieveSugerenciasByEmpresaId/{idEmpresa}/{page:int}", (string idEmpresa, int page) => s.Run(() =>
                s.Restaurant(idEmpresa) == null ? Results.NotFound() : Http.Json(Store.Page(s.Sugerencias.Where(x => Store.Same(x.idEmpresa, idEmpresa))
                    .OrderByDescending(x => x.fechaSugerencia, StringComparer.Ordinal), page, PageSize).Select(s.SuggestionView))));

            api.MapGet("/clienteempresa/getSucursales/{idEmpresa}", (string idEmpresa) => s.Run(() =>
                s.Restaurant(idEmpresa) == null ? Results.NotFound() : Http.Json(s.Restaurantes.Where(r => Store.Same(r.Matriz, idEmpresa))
                    .Select(r => new Sucursal { IdSucursal = r.IdEmpresa, NombreSucursal = r.NombreComercial }))));

            api.MapGet("/clienteempresa/getGraphicSucursal/{idEmpresa}", (string idEmpresa) => s.Run(() =>
            {
                if (s.Restaurant(idEmpresa) == null)
                {
                    return Results.NotFound();
                }
                // The last three months, counted back from the newest month in the store.
                int newest = s.Encuestas.Select(e => e.Fecha.Year * 12 + e.Fecha.Month).DefaultIfEmpty().Max();
                return Http.Json(s.Encuestas.Where(e => Store.Same(e.IdEmpresa, idEmpresa) && e.Respuestas.Count > 0
                        && e.Fecha.Year * 12 + e.Fecha.Month > newest - 3)
                    .GroupBy(e => (e.Fecha.Year, e.Fecha.Month)).OrderBy(g => g.Key)
                    .Select(g => new MRankingAverage { Month = Store.MonthLabel(g.Key.Year, g.Key.Month), Average = Math.Round(g.SelectMany(e => e.Respuestas).Average(), 1) }));
            }));

            api.MapGet("/clienteempresa/getGraphicCategoria/{idEmpresa}", (string idEmpresa) => s.Run(() =>
            {
                if (s.Restaurant(idEmpresa) == null)
                {
                    return Results.NotFound();
                }
                var surveys = s.Encuestas.Where(e => Store.Same(e.IdEmpresa, idEmpresa)).ToList();
                if (surveys.Count == 0)
                {
                    return Http.Json(new List<CalifCategoriaRestaurant>());
                }
                return Http.Json(s.CategoriasPregunta.Select(c =>
                {
                    var bands = GuestRoutes.Answers(s, surveys, c.IdCategoriaPregunta).Select(a => Store.Band(a)).ToList();
                    return new CalifCategoriaRestaurant
                    {
                        Categoria = c.Descripcion,
                        SvgUrl = c.Icono,
                        Rojo = bands.Count(b => b == 0),
                        Naranja = bands.Count(b => b == 1),
                        Amarillo = bands.Count(b => b == 2),
                        Verde = bands.Count(b => b == 3)
                    };
                }));
            }));

            api.MapGet("/clienteempresa/getEmployees/{idEmpresa}", (string idEmpresa) => s.Run(() =>
            {
                if (s.Restaurant(idEmpresa) == null)
                {
                    return Results.NotFound();
                }
                return Http.Json(s.Empleados.Where(e => Store.Same(e.IdEmpresa, idEmpresa)).Select(e =>
                {
                    var ratings = s.Encuestas.Where(x => Store.Same(x.IdEmpleado, e.IdMesero) && x.Respuestas.Count > 0).Select(x => x.Respuestas.Average()).ToList();
                    return new EmployeeM
                    {
                        IdMesero = e.IdMesero,
                        IdEmpresa = e.IdEmpresa,
                        Nombre = e.Nombre,
                        Calificacion = ratings.Count == 0 ? 0 : Math.Round(ratings.Average(), 1),
                        TotalEvaluaciones = ratings.Count
                    };
                }));
            }));

            api.MapGet("/clienteempresa/GetPlanEmpresa/{idEmpresa}", (string idEmpresa) => s.Run(() =>
            {
                var r = s.Restaurant(idEmpresa);
                if (r == null)
                {
                    return Results.NotFound();
                }
                // A branch works under its main restaurant's plan.
                var main = r.Matriz == null ? r : s.Restaurant(r.Matriz) ?? r;
                return Http.Json(main.IdPlan);
            }));

            api.MapPost("/clienteempresa/createEmployee", async (HttpRequest req) =>
            {
                var body = await Http.Read<EmployeeM>(req);
                return s.Run(() =>
                {
                    if (body == null || string.IsNullOrWhiteSpace(body.Nombre))
                    {
                        return Results.BadRequest();
                    }
                    if (s.Restaurant(body.IdEmpresa) == null)
                    {
                        return Results.NotFound();
                    }
                    var employee = new EmployeeM { IdMesero = Store.NewId(), IdEmpresa = s.Restaurant(body.IdEmpresa).IdEmpresa, Nombre = body.Nombre.Trim() };
                    s.Empleados.Add(employee);
                    return Http.Json(employee);
                });
            });

            api.MapPut("/clienteempresa/updateanswer", async (HttpRequest req) =>
            {
                var body = await Http.Read<Opinion>(req);
                return s.Run(() =>
                {
                    var o = body == null ? null : s.FindOpinion(body.IdOpinion);
                    if (o == null)
                    {
                        return Results.NotFound();
                    }
                    if (string.IsNullOrWhiteSpace(body.Respuesta))
                    {
                        return Results.BadRequest();
                    }
                    o.Respuesta = body.Respuesta.Trim();
                    o.fechaRespuesta = Store.Fecha(Store.Now());
                    var r = s.Restaurant(o.IdEmpresa);
                    s.Notify(o.IdCliente, 1, $"{r?.NombreComercial} respondió tu opinión", o.Respuesta, o.IdOpinion, r?.FotoPerfil);
                    return Http.Json(s.OpinionView(o));
                });
            });
            api.MapPut("/clienteempresa/UpdatePreguntaRapida", async (HttpRequest req) =>
            {
                var body = await Http.Read<PreguntaRapida>(req);
                return s.Run(() =>
                {
                    var q = body == null ? null : s.PreguntasRapidas.FirstOrDefault(x => Store.Same(x.idPregunta, body.idPregunta));
                    if (q == null)
                    {
                        return Results.NotFound();
                    }
                    if (string.IsNullOrWhiteSpace(body.respuesta))
                    {
                        return Results.BadRequest();
                    }
                    q.respuesta = body.respuesta.Trim();
                    q.fechaRespuesta = Store.Fecha(Store.Now());
                    var r = s.Restaurant(q.idEmpresa);
                    s.Notify(q.idCliente, 2, $"{r?.NombreComercial} respondió tu pregunta", q.respuesta, q.idPregunta, r?.FotoPerfil);
                    return Http.Json(s.QuestionView(q));
                });
            });
            api.MapPut("/clienteempresa/UpdateSugerencia", async (HttpRequest req) =>
            {
                var body = await Http.Read<Suggestion>(req);
                return s.Run(() =>
                {
                    var x = body == null ? null : s.Sugerencias.FirstOrDefault(y => Store.Same(y.idEmpresasSugerencias, body.idEmpresasSugerencias));
                    if (x == null)
                    {
                        return Results.NotFound();
                    }
                    if (string.IsNullOrWhiteSpace(body.respuesta))
                    {
                        return Results.BadRequest();
                    }
                    x.respuesta = body.respuesta.Trim();
                    x.fechaRespuesta = Store.Fecha(Store.Now());
                    var r = s.Restaurant(x.idEmpresa);
                    s.Notify(x.idCliente, 3, $"{r?.NombreComercial} respondió tu sugerencia", x.respuesta, x.idEmpresasSugerencias, r?.FotoPerfil);
                    return Http.Json(s.SuggestionView(x));
                });
            });
        }
    }
}

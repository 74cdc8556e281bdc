// Stand-in for the restaurant API server: the in-memory store, loaded from seed.json at start,
// and the views that turn its records into the app's models.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using QuavoFen.Models;

namespace QuavoFen.Api
{
    /// <summary>
    /// A restaurant as the store keeps it: the app's model plus its branch owner and catalogue links.
    /// </summary>
    public class RestaurantRecord : Restaurant
    {
        [JsonProperty("matriz")]
        public string Matriz { get; set; }
        [JsonProperty("cocinas")]
        public List<string> Cocinas { get; set; } = new List<string>();
        [JsonProperty("comidas")]
        public List<string> Comidas { get; set; } = new List<string>();
        [JsonProperty("caracteristicas")]
        public List<string> Caracteristicas { get; set; } = new List<string>();
        [JsonProperty("ambientes")]
        public List<string> Ambientes { get; set; } = new List<string>();
    }

    /// <summary>
    /// A restaurant a recommender marked as favourite, or a visit (check-in) of one.
    /// </summary>
    public class ClientPlaceRecord
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("idCliente")]
        public string IdCliente { get; set; }
        [JsonProperty("idEmpresa")]
        public string IdEmpresa { get; set; }
        [JsonProperty("fecha")]
        public DateTime Fecha { get; set; }
    }

    /// <summary>
    /// One answered survey: one answer (1 Rojo, 2 Naranja, 3 Amarillo, 4 or 5 Verde) per question,
    /// in the order of the store's question list.
    /// </summary>
    public class SurveyRecord
    {
        [JsonProperty("idOpinion")]
        public string IdOpinion { get; set; }
        [JsonProperty("idEmpresa")]
        public string IdEmpresa { get; set; }
        [JsonProperty("idCliente")]
        public string IdCliente { get; set; }
        [JsonProperty("idEmpleado")]
        public string IdEmpleado { get; set; }
        [JsonProperty("fecha")]
        public DateTime Fecha { get; set; }
        [JsonProperty("respuestas")]
        public List<int> Respuestas { get; set; } = new List<int>();
    }

    /// <summary>
    /// Everything the server knows, filled from seed.json; every request works on it under one lock.
    /// </summary>
    public class Store
    {
        static readonly string[] Meses = { "enero", "febrero", "marzo", "abril", "mayo", "junio", "julio", "agosto", "septiembre", "octubre", "noviembre", "diciembre" };
        static readonly string[] MesesCortos = { "Ene", "Feb", "Mar", "Abr", "May", "Jun", "Jul", "Ago", "Sep", "Oct", "Nov", "Dic" };

        /// <summary>
        /// Constantes.PlanBasicoId of the app: restaurants on this plan have no employees page.
        /// </summary>
        public const string PlanBasicoId = "f6a2acb0-ea88-4cdd-8633-4de29ac153a4";

        readonly object sync = new object();

        public List<Plan> Planes { get; set; } = new List<Plan>();
        public List<GiroEmpresaM> Giros { get; set; } = new List<GiroEmpresaM>();
        public List<TipoCocina> TiposCocina { get; set; } = new List<TipoCocina>();
        public List<TipoComida> TiposComida { get; set; } = new List<TipoComida>();
        public List<Caracteristica> Caracteristicas { get; set; } = new List<Caracteristica>();
        public List<AmbienteEmpresa> Ambientes { get; set; } = new List<AmbienteEmpresa>();
        public List<Estado> Estados { get; set; } = new List<Estado>();
        public List<Municipio> Municipios { get; set; } = new List<Municipio>();
        public List<CategoriaPregunta> CategoriasPregunta { get; set; } = new List<CategoriaPregunta>();
        public List<Preguntas> Preguntas { get; set; } = new List<Preguntas>();
        public List<RestaurantRecord> Restaurantes { get; set; } = new List<RestaurantRecord>();
        public List<Foto> Fotos { get; set; } = new List<Foto>();
        public List<Promo> Promociones { get; set; } = new List<Promo>();
        public List<EmployeeM> Empleados { get; set; } = new List<EmployeeM>();
        public List<Recommender> Recomendadores { get; set; } = new List<Recommender>();
        public List<Follower> Seguidores { get; set; } = new List<Follower>();
        public List<ClientPlaceRecord> Favoritos { get; set; } = new List<ClientPlaceRecord>();
        public List<ClientPlaceRecord> Visitas { get; set; } = new List<ClientPlaceRecord>();
        public List<CuponCliente> Cupones { get; set; } = new List<CuponCliente>();
        public List<Opinion> Opiniones { get; set; } = new List<Opinion>();
        public List<OpinionAnonima> OpinionesAnonimas { get; set; } = new List<OpinionAnonima>();
        public List<SurveyRecord> Encuestas { get; set; } = new List<SurveyRecord>();
        public List<PreguntaRapida> PreguntasRapidas { get; set; } = new List<PreguntaRapida>();
        public List<Suggestion> Sugerencias { get; set; } = new List<Suggestion>();
        public List<Notificacion> Notificaciones { get; set; } = new List<Notificacion>();
        public List<ComentarioCliente> Comentarios { get; set; } = new List<ComentarioCliente>();

        /// <summary>
        /// A new store filled from the seed file.
        /// </summary>
        public static Store Load(string path)
        {
            var store = new Store();
            JsonConvert.PopulateObject(File.ReadAllText(path), store);
            return store;
        }

        /// <summary>
        /// Runs one request's work while no other request touches the store.
        /// </summary>
        public IResult Run(Func<IResult> work)
        {
            lock (sync)
            {
                return work();
            }
        }

        public static string NewId() => Guid.NewGuid().ToString();

        /// <summary>
        /// The local time to the second, with no offset, like the seed's dates.
        /// </summary>
        public static DateTime Now()
        {
            DateTime now = DateTime.Now;
            return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Unspecified);
        }

        public static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Dates that the app keeps as text (it cuts the first 10 characters for the day).
        /// </summary>
        public static string Fecha(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);

        public static string FechaTexto(DateTime d) => $"{d.Day} de {Meses[d.Month - 1]} de {d.Year}";

        public static string ColorNoti(bool vista) => vista ? "#1da1f2" : "#9f9f9f";

        public static List<T> Page<T>(IEnumerable<T> items, int page, int size) => items.Skip(Math.Max(page, 0) * size).Take(size).ToList();

        /// <summary>
        /// Colour band of a rating: 0 Rojo (under 2), 1 Naranja (under 3), 2 Amarillo (under 4), 3 Verde.
        /// </summary>
        public static int Band(double rating) => rating < 2 ? 0 : rating < 3 ? 1 : rating < 4 ? 2 : 3;

        public static double ParseRating(string text)
        {
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value);
            return value;
        }

        public static string RatingText(double rating) => Math.Round(rating, 1).ToString("0.#", CultureInfo.InvariantCulture);

        public RestaurantRecord Restaurant(string id) => Restaurantes.FirstOrDefault(r => Same(r.IdEmpresa, id));

        public Recommender Client(string id) => Recomendadores.FirstOrDefault(c => Same(c.IdCliente, id));

        public Opinion FindOpinion(string id) => Opiniones.FirstOrDefault(o => Same(o.IdOpinion, id));

        /// <summary>
        /// Every rating a restaurant got: its signed and anonymous opinions.
        /// </summary>
        public List<double> Ratings(string idEmpresa)
        {
            return Opiniones.Where(o => Same(o.IdEmpresa, idEmpresa)).Select(o => o.RankingGeneral)
                .Concat(OpinionesAnonimas.Where(o => Same(o.idEmpresa, idEmpresa)).Select(o => ParseRating(o.RankingGeneral)))
                .ToList();
        }

        public double Ranking(string idEmpresa)
        {
            var ratings = Ratings(idEmpresa);
            return ratings.Count == 0 ? 0 : Math.Round(ratings.Average(), 1);
        }

        /// <summary>
        /// The restaurant as the app reads it: catalogue links, photos, plan, category, ranking and
        /// number of opinions filled in; no password.
        /// </summary>
        public Restaurant RestaurantView(RestaurantRecord r)
        {
            var view = JsonConvert.DeserializeObject<Restaurant>(JsonConvert.SerializeObject(r));
            view.Password = null;
            view.Ranking = Ranking(r.IdEmpresa);
            view.TotalOpiniones = Ratings(r.IdEmpresa).Count.ToString(CultureInfo.InvariantCulture);
            view.EsSucursal = r.Matriz != null;
            view.PrecioInicial = r.PrecioInicial ?? "";
            view.PrecioFinal = r.PrecioFinal ?? "";
            var plan = Planes.FirstOrDefault(p => Same(p.idPlan, r.IdPlan));
            view.Plan = plan == null ? null : new Plan { idPlan = plan.idPlan, nombre = plan.nombre, descripcion = plan.descripcion, costo = plan.costo };
            var giro = Giros.FirstOrDefault(g => Same(g.IdGiroEmpresa, r.IdGiroEmpresa));
            view.GiroEmpresa = giro == null ? null : new GiroEmpresa { idGiroEmpresa = giro.IdGiroEmpresa, descripcion = giro.Descripcion };
            view.Fotos = Fotos.Where(f => Same(f.idEmpresa, r.IdEmpresa)).ToList();
            view.EmpresaTiposCocinas = r.Cocinas.Select(id => TiposCocina.FirstOrDefault(t => Same(t.IdTipoCocina, id))).Where(t => t != null)
                .Select(t => new EmpresaTiposCocina { idEmpresaTiposCocina = r.IdEmpresa + "/" + t.IdTipoCocina, idEmpresa = r.IdEmpresa, idTipoCocina = t.IdTipoCocina, TipoCocina = t }).ToList();
            view.EmpresaTiposComidas = r.Comidas.Select(id => TiposComida.FirstOrDefault(t => Same(t.IdTipoComida, id))).Where(t => t != null)
                .Select(t => new EmpresaTiposComida { idEmpresaTiposComida = r.IdEmpresa + "/" + t.IdTipoComida, idEmpresa = r.IdEmpresa, idTipoComida = t.IdTipoComida, TipoComida = t }).ToList();
            view.EmpresaCaracteristicas = r.Caracteristicas.Select(id => Caracteristicas.FirstOrDefault(c => Same(c.IdCaracteristica, id))).Where(c => c != null)
                .Select(c => new EmpresaCaracteristica { idEmpresaCaracteristicas = r.IdEmpresa + "/" + c.IdCaracteristica, idEmpresa = r.IdEmpresa, idCaracteristica = c.IdCaracteristica, Caracteristica = c }).ToList();
            view.EmpresaAmbientes = r.Ambientes.Select(id => Ambientes.FirstOrDefault(a => Same(a.IdAmbienteEmpresa, id))).Where(a => a != null)
                .Select(a => new EmpresaAmbiente { idEmpresaAmbientes = r.IdEmpresa + "/" + a.IdAmbienteEmpresa, idEmpresa = r.IdEmpresa, idAmbienteEmpresa = a.IdAmbienteEmpresa, AmbienteEmpresa = a }).ToList();
            return view;
        }

        /// <summary>
        /// The recommender as the app reads it: counts and place names filled in; no password.
        /// </summary>
        public Recommender RecommenderView(Recommender c)
        {
            var view = JsonConvert.DeserializeObject<Recommender>(JsonConvert.SerializeObject(c));
            view.Password = null;
            view.TotalOpinions = Opiniones.Count(o => Same(o.IdCliente, c.IdCliente)).ToString(CultureInfo.InvariantCulture);
            view.TotalFotos = Fotos.Count(f => Same(f.idCliente, c.IdCliente)).ToString(CultureInfo.InvariantCulture);
            view.TotalFollowing = Seguidores.Count(f => Same(f.idToFollow, c.IdCliente)).ToString(CultureInfo.InvariantCulture);
            view.totalFollowingSiguiendo = Seguidores.Count(f => Same(f.idFollower, c.IdCliente)).ToString(CultureInfo.InvariantCulture);
            view.NombreEstado = Estados.FirstOrDefault(e => e.IdEstado == c.Estado)?.Nombre;
            view.NombreMunicipio = Municipios.FirstOrDefault(m => m.IdMunicipio == c.Municipio)?.Nombre;
            return view;
        }

        /// <summary>
        /// A signed opinion with its author, restaurant, stars and colour filled in.
        /// </summary>
        public Opinion OpinionView(Opinion o)
        {
            var client = Client(o.IdCliente);
            var restaurant = Restaurant(o.IdEmpresa);
            return new Opinion
            {
                IdOpinion = o.IdOpinion,
                IdCliente = o.IdCliente,
                IdEmpresa = o.IdEmpresa,
                Nombre = client?.Nombre,
                FotoCliente = client?.FotoPerfil,
                NombreRestaurant = restaurant?.NombreComercial,
                FotoRestaurant = restaurant?.FotoPerfil,
                TituloComentario = o.TituloComentario,
                Comentario = o.Comentario,
                Foto = o.Foto,
                FechaOpinion = o.FechaOpinion,
                fechaRespuesta = o.fechaRespuesta,
                RankingGeneral = o.RankingGeneral,
                StarsRanking = Stars(o.RankingGeneral),
                TextColorRanking = TextColor(o.RankingGeneral),
                Respuesta = o.Respuesta
            };
        }

        public OpinionAnonima AnonymousView(OpinionAnonima o)
        {
            double rating = ParseRating(o.RankingGeneral);
            return new OpinionAnonima
            {
                idOpinionAnonima = o.idOpinionAnonima,
                tituloComentario = o.tituloComentario,
                fechaOpinion = o.fechaOpinion,
                comentario = o.comentario,
                idEmpresa = o.idEmpresa,
                foto = o.foto,
                RankingGeneral = o.RankingGeneral,
                StarsRanking = Stars(rating),
                TextColorRanking = TextColor(rating)
            };
        }

        public PreguntaRapida QuestionView(PreguntaRapida q)
        {
            var client = Client(q.idCliente);
            return new PreguntaRapida
            {
                idPregunta = q.idPregunta,
                idCliente = q.idCliente,
                idEmpresa = q.idEmpresa,
                clienteFoto = client?.FotoPerfil,
                clienteNombre = client?.Nombre,
                pregunta = q.pregunta,
                fechaPublicacion = q.fechaPublicacion,
                fechaRespuesta = q.fechaRespuesta,
                respuesta = q.respuesta
            };
        }

        public Suggestion SuggestionView(Suggestion s)
        {
            var client = Client(s.idCliente);
            return new Suggestion
            {
                idEmpresasSugerencias = s.idEmpresasSugerencias,
                idCliente = s.idCliente,
                idEmpresa = s.idEmpresa,
                clienteFoto = client?.FotoPerfil,
                clienteNombre = client?.Nombre,
                descripcion = s.descripcion,
                fechaSugerencia = s.fechaSugerencia,
                fechaRespuesta = s.fechaRespuesta,
                respuesta = s.respuesta
            };
        }

        public Promo PromoView(Promo p)
        {
            var view = JsonConvert.DeserializeObject<Promo>(JsonConvert.SerializeObject(p));
            view.FotoPerfil = Restaurant(p.IdEmpresa)?.FotoPerfil;
            return view;
        }

        static List<Stars> Stars(double rating) => Enumerable.Range(1, Math.Max(0, (int)rating)).Select(i => new Stars { star = i }).ToList();

        static string TextColor(double rating) => rating < 3 ? "#FE2E2E" : rating < 4 ? "#FE9A2E" : "#3e9d52";

        /// <summary>
        /// The name and photo of a recommender or a restaurant, whichever the id names.
        /// </summary>
        public (string Nombre, string Foto) Party(string id)
        {
            var client = Client(id);
            if (client != null)
            {
                return (client.Nombre, client.FotoPerfil);
            }
            var restaurant = Restaurant(id);
            return (restaurant?.NombreComercial, restaurant?.FotoPerfil);
        }

        /// <summary>
        /// Stores a new notification, still to be seen (Vista true, as the app reads it), for a
        /// recommender or a restaurant (idReceptor).
        /// Types: 0 new follower, 1 opinion answered (for a restaurant: new opinion), 2 quick question
        /// (answered / new), 3 suggestion (answered / new), 4 promotion, 5 level or points,
        /// 6 visit, 7 opinion by someone followed. idTipo names the thing it refers to.
        /// </summary>
        public void Notify(string idReceptor, int tipo, string titulo, string descripcion, string idTipo, string fotoPerfil)
        {
            DateTime now = Now();
            Notificaciones.Add(new Notificacion
            {
                IdNotificacion = NewId(),
                idReceptor = idReceptor,
                TipoNotificacion = tipo,
                Titulo = titulo,
                Descripcion = descripcion,
                idTipo = idTipo,
                FotoPerfil = fotoPerfil,
                fechaNotificacion = now,
                FechaTexto = FechaTexto(now),
                Vista = true,
                ColorNoti = ColorNoti(true)
            });
        }

        /// <summary>
        /// Monthly label for the charts, e.g. "Nov 2026".
        /// </summary>
        public static string MonthLabel(int year, int month) => $"{MesesCortos[month - 1]} {year}";
    }
}

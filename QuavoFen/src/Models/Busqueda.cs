/*
 * Plain data filled from a search reply. A hit fills either the restaurant fields or the
 * Recommender-prefixed ones, and the fields of the other kind stay at their defaults.
 */
namespace QuavoFen.Models
{
    /// <summary>
    /// A search hit: a restaurant (idEmpresa set) or a recommender (idCliente set).
    /// </summary>
    public class Busqueda
    {
        public string idEmpresa { get; set; }
        public string idCliente { get; set; }
        public double ranking { get; set; }
        public string nombreComercial { get; set; }
        public string direccion { get; set; }
        public string fotoPerfil { get; set; }
        public string RecommenderNombre { get; set; }
        public string RecommenderMunicipioNombre { get; set; }
        public string RecommenderEstadoNombre { get; set; }
        public string RecommenderfotoPerfil { get; set; }
        /// <summary>
        /// These are two independent display switches that are set outside this class; nothing here
        /// ties them to the kind of hit.
        /// </summary>
        public bool RankingVisible { get; set; }
        public bool StarsVisible { get; set; }
    }
}

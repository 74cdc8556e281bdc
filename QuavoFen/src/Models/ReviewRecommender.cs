/*
 * Plain data for one review: ids and texts, including Respuesta, as strings and Calificacion as a
 * double.
 */
namespace QuavoFen.Models
{
    public class ReviewRecommender
    {
        public string IdOpinion { get; set; }
        public string NombreRestaurante { get; set; }
        public string Titulo { get; set; }
        public string Descripcion { get; set; }
        public string Respuesta { get; set; }
        public double Calificacion { get; set; }
    }
}

/*
 * Holds survey and company check flags with company, user and opinion ids, all bound by property
 * name.
 */
namespace QuavoFen.Models
{
    public class CheckSurvey
    {
        public bool encuesta { get; set; }
        public bool validEmpresa { get; set; }
        public string idEmpresa { get; set; }
        public string idUsuario { get; set; }
        public string idOpinion { get; set; }
    }
}

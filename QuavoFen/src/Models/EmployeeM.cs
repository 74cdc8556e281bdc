/*
 * Holds an id, company id, name, a fractional rating and a count of evaluations.
 */
namespace QuavoFen.Models
{
    public class EmployeeM
    {
        public string IdMesero { get; set; }
        public string IdEmpresa { get; set; }
        public string Nombre { get; set; }
        public double Calificacion { get; set; }
        public int TotalEvaluaciones { get; set; }
    }
}

namespace QuavoFen.Models
{
    /// <summary>
    /// Share of a restaurant's ratings in each colour band, as percentages.
    /// </summary>
    public class CalificacionRespuesta
    {
        public int Verde { get; set; }
        public int Amarillo { get; set; }
        public int Naranja { get; set; }
        public int Rojo { get; set; }
    }
}

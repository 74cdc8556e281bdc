using Microcharts;

namespace QuavoFen.Models
{
    /// <summary>
    /// Counts of red, orange, yellow and green answers for one rating category.
    /// </summary>
    public class CalifCategoriaRestaurant
    {
        public string Categoria { get; set; }
        public string SvgUrl { get; set; }
        public int Rojo { get; set; }
        public int Naranja { get; set; }
        public int Amarillo { get; set; }
        public int Verde { get; set; }
        public BarChart CategoryChart { get; set; }
    }
}

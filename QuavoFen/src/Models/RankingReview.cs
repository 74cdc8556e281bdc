/*
 * Pairs a name with a Microcharts LineChart for ranking display.
 */
using Microcharts;
namespace QuavoFen.Models
{
    public class RankingReview
    {
        public string Nombre { get; set; }
        public LineChart RankingChart { get; set; }
    }
}

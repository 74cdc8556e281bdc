/*
 * Pairs a month label with a double average.
 */
namespace QuavoFen.Models
{
    public class MRankingAverage
    {
        public string Month { get; set; }
        public double Average { get; set; }
    }
}

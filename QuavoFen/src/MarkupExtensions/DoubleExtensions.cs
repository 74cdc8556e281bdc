/*
 * Clamps a double into the range min to max. For example, 7.5.Clamp(0, 5) gives 5 and
 * -2.0.Clamp(0, 5) gives 0.
 */
using System;

namespace QuavoFen.MarkupExtensions
{
    public static class DoubleExtensions
    {
        public static double Clamp(this double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}

// Stand-in for the Microcharts package: the chart models the app fills (entries with
// labels, values and colours; line and bar charts). Nothing is drawn: the device stand-in
// prints a chart's entries.
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    /// <summary>
    /// One value of a chart, with its label, the text shown for the value and its colour.
    /// </summary>
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; } = SKColors.Black;
    }

    /// <summary>
    /// The name a chart entry had before Microcharts 0.9.
    /// </summary>
    public class Entry : ChartEntry
    {
        public Entry(float value)
            : base(value)
        {
        }
    }

    /// <summary>
    /// A chart: its entries and the scale they are shown on.
    /// </summary>
    public abstract class Chart
    {
        private IEnumerable<ChartEntry> entries = new ChartEntry[0];
        private float? maxValue;
        private float? minValue;

        /// <summary>
        /// The entries; any collection of ChartEntry or Entry (arrays, lists,
        /// ObservableCollection) is taken as it is.
        /// </summary>
        public IEnumerable<ChartEntry> Entries
        {
            get { return entries; }
            set { entries = value ?? new ChartEntry[0]; }
        }

        /// <summary>
        /// The top of the scale; unless set, the largest entry value (at least 0).
        /// </summary>
        public float MaxValue
        {
            get { return maxValue ?? Entries.Select(e => e.Value).Concat(new[] { 0f }).Max(); }
            set { maxValue = value; }
        }

        /// <summary>
        /// The bottom of the scale; unless set, the smallest entry value (at most 0).
        /// </summary>
        public float MinValue
        {
            get { return minValue ?? Entries.Select(e => e.Value).Concat(new[] { 0f }).Min(); }
            set { minValue = value; }
        }

        public float LabelTextSize { get; set; } = 16;
    }

    /// <summary>
    /// How the points of a line chart are joined.
    /// </summary>
    public enum LineMode
    {
        None,
        Straight,
        Spline,
    }

    /// <summary>
    /// How the points of a line chart are marked.
    /// </summary>
    public enum PointMode
    {
        None,
        Circle,
        Square,
    }

    /// <summary>
    /// A chart drawing its entries as a line.
    /// </summary>
    public class LineChart : Chart
    {
        public LineMode LineMode { get; set; } = LineMode.Spline;

        public float LineSize { get; set; } = 3;

        public PointMode PointMode { get; set; } = PointMode.Circle;
    }

    /// <summary>
    /// A chart drawing its entries as bars.
    /// </summary>
    public class BarChart : Chart
    {
    }
}

// Stand-in for the Microcharts package: the chart models the app fills (entries with
// labels, values and colours; line and bar charts). Nothing is drawn: the device stand-in
// prints a chart's entries.
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    /// <summary>
    /// One value of a chart, with its label, the text shown for the value and its colour.
    /// </summary>
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; }
    }

    /// <summary>
    /// A chart: its entries and the scale they are shown on.
    /// </summary>
    public abstract class Chart
    {
        /// <summary>
        /// The entries, taken as they are (arrays, lists, ObservableCollection).
        /// </summary>
        public IEnumerable<Entry> Entries { get; set; }

        /// <summary>
        /// The top of the scale.
        /// </summary>
        public float MaxValue { get; set; }

        public float LabelTextSize { get; set; }
    }

    /// <summary>
    /// How the points of a line chart are joined.
    /// </summary>
    public enum LineMode
    {
        Straight,
    }

    /// <summary>
    /// How the points of a line chart are marked.
    /// </summary>
    public enum PointMode
    {
        None,
    }

    /// <summary>
    /// A chart drawing its entries as a line.
    /// </summary>
    public class LineChart : Chart
    {
        public LineMode LineMode { get; set; }

        public float LineSize { get; set; }

        public PointMode PointMode { get; set; }
    }

    /// <summary>
    /// A chart drawing its entries as bars.
    /// </summary>
    public class BarChart : Chart
    {
    }
}

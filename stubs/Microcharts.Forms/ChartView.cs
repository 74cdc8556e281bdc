// Stand-in for the Microcharts.Forms package: the view that shows a Microcharts chart.
// Nothing is drawn; the device stand-in prints the chart's entries.
using Xamarin.Forms;

namespace Microcharts.Forms
{
    /// <summary>
    /// A view showing one chart.
    /// </summary>
    public class ChartView : View
    {
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView));

        public Chart Chart
        {
            get { return (Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }
    }
}

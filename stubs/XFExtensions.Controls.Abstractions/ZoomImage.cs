// Stand-in for the XFExtensions.Controls package: an image the user can zoom and pan.
// Nothing is drawn; it is an Image with the zoom settings.
using Xamarin.Forms;

namespace XFExtensions.Controls.Abstractions
{
    /// <summary>
    /// An image that can be zoomed up to MaxZoom and scrolled.
    /// </summary>
    public class ZoomImage : Image
    {
        public static readonly BindableProperty ZoomEnabledProperty =
            BindableProperty.Create(nameof(ZoomEnabled), typeof(bool), typeof(ZoomImage), true);

        public static readonly BindableProperty ScrollEnabledProperty =
            BindableProperty.Create(nameof(ScrollEnabled), typeof(bool), typeof(ZoomImage), true);

        public static readonly BindableProperty MaxZoomProperty =
            BindableProperty.Create(nameof(MaxZoom), typeof(double), typeof(ZoomImage), 4.0);

        public bool ZoomEnabled
        {
            get { return (bool)GetValue(ZoomEnabledProperty); }
            set { SetValue(ZoomEnabledProperty, value); }
        }

        public bool ScrollEnabled
        {
            get { return (bool)GetValue(ScrollEnabledProperty); }
            set { SetValue(ScrollEnabledProperty, value); }
        }

        public double MaxZoom
        {
            get { return (double)GetValue(MaxZoomProperty); }
            set { SetValue(MaxZoomProperty, value); }
        }
    }
}

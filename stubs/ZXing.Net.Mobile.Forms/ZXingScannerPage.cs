// Stand-in for the ZXing.Net.Mobile.Forms package: the camera page that reads QR codes.
// There is no camera: the page says it is scanning, and the device stand-in hands it what
// the camera reads (its `scan TEXT` command) through RaiseScanResult.
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>
    /// A full-screen camera page raising OnScanResult for each code it reads while scanning.
    /// </summary>
    public class ZXingScannerPage : ContentPage
    {
        public ZXingScannerPage()
        {
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = "[camera] scanning: type scan TEXT",
                        HorizontalTextAlignment = TextAlignment.Center,
                    },
                },
            };
        }

        /// <summary>
        /// The handler of a read code.
        /// </summary>
        public delegate void ScanResultDelegate(Result result);

        /// <summary>
        /// Raised for each code read while IsScanning is true.
        /// </summary>
        public event ScanResultDelegate OnScanResult;

        /// <summary>
        /// Whether read codes are reported; true from the start.
        /// </summary>
        public bool IsScanning { get; set; } = true;

        /// <summary>
        /// The device's hook: the camera read a code. Ignored while not scanning.
        /// </summary>
        public void RaiseScanResult(Result result)
        {
            if (IsScanning)
            {
                OnScanResult?.Invoke(result);
            }
        }
    }
}

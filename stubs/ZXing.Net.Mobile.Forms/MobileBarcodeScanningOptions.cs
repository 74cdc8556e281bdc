// Stand-in for the ZXing.Net.Mobile package's scanning options (namespace ZXing.Mobile,
// which the app imports): which barcode formats the camera looks for.
using System.Collections.Generic;

namespace ZXing.Mobile
{
    /// <summary>
    /// Options for a scan: the formats to read (empty means all).
    /// </summary>
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }
}

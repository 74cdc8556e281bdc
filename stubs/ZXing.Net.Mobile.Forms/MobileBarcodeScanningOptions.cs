// Stand-in for the ZXing.Net.Mobile package's scanning options (namespace ZXing.Mobile,
// which the app imports; nothing sets options, so the camera reads every format).
namespace ZXing.Mobile
{
    /// <summary>
    /// Options for a scan.
    /// </summary>
    public class MobileBarcodeScanningOptions
    {
    }
}

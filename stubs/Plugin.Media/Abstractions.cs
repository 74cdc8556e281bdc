// Stand-in for the Plugin.Media package (Xam.Plugin.Media): the photo picker's interface,
// its options and the picked file.
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// The device's photo picker.
    /// </summary>
    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }

        Task<bool> Initialize();

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }

    /// <summary>
    /// How a picked photo is to be stored and scaled.
    /// </summary>
    public class PickMediaOptions
    {
        public bool SaveMetaData { get; set; }

        public int CompressionQuality { get; set; }

        public bool RotateImage { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public int? MaxHeightWidth { get; set; }
    }

    /// <summary>
    /// The size a picked photo is scaled to.
    /// </summary>
    public enum PhotoSize
    {
        MaxWidthHeight,
    }

    /// <summary>
    /// A picked photo: its path and its bytes.
    /// </summary>
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>
        /// Opens the photo for reading; each call gives a new stream.
        /// </summary>
        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }
}

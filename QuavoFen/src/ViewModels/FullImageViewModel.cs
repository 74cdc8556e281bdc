/*
 * Holds one image address for a full-size view; SetValue raises the change, so a bound image
 * follows whenever ImageUrl is set.
 */
namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Shows one image full size.
    /// </summary>
    public class FullImageViewModel : BaseViewModel
    {
        private string _imageUrl;
        public string ImageUrl
        {
            get { return _imageUrl; }
            set { SetValue(ref _imageUrl, value); }
        }

        public FullImageViewModel(string imageUrl)
        {
            ImageUrl = imageUrl;
        }
    }
}

/*
 * Downloads a list of photo entries once, from the URL given to the constructor, and keeps an
 * index into it. ShowImage publishes the entry at that index as the shown address and name. The
 * next and previous commands move the index one step within the list bounds. The constructor flag
 * only changes the caption placed before the name.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Models;
using QuavoFen.Services;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Pages one photo at a time through the photos listed at the URL it is given: a restaurant's
    /// photos, or a recommender's own (esUsuario).
    /// </summary>
    public class GalleryViewModel : BaseViewModel
    {
        #region Atributos
        private string _imageShowing;
        private string _imageNameFrom;
        private string _imageNameUser;
        private bool _isRunning;
        private bool _isEnabled;
        private bool _isEmptyVisible;
        private bool _isVisible;
        /// <summary>
        /// Starts at 0, so the first photo shows after loading; it stays between 0 and Count - 1.
        /// </summary>
        private int index;
        private bool esUsuario;
        /// <summary>
        /// Starts empty, so the commands do nothing before the load finishes; Next compares against
        /// Count - 1, which is -1 then.
        /// </summary>
        private ObservableCollection<Images> images = new ObservableCollection<Images>();
        private ApiServices apiServices = new ApiServices();
        #endregion

        #region Propiedades
        public string ImageShowing
        {
            get { return _imageShowing; }
            set { SetValue(ref _imageShowing, value); }
        }
        public string ImageNameFrom
        {
            get { return _imageNameFrom; }
            set { SetValue(ref _imageNameFrom, value); }
        }
        public string ImageNameUser
        {
            get { return _imageNameUser; }
            set { SetValue(ref _imageNameUser, value); }
        }
        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetValue(ref _isRunning, value); }
        }
        /// <summary>
        /// Shows the arrows; true when there is more than one photo.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetValue(ref _isEnabled, value); }
        }
        public bool IsEmptyVisible
        {
            get { return _isEmptyVisible; }
            set { SetValue(ref _isEmptyVisible, value); }
        }
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetValue(ref _isVisible, value); }
        }
        #endregion

        #region Constructor
        public GalleryViewModel(string fullUrl, bool esUsuario)
        {
            this.esUsuario = esUsuario;
            LoadImages(fullUrl);
        }
        #endregion

        #region Metodos
        private async void LoadImages(string fullUrl)
        {
            IsRunning = true;
            images = await apiServices.GetList<Images>(fullUrl);
            IsRunning = false;
            // With no photos nothing is shown, and IsEnabled keeps its default false, so the
            // arrows stay hidden.
            if (images.Count == 0)
            {
                IsEmptyVisible = true;
                IsVisible = true;
                return;
            }
            IsEnabled = images.Count > 1;
            ShowImage();
        }

        /// <summary>
        /// Shows the photo at index with whose it is, and bounces the name strip.
        /// </summary>
        private void ShowImage()
        {
            ImageShowing = images[index].Url;
            // Gives "Foto de" or "Foto en", which the page shows before the entry's Nombre.
            ImageNameFrom = esUsuario ? "Foto de" : "Foto en";
            ImageNameUser = images[index].Nombre;
            // Sent after the new values are set, so subscribers react to the photo now showing.
            MessagingCenter.Send(this, AppSettings.Bounce);
        }
        #endregion

        #region Comandos
        public ICommand NextCommand => new RelayCommand(Next);
        private void Next()
        {
            // There is no wrap-around: with 3 photos and index 2, Next does nothing, and Previus
            // likewise stops at index 0.
            if (index < images.Count - 1)
            {
                index++;
                ShowImage();
            }
        }

        public ICommand PreviusCommand => new RelayCommand(Previus);
        private void Previus()
        {
            if (index > 0)
            {
                index--;
                ShowImage();
            }
        }
        #endregion
    }
}

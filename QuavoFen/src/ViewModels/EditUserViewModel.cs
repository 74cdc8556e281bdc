/*
 * Copies a recommender's profile into editable properties and lets the user swap the photo by
 * uploading a picked image to Firebase Storage. On save it writes every edited value back onto the
 * same Recommender object before a PUT to the server. The sex and the two yes/no choices are
 * picker items matched from the stored strings. State and municipality come from Settings, which
 * other pages fill while this one is open.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Firebase.Storage;
using GalaSoft.MvvmLight.Command;
using Plugin.Media;
using Plugin.Media.Abstractions;
using QuavoFen.Helpers;
using QuavoFen.Models;
using QuavoFen.Services;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Backs the edition of the signed-in recommender's profile; "Aceptar" stores every field on
    /// the server, the photo is picked on the device and kept in the file store.
    /// </summary>
    public class EditUserViewModel : BaseViewModel
    {
        #region Atributos
        string _fotoPerfil;
        bool _isEnabled;
        bool _isRunning;

        /// <summary>
        /// Passed as the Firebase Storage bucket name; the child folder and the extension below
        /// make up each uploaded file's path.
        /// </summary>
        readonly string ProfileImageStorage = "HelpMeStorage";
        readonly string ProfileImageStorageChild = "ProfilePicture";
        readonly string ProfileImageExtension = "jpg";

        Recommender recommender;
        ApiServices apiServices = new ApiServices();
        PageService pageService = new PageService();
        #endregion

        #region Propiedades
        public string Email { get; set; }
        public string Nombre { get; set; }
        public string Password { get; set; }
        public DateTime FechaNacimiento { get; set; }
        public DateTime FechaBoda { get; set; }
        public string NombreEstado { get; set; }
        public string NombreMunicipio { get; set; }

        public string FotoPerfil
        {
            get { return _fotoPerfil; }
            set { SetValue(ref _fotoPerfil, value); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetValue(ref _isEnabled, value); }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetValue(ref _isRunning, value); }
        }

        /// <summary>
        /// The stored Sexo string must equal one of these descriptions for it to be preselected.
        /// </summary>
        public ObservableCollection<Sexo> Sexos { get; set; } = new ObservableCollection<Sexo>
        {
            new Sexo { Descripcion = "Hombre" },
            new Sexo { Descripcion = "Mujer" }
        };
        /// <summary>
        /// SiNo builds a new collection on each call, so Soltero and Hijos hold separate item
        /// objects.
        /// </summary>
        public ObservableCollection<Confirmacion> Soltero { get; set; } = SiNo();
        public ObservableCollection<Confirmacion> Hijos { get; set; } = SiNo();

        public Sexo SelectSexo { get; set; }
        public Confirmacion SelectSoltero { get; set; }
        public Confirmacion SelectHijo { get; set; }
        #endregion

        #region Constructor
        public EditUserViewModel(Recommender recommender)
        {
            this.recommender = recommender;
            Email = recommender.Email;
            Nombre = recommender.Nombre;
            Password = recommender.Password;
            FotoPerfil = recommender.FotoPerfil;
            FechaNacimiento = recommender.FechaNacimiento;
            FechaBoda = recommender.FechaBoda;
            NombreEstado = recommender.NombreEstado;
            NombreMunicipio = recommender.NombreMunicipio;
            // A stored value with no matching item leaves the selection null, and UpdateProfile
            // then writes null back for that field.
            SelectSexo = Sexos.FirstOrDefault(s => s.Descripcion == recommender.Sexo);
            SelectSoltero = Soltero.FirstOrDefault(c => c.ConfirmacionId == recommender.Soltero);
            SelectHijo = Hijos.FirstOrDefault(c => c.ConfirmacionId == recommender.Hijos);
            // Only a state and municipality picked during this edit are shown and saved.
            Settings.StoreEstadoId = Settings.StoreEstadoNombre = string.Empty;
            Settings.StoreMunicipioId = Settings.StoreMunicipioNombre = string.Empty;
            IsEnabled = true;
        }
        #endregion

        #region Metodos
        private static ObservableCollection<Confirmacion> SiNo()
        {
            return new ObservableCollection<Confirmacion>
            {
                new Confirmacion { ConfirmacionId = "Si" },
                new Confirmacion { ConfirmacionId = "No" }
            };
        }
        #endregion

        #region Comandos
        public ICommand ChangePhotoCommand => new RelayCommand(ChangePhoto);

        /// <summary>
        /// Picks a photo on the device and uploads it; the address the store gives back becomes
        /// the profile photo.
        /// </summary>
        private async void ChangePhoto()
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await pageService.ShowDialogMessage("Photos not Supported", ":( Permission not granted to photos.");
                return;
            }
            // Pictures come back recompressed at quality 40 and resized so neither side exceeds
            // 800 pixels; a null file means nothing was picked.
            var file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
            {
                SaveMetaData = false,
                CompressionQuality = 40,
                RotateImage = false,
                PhotoSize = PhotoSize.MaxWidthHeight,
                MaxHeightWidth = 800
            });
            if (file == null)
                return;
            IsRunning = true;
            Stream imageStream = file.GetStream();
            FirebaseStorageReference profilePictures = new FirebaseStorage(ProfileImageStorage).Child(ProfileImageStorageChild);
            // The name joins the folder name, the day of the month and the current millisecond; on
            // day 7 at millisecond 42 it is ProfilePicture742.jpg.
            var fileName = ProfileImageStorageChild + DateTime.Now.Day + DateTime.Now.Millisecond.ToString() + "." + ProfileImageExtension;

            // The upload starts here; awaiting the task inside the try gives either the download
            // URL or the exception.
            var task = profilePictures.Child(fileName)
                .PutAsync(imageStream);
            try
            {
                string result = await task;
                // Only the bound property changes here; the server sees the new photo when
                // UpdateProfile copies FotoPerfil into the recommender and sends it.
                FotoPerfil = result;
            }
            catch (Exception ex)
            {
                // On failure FotoPerfil keeps its previous address, and the exception text is
                // shown as is.
                await pageService.ShowDialogMessage("Fail", ex.ToString());
            }
            IsRunning = false;
        }

        public ICommand CountryCommand => new RelayCommand(Country);

        /// <summary>
        /// Only raises AppSettings.SetCountryBounce with this view model as the sender; whatever
        /// follows is up to its subscribers.
        /// </summary>
        private void Country()
        {
            MessagingCenter.Send(this, AppSettings.SetCountryBounce);
        }

        public ICommand UpdateProfileCommand => new RelayCommand(UpdateProfile);

        /// <summary>
        /// Stores the profile; an empty name is refused before anything is sent.
        /// </summary>
        private async void UpdateProfile()
        {
            // IsNullOrEmpty lets a name made only of spaces through this check.
            if (string.IsNullOrEmpty(Nombre))
            {
                await pageService.ShowDialogMessage("Alto", "Debes de escribir tu nombre");
                return;
            }

            IsRunning = true;
            IsEnabled = false;

            // The fields are written onto the recommender passed in before the request, so they
            // stay on that object whatever the server answers.
            recommender.Nombre = Nombre;
            recommender.Password = Password;
            recommender.FotoPerfil = FotoPerfil;
            recommender.FechaNacimiento = FechaNacimiento;
            recommender.FechaBoda = FechaBoda;
            // Null-conditional access sends null for any picker left without a selection.
            recommender.Sexo = SelectSexo?.Descripcion;
            recommender.Soltero = SelectSoltero?.ConfirmacionId;
            recommender.Hijos = SelectHijo?.ConfirmacionId;
            // The state and municipality chosen on StatePage and MunicipioPage wait in Settings.
            if (!string.IsNullOrEmpty(Settings.StoreMunicipioId))
            {
                // Settings keeps the ids as strings, so they are parsed to ints for the model; the
                // matching names are copied alongside them.
                recommender.Estado = Convert.ToInt32(Settings.StoreEstadoId);
                recommender.NombreEstado = Settings.StoreEstadoNombre;
                recommender.Municipio = Convert.ToInt32(Settings.StoreMunicipioId);
                recommender.NombreMunicipio = Settings.StoreMunicipioNombre;
            }

            var result = await apiServices.Put(recommender, "/cliente/update");

            IsRunning = false;
            IsEnabled = true;
            // A null result covers any failed PUT; the page then stays open with the edits in
            // place.
            if (result != null)
            {
                // A new password must sign the user in on the next start and home reload.
                if (!string.IsNullOrEmpty(Password))
                {
                    Settings.StoreUserPassword = Password;
                }
                await pageService.ShowDialogMessage("Listo", "Tu perfil se ha actualizado");
                await pageService.PopAsync();
            }
            else
            {
                await pageService.ShowDialogMessage("error", "parece que hay un error");
            }
        }

        public ICommand BackCommand => new RelayCommand(Back);

        /// <summary>
        /// Leaves without saving; the recommender object is untouched unless UpdateProfile already
        /// ran.
        /// </summary>
        private async void Back()
        {
            await pageService.PopAsync();
        }
        #endregion
    }
}

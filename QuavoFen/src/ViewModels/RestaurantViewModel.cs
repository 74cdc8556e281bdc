/*
 * Loads one company's profile from the API and exposes it as bindable properties for a restaurant
 * page, then lets the user act on it through commands. The constructor starts LoadRestaurantInfo.
 * After a connection check, that method fetches the profile and fills the text, photo and list
 * properties. It then verifies the favourite status and fetches the colour ratings and the rating
 * summary, awaiting each request before the next. The shared clienteRestaurant object carries the
 * user id, the company id and the current favourite flag from that load into AddFavorites and
 * Checkin. The other commands either place a view model on the MainViewModel singleton and push a
 * page, send a MessagingCenter message for the view to handle, or hand the stored coordinates to
 * the external maps plugin.
 */
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using Plugin.ExternalMaps;
using Plugin.ExternalMaps.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// All data arrives asynchronously after construction, so every bound property starts at its
    /// default and changes as each answer comes in.
    /// </summary>
    public class RestaurantViewModel : BaseViewModel
    {

        #region Atributos

        /// <summary>
        /// Fractions for the four colour ratings. They stay 0 when the ranking request returns
        /// nothing.
        /// </summary>
        private double _verde;
        private double _amarillo;
        private double _naranja;
        private double _rojo;
        /// <summary>
        /// The same four ratings as the raw server numbers, in text form.
        /// </summary>
        private string _califVerde;
        private string _califAmarillo;
        private string _califNaranja;
        private string _califRojo;
        private string _mapSource;
        /// <summary>
        /// Drives the spinner on the favourite control. It runs from the start of the load until
        /// the favourite check answers, and again during each favourite change.
        /// </summary>
        private bool _isHeartRunning;
        private string _favoriteName;
        /// <summary>
        /// True only while the company is known to be one of the user's favourites.
        /// </summary>
        private bool _isHeartVisible;
        private bool _isRunning;
        private bool _isImageVisible;
        /// <summary>
        /// Set only when the profile has a photo list that is empty. A missing list sets neither
        /// this nor IsImageVisible.
        /// </summary>
        private bool _isImageTextShowing;
        /// <summary>
        /// Turned on once the profile has loaded, and turned off while a check-in request runs.
        /// </summary>
        private bool _isEnabled;
        private string _companyName;
        private string _companyPhoto;
        private string _companyDescription;
        private string _companyCategory;
        private string _companyPrice;
        private string _companyAddress;
        private string _companyPhone;
        private string _companyWeb;
        private string _companyRanking;
        /// <summary>
        /// Heights for the four lists, computed in LoadRestaurantInfo from item counts. Each stays
        /// 0 when its list is missing or empty.
        /// </summary>
        private int _heightListViewFood;
        private int _heightListViewMeal;
        private int _heightListCaract;
        private int _heightListAtmos;

        /// <summary>
        /// Created in the constructor before the load that uses them starts.
        /// </summary>
        private PageService pageService;
        private ApiServices apiServices;

        /// <summary>
        /// The whole profile, kept for the suggestion and question pages. It is null until the
        /// profile has loaded.
        /// </summary>
        public Restaurant restaurante;
        #endregion
        #region Propiedades
        public double Verde
        {
            get { return _verde; }
            set { SetValue(ref _verde, value); }
        }
        public double Amarillo
        {
            get { return _amarillo; }
            set { SetValue(ref _amarillo, value); }
        }
        public double Naranja
        {
            get { return _naranja; }
            set { SetValue(ref _naranja, value); }
        }


        public double Rojo
        {
            get { return _rojo; }
            set { SetValue(ref _rojo, value); }
        }

        public string CalifVerde
        {
            get { return _califVerde; }
            set { SetValue(ref _califVerde, value); }
        }

        public string CalifAmarillo
        {
            get { return _califAmarillo; }
            set { SetValue(ref _califAmarillo, value); }
        }
        public string CalifNaranja
        {
            get { return _califNaranja; }
            set { SetValue(ref _califNaranja, value); }
        }

        public string CalifRojo
        {
            get { return _califRojo; }
            set { SetValue(ref _califRojo, value); }
        }


        public string MapSource
        {
            get { return _mapSource; }
            set { SetValue(ref _mapSource, value); }
        }

        public bool IsHeartRunning
        {
            get { return _isHeartRunning; }
            set { SetValue(ref _isHeartRunning, value); }
        }
        public string FavoriteName
        {
            get { return _favoriteName; }
            set { SetValue(ref _favoriteName, value); }
        }

        public bool IsHeartVisible
        {
            get { return _isHeartVisible; }
            set { SetValue(ref _isHeartVisible, value); }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetValue(ref _isRunning, value); }
        }

        public bool IsImageVisible
        {
            get { return _isImageVisible; }
            set { SetValue(ref _isImageVisible, value); }
        }

        public bool IsImageTextShowing
        {
            get { return _isImageTextShowing; }
            set { SetValue(ref _isImageTextShowing, value); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetValue(ref _isEnabled, value); }
        }

        /// <summary>
        /// Set from the loaded profile. Comments, gallery and favourites all key on this id, so
        /// before the load they receive null.
        /// </summary>
        public string CompanyId { get; set; }
        public string oneSignalId { get; set; }
        /// <summary>
        /// Filled from the rating summary request by appending. It is never cleared, which is fine
        /// because the load runs once per instance.
        /// </summary>
        public ObservableCollection<ResumenCalificacion> ResumenCalificacion { get; set; } = new ObservableCollection<ResumenCalificacion>();

        /// <summary>
        /// Gets one entry per non-null photo in the profile. Only the photo URL is copied.
        /// </summary>
        public ObservableCollection<Foto> RestaurantImages { get; set; } = new ObservableCollection<Foto>();
        public string CompanyName
        {
            get { return _companyName; }
            set { SetValue(ref _companyName, value); }
        }

        public string CompanyPhoto
        {
            get { return _companyPhoto; }
            set { SetValue(ref _companyPhoto, value); }
        }
        public string CompanyDescription
        {
            get { return _companyDescription; }
            set { SetValue(ref _companyDescription, value); }
        }

        public string CompanyCategory
        {
            get { return _companyCategory; }
            set { SetValue(ref _companyCategory, value); }
        }

        public string CompanyPrice
        {
            get { return _companyPrice; }
            set { SetValue(ref _companyPrice, value); }
        }

        public string CompanyAddress
        {
            get { return _companyAddress; }
            set { SetValue(ref _companyAddress, value); }
        }

        public string CompanyPhone
        {
            get { return _companyPhone; }
            set { SetValue(ref _companyPhone, value); }
        }

        public string CompanyWebPage
        {
            get { return _companyWeb; }
            set { SetValue(ref _companyWeb, value); }
        }

        public string CompanyRanking
        {
            get { return _companyRanking; }
            set { SetValue(ref _companyRanking, value); }
        }

        public int HeightListViewFood
        {
            get { return _heightListViewFood; }
            set { SetValue(ref _heightListViewFood, value); }
        }

        /// <summary>
        /// Created here so the load can add items to this same instance, which the view is already
        /// bound to.
        /// </summary>
        private ObservableCollection<TipoCocina> _foodType = new ObservableCollection<TipoCocina>();
        public ObservableCollection<TipoCocina> FoodType
        {
            get { return _foodType; }
            set { SetValue(ref _foodType, value); }
        }

        public int HeightListViewMeal
        {
            get { return _heightListViewMeal; }
            set { SetValue(ref _heightListViewMeal, value); }
        }
        private ObservableCollection<TipoComida> _mealType = new ObservableCollection<TipoComida>();
        public ObservableCollection<TipoComida> MealType
        {
            get { return _mealType; }
            set { SetValue(ref _mealType, value); }
        }

        public int HeightListCaract
        {
            get { return _heightListCaract; }
            set { SetValue(ref _heightListCaract, value); }
        }

        private ObservableCollection<Caracteristica> _companyCaracteristics = new ObservableCollection<Caracteristica>();
        public ObservableCollection<Caracteristica> CompanyCaracteristics
        {
            get { return _companyCaracteristics; }
            set { SetValue(ref _companyCaracteristics, value); }
        }

        public int HeightListAtmos
        {
            get { return _heightListAtmos; }
            set { SetValue(ref _heightListAtmos, value); }
        }

        private ObservableCollection<AmbienteEmpresa> _companyAtmosphere = new ObservableCollection<AmbienteEmpresa>();
        public ObservableCollection<AmbienteEmpresa> CompanyAtmosphere
        {
            get { return _companyAtmosphere; }
            set { SetValue(ref _companyAtmosphere, value); }
        }
        /// <summary>
        /// Shared state between the load, AddFavorites and Checkin. It holds the user and company
        /// ids, the last action sent, and IsTrue as the current favourite flag.
        /// </summary>
        ClienteRestaurant clienteRestaurant = new ClienteRestaurant();
        /// <summary>
        /// Supplies the base address that the summary and gallery requests prepend to their paths.
        /// </summary>
        private ApiURL url = new ApiURL();
        /// <summary>
        /// Written by the load and read by GoToMaps. Both are 0 until the profile arrives.
        /// </summary>
        double latitude, longitude;
        #endregion


        #region Constructor
        /// <summary>
        /// The load is not awaited, because it is async void. The constructor returns at once, and
        /// the page binds before any data is set.
        /// </summary>
        public RestaurantViewModel(string idEmpresa)
        {
            pageService = new PageService();
            apiServices = new ApiServices();

            LoadRestaurantInfo(idEmpresa);



        }
        #endregion

        #region Metodos

        /// <summary>
        /// Runs every request the page needs, one after another: the connection check, the profile,
        /// the favourite status, the colour ratings, then the rating summary. Each step starts only
        /// when the previous one has answered.
        /// </summary>
        private async void LoadRestaurantInfo(string idEmpresa)
        {
            // Both spinners start together. The main one stops after the profile is shown; the
            // heart one stops after the favourite check.
            IsRunning = true;
            IsHeartRunning = true;
            // Only the exact text "ok" counts as connected. Any other answer closes the page.
            var connection = await apiServices.CheckConnection();
            if (connection.Equals("ok"))
            {
                Restaurant restaurant = await apiServices.Get<Restaurant>(string.Format("/restaurant/{0}", idEmpresa));
                // A profile that does not arrive closes the page, as no connection does.
                if (restaurant == null)
                {
                    await pageService.PopAsync();
                    return;
                }
                // Kept whole so Sugerencia and Pregunta can pass it on.
                restaurante = restaurant;
                CompanyId = restaurant.IdEmpresa;
                CompanyName = restaurant.NombreComercial;
                CompanyPhoto = restaurant.FotoPerfil;
                CompanyDescription = restaurant.Descripcion;
                CompanyCategory = restaurant.GiroEmpresa.descripcion;
                // Builds a price range label. For example, 100 and 300 give "$100 - $300".
                CompanyPrice = $"${restaurant.PrecioInicial.ToString()} - ${restaurant.PrecioFinal.ToString()}";
                CompanyAddress = restaurant.Direccion;
                CompanyPhone = restaurant.Telefono;
                CompanyWebPage = restaurant.PaginaWeb;
                CompanyRanking = restaurant.Ranking.ToString();
                oneSignalId = restaurant.OneSignalId;

                // Written to app-wide Settings, so these values outlive this view model.
                Settings.SDinamicCompanyId = idEmpresa;
                Settings.StorePlan = restaurant.Plan.idPlan;

                // Kept in fields for GoToMaps.
                latitude = Convert.ToDouble(restaurant.Latitud);
                longitude = Convert.ToDouble(restaurant.Longitud);
                MapSource = $"https://maps.googleapis.com/maps/api/js?key=YOUR_GOOGLE_MAPS_API_KEY/" +
                    $"staticmap?center={latitude},{longitude}" +
                    $"&zoom=17&size=350x250&maptype=roadmap" +
                    $"&markers=color:red%7Clabel:R%7C{latitude},{longitude}";

                MapSource = "https://www.google.com/maps/place/CenturyLink+Field/@47.5951518,-122.3338281,17z/data=!3m1!4b1!4m5!3m4!1s0x54906aa3b9f1182b:0xa636cd513bba22dc!8m2!3d47.5951518!4d-122.3316394";

                // The search query carries both coordinates. For example, 20.5 and -100.3 give
                // query=20.5,-100.3.
                MapSource = $"https://www.google.com/maps/search/?api=1&query={latitude},{longitude}";

                // A null photo list shows neither the images nor the no-image text. An empty list
                // shows only the text. A list with entries shows the images.
                if (restaurant.Fotos != null)
                {
                    if (restaurant.Fotos.Count != 0)
                    {
                        IsImageVisible = true;
                        foreach (var item in restaurant.Fotos)
                        {
                            // Null entries are skipped, so the image count can be lower than the
                            // list count.
                            if (item != null)
                            {
                                RestaurantImages.Add(new Foto
                                {
                                    urlFoto = item.urlFoto
                                });
                            }
                        }
                    }
                    else
                    {
                        IsImageTextShowing = true;
                    }
                }




                // Each of the four lists below follows one rule. A null or empty list leaves its
                // collection empty and its height at 0. One item gets a fixed 40. More items get a
                // per-item height: 3 cuisine types give 20 * 3 = 60, and 2 give 40, the same as
                // one.
                if (restaurant.EmpresaTiposCocinas != null)
                {
                    if (restaurant.EmpresaTiposCocinas.Count > 0)
                    {
                        foreach (var foodItem in restaurant.EmpresaTiposCocinas)
                        {
                            FoodType.Add(foodItem.TipoCocina);
                        }
                        if (FoodType.Count == 1)
                        {
                            HeightListViewFood = 40;
                        }
                        else
                        {
                            HeightListViewFood = 20 * FoodType.Count;
                        }

                    }
                }

                if (restaurant.EmpresaTiposComidas != null)
                {
                    if (restaurant.EmpresaTiposComidas.Count > 0)
                    {
                        foreach (var mealItem in restaurant.EmpresaTiposComidas)
                        {
                            MealType.Add(mealItem.TipoComida);
                        }
                        if (MealType.Count == 1)
                        {
                            HeightListViewMeal = 40;
                        }
                        else
                        {
                            HeightListViewMeal = 20 * MealType.Count;
                        }
                    }
                }



                // Characteristics use 30 per item, so 3 give 90. A single one still gets 40.
                if (restaurant.EmpresaCaracteristicas != null)
                {
                    if (restaurant.EmpresaCaracteristicas.Count > 0)
                    {
                        foreach (var caracteristisItem in restaurant.EmpresaCaracteristicas)
                        {
                            CompanyCaracteristics.Add(caracteristisItem.Caracteristica);
                        }
                        if (CompanyCaracteristics.Count == 1)
                        {
                            HeightListCaract = 40;
                        }
                        else
                        {
                            HeightListCaract = 30 * CompanyCaracteristics.Count;
                        }
                    }
                }

                if (restaurant.EmpresaAmbientes != null)
                {
                    if (restaurant.EmpresaAmbientes.Count > 0)
                    {
                        foreach (var atmosphere in restaurant.EmpresaAmbientes)
                        {
                            CompanyAtmosphere.Add(atmosphere.AmbienteEmpresa);
                        }
                        if (CompanyAtmosphere.Count == 1)
                        {
                            HeightListAtmos = 40;
                        }
                        else
                        {
                            HeightListAtmos = 20 * CompanyAtmosphere.Count;
                        }
                    }
                }
                // The main content is released here, before the favourite check. The page becomes
                // usable while only the heart spinner keeps running.
                IsEnabled = true;
                IsRunning = false;

                // AddFavorites and Checkin read both ids from this shared object, so they depend
                // on this step having run. A command used earlier sends whatever the object held
                // before.
                clienteRestaurant.IdCliente = Settings.StoreUserId;
                clienteRestaurant.IdEmpresa = CompanyId;

                // The addfavorite endpoint gets its action from this field. "verify" only asks for
                // the state; AddFavorites later switches the field to "add" or "remove".
                clienteRestaurant.Action = "verify";

                ClienteRestaurant verificacion = await apiServices.Post<ClienteRestaurant>(clienteRestaurant, $"/restaurant/addfavorite");
                if (verificacion != null)
                {
                    // Here IsTrue in the answer means the company is already a favourite.
                    if (verificacion.IsTrue)
                    {
                        IsHeartVisible = true;

                        MessagingCenter.Send<RestaurantViewModel>(this, AppSettings.PlayMessage);

                        // The local flag is recorded so the first tap on the favourite control
                        // sends a removal. The flag stays false when the check fails, so that tap
                        // adds.
                        clienteRestaurant.IsTrue = true;
                        FavoriteName = "Quitar";
                    }
                    else
                    {
                        FavoriteName = "Añadir Favoritos";
                    }
                    // The heart spinner stops whether or not an answer came. With no answer, the
                    // label stays unset.
                    IsHeartRunning = false;
                }
                else
                {
                    IsHeartRunning = false;
                }



                // Runs only after the favourite check has finished, so a slow favourites answer
                // delays the ratings.
                var calificacionRespuesta = await apiServices.Get<CalificacionRespuesta>($"/restaurant/getGeneralRanking/{idEmpresa}");

                // The server sends percentages. Dividing by 100 gives a fraction from 0 to 1, so
                // 45 becomes 0.45. The raw numbers are also kept as text for the labels. A missing
                // answer leaves the colour ratings empty.
                if (calificacionRespuesta != null)
                {
                    Verde = Convert.ToDouble(calificacionRespuesta.Verde) / 100;
                    Amarillo = Convert.ToDouble(calificacionRespuesta.Amarillo) / 100;
                    Naranja = Convert.ToDouble(calificacionRespuesta.Naranja) / 100;
                    Rojo = Convert.ToDouble(calificacionRespuesta.Rojo) / 100;

                    CalifVerde = calificacionRespuesta.Verde.ToString();
                    CalifAmarillo = calificacionRespuesta.Amarillo.ToString();
                    CalifNaranja = calificacionRespuesta.Naranja.ToString();
                    CalifRojo = calificacionRespuesta.Rojo.ToString();
                }

                // This request builds its address from the full API base in ApiURL, while the
                // other requests in this method pass only a relative path to ApiServices.
                var resumen = await apiServices.GetList<ResumenCalificacion>(string.Format(url.GetApiURL() + "api/restaurant/getResumenRanking/{0}",
                    idEmpresa));

                if (resumen != null)
                {
                    foreach (var item in resumen)
                    {
                        // Only the rating and the name are copied into a new object for each
                        // summary entry.
                        ResumenCalificacion.Add(new ResumenCalificacion
                        {
                            Calificacion = item.Calificacion,
                            Nombre = item.Nombre
                        });
                    }
                }

            }
            else
            {
                // Without a connection the page is closed and nothing is requested.
                await pageService.PopAsync();
            }

        }



        #endregion

        #region Comandos

        /// <summary>
        /// Each read of a command property builds a new RelayCommand around the same method.
        /// </summary>
        public ICommand SugerenciaCommand
        {
            get { return new RelayCommand(Sugerencia); }
        }
        /// <summary>
        /// Suggestions and questions share one page. The bool passed with the profile picks which
        /// one: true here, false in Pregunta. The view model is set on the MainViewModel singleton
        /// before the page is pushed.
        /// </summary>
        public async void Sugerencia()
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.EnviarSugerenciaOPregunta = new EnviarSugerenciaOPreguntaViewModel(restaurante, true);
            await pageService.PushModalAsync(new EnviarSugerenciaOPreguntaPage());
        }

        public ICommand PreguntaCommand
        {
            get { return new RelayCommand(Pregunta); }
        }
        public async void Pregunta()
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.EnviarSugerenciaOPregunta = new EnviarSugerenciaOPreguntaViewModel(restaurante, false);
            await pageService.PushModalAsync(new EnviarSugerenciaOPreguntaPage());
        }

        public ICommand SurveyCommand
        {
            get { return new RelayCommand(Survey); }
        }
        /// <summary>
        /// Only sends SurveyBounce. Whatever subscribes to that message decides what happens next.
        /// </summary>
        public void Survey()
        {
            MessagingCenter.Send<RestaurantViewModel>(this, AppSettings.SurveyBounce);
        }

        public ICommand DirectionCommand
        {
            get { return new RelayCommand(GoToMaps); }
        }
        /// <summary>
        /// Uses the company name as the place label and the stored coordinates. Before the load
        /// these are null and 0,0.
        /// </summary>
        private async void GoToMaps()
        {
            await CrossExternalMaps.Current.NavigateTo(CompanyName, latitude, longitude, NavigationType.Default);
        }

        public ICommand ShowCommentsCommand
        {
            get { return new RelayCommand(GoToComments); }
        }
        /// <summary>
        /// The comments view model receives the company id. It gets null if the profile has not
        /// loaded yet.
        /// </summary>
        private async void GoToComments()
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.CommentsRestaurant = new CommentsRestaurantViewModel(CompanyId);
            await pageService.PushAsync(new CommentsRestaurantPage());
        }

        public ICommand ShowImageCommand
        {
            get { return new RelayCommand<string>(ShowImage); }
        }
        /// <summary>
        /// The image URL arrives as the command parameter, which RelayCommand&lt;string&gt; passes
        /// through.
        /// </summary>
        private async void ShowImage(string imageUrl)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.FullImage = new FullImageViewModel(imageUrl);
            await pageService.PushAsync(new FullImagePage());
        }

        public ICommand GalleryCommand
        {
            get { return new RelayCommand(ShowGallery); }
        }
        /// <summary>
        /// The gallery gets a full address. For example, CompanyId "12" gives the base followed by
        /// "api/general/getPhotosCompanyId/12".
        /// </summary>
        private async void ShowGallery()
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.Gallery = new GalleryViewModel(string.Format(url.GetApiURL() + "api/general/getPhotosCompanyId/{0}", CompanyId), false);
            await pageService.PushAsync(new GalleryPage());
        }

        public ICommand AddFavoritesCommand
        {
            get { return new RelayCommand(AddFavorites); }
        }
        /// <summary>
        /// Toggles the favourite: clienteRestaurant.IsTrue picks removal or addition, and a
        /// successful answer flips it. Without a stored email the user is sent to log in instead.
        /// Without a connection nothing happens and no message is shown.
        /// </summary>
        private async void AddFavorites()
        {
            if (string.IsNullOrEmpty(Settings.StoreUserEmail))
            {
                MainViewModel main = MainViewModel.GetInstance();
                main.Login = new LoginViewModel();
                await pageService.ShowDialogMessage("Alto!", "Primero debes registrarte!");
                await pageService.PushAsync(new LoginPage());
                return;
            }

            var connection = await apiServices.CheckConnection();
            if (connection.Equals("ok"))
            {
                // While the request runs, the heart is hidden, its label is blanked and the
                // spinner is shown. Each success path below clears IsHeartRunning.
                IsHeartRunning = true;
                IsHeartVisible = false;
                FavoriteName = "";
                if (clienteRestaurant.IsTrue)
                {
                    // For a removal, IsTrue in the answer means the removal succeeded, not that
                    // the company is still a favourite.
                    clienteRestaurant.Action = "remove";

                    ClienteRestaurant quitarFavoritos = await apiServices.Post<ClienteRestaurant>(clienteRestaurant, $"/restaurant/addfavorite");
                    if (quitarFavoritos != null)
                    {
                        if (quitarFavoritos.IsTrue)
                        {
                            IsHeartRunning = false;
                            IsHeartVisible = false;
                            FavoriteName = "Añadir Favoritos";
                            clienteRestaurant.IsTrue = false;
                        }
                        else
                        {
                            Console.WriteLine("error");
                        }

                    }

                }
                else
                {
                    // For an addition, IsTrue in the answer means the company is now a favourite.
                    clienteRestaurant.Action = "add";

                    ClienteRestaurant agregarFavoritos = await apiServices.Post<ClienteRestaurant>(clienteRestaurant, $"/restaurant/addfavorite");
                    if (agregarFavoritos != null)
                    {
                        if (agregarFavoritos.IsTrue)
                        {
                            IsHeartRunning = false;
                            IsHeartVisible = true;
                            FavoriteName = "Quitar";
                            clienteRestaurant.IsTrue = true;
                            // The same message the load sends when it finds an existing favourite.
                            MessagingCenter.Send<RestaurantViewModel>(this, AppSettings.PlayMessage);
                        }
                        else
                        {
                            Console.WriteLine("error");
                        }

                    }
                }
                // A request that failed or was refused leaves the spinner running: the heart and
                // its label go back to the local state, so the user can try again.
                if (IsHeartRunning)
                {
                    IsHeartRunning = false;
                    IsHeartVisible = clienteRestaurant.IsTrue;
                    FavoriteName = clienteRestaurant.IsTrue ? "Quitar" : "Añadir Favoritos";
                    await pageService.ShowDialogMessage("error", "parece que hay un error");
                }
            }
        }

        public ICommand CheckinCommand
        {
            get { return new RelayCommand(Checkin); }
        }

        /// <summary>
        /// Records a visit after a login gate and a yes/no confirmation. Answering "No", or having
        /// no connection, ends it without any request.
        /// </summary>
        private async void Checkin()
        {

            if (string.IsNullOrEmpty(Settings.StoreUserEmail))
            {
                MainViewModel main = MainViewModel.GetInstance();
                main.Login = new LoginViewModel();
                await pageService.ShowDialogMessage("Alto!", "Primero debes registrarte!");
                await pageService.PushAsync(new LoginPage());
                return;
            }
            var checkDialog = await Application.Current.MainPage.DisplayAlert("Registrar Visita", "¿Deseas registrar tu visita?", "Si", "No");
            if (checkDialog)
            {

                var connection = await apiServices.CheckConnection();
                if (connection.Equals("ok"))
                {
                    // Controls are disabled and the spinner is shown during the request. Both
                    // outcomes below restore them.
                    IsEnabled = false;
                    IsRunning = true;
                    // A fresh object carries the ids, so the shared favourite object keeps its own
                    // action and flag.
                    ClienteRestaurant checkin = new ClienteRestaurant();
                    checkin.IdEmpresa = clienteRestaurant.IdEmpresa;
                    checkin.IdCliente = clienteRestaurant.IdCliente;
                    checkin.IsTrue = false;

                    ClienteRestaurant checkinRestaurant = await apiServices.Post<ClienteRestaurant>(checkin, $"/restaurant/checkin");
                    // A null answer and a false answer are handled alike. Only a true answer shows
                    // the confirmation message.
                    if (checkinRestaurant != null && checkinRestaurant.IsTrue)
                    {
                        await pageService.ShowDialogMessage("Muy bien", "Tu visita se ha registrado!");
                        IsEnabled = true;
                        IsRunning = false;
                    }
                    else
                    {
                        IsEnabled = true;
                        IsRunning = false;
                        Console.WriteLine("error");
                    }
                }



            }
            else
            {
                return;
            }

        }

        public ICommand PromotionCommand
        {
            get { return new RelayCommand(Promotion); }
        }

        /// <summary>
        /// Only sends CuponBounce, for the view to react to.
        /// </summary>
        private void Promotion()
        {
            MessagingCenter.Send<RestaurantViewModel>(this, AppSettings.CuponBounce);
        }

        public ICommand RojoCommand
        {
            get { return new RelayCommand(RojoMC); }
        }
        /// <summary>
        /// Each face command only sends its own colour message. Tapping a colour changes no rating
        /// here.
        /// </summary>
        private void RojoMC()
        {
            MessagingCenter.Send<RestaurantViewModel>(this, AppSettings.RedFaceBounce);
        }
        public ICommand NaranjaCommand
        {
            get { return new RelayCommand(NaranjaMC); }
        }
        private void NaranjaMC()
        {
            MessagingCenter.Send<RestaurantViewModel>(this, AppSettings.OrangeFaceBounce);
        }
        public ICommand AmarilloCommand
        {
            get { return new RelayCommand(AmarilloMC); }
        }
        private void AmarilloMC()
        {
            MessagingCenter.Send<RestaurantViewModel>(this, AppSettings.YellowFaceBounce);
        }
        public ICommand VerdeCommand
        {
            get { return new RelayCommand(VerdeMC); }
        }
        private void VerdeMC()
        {
            MessagingCenter.Send<RestaurantViewModel>(this, AppSettings.GreenFaceBounce);
        }


        #endregion

    }
}

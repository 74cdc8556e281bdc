/*
 * Drives the recommender's home screen. The constructor takes a logged-in Recommender, copies its
 * profile values, stores its id in Settings, and starts two background loads. Those loads fill
 * observable collections of best and popular restaurants, cuisine categories and reviews from
 * followed users. Both loads are async void, so the constructor returns before any data arrives,
 * and the view sees rows appear as the collections grow while IsRefreshing and IsListVisible
 * report progress. Most commands build a view model, place it on the shared MainViewModel instance
 * and push the matching page; a few send MessagingCenter messages instead, Scan checks a QR code
 * against the survey endpoint, and the opinion command posts a comment and then marks the user as
 * founder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Models;
using System.Windows.Input;
using QuavoFen.Services;
using QuavoFen.Views;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using ZXing;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {

        #region Atributtes
        bool _isMedal;
        /// <summary>
        /// Filled by LoadRestaurants with copies of the API items; these collections are created in
        /// the constructor before any load starts, and this class only adds to the restaurant
        /// lists, never clears them.
        /// </summary>
        public ObservableCollection<Restaurant> BestRestaurants { get; set; }
        public ObservableCollection<Restaurant> PopularRestaurants { get; set; }
        public ObservableCollection<TipoCocina> FoodType { get; set; }
        public ObservableCollection<Opinion> OpinionsRecommender { get; set; }
        public ObservableCollection<Notificacion> Notificaciones { get; set; } = new ObservableCollection<Notificacion>();
        /// <summary>
        /// Holds the raw category list from the API; LoadRestaurants replaces it wholesale and
        /// copies each entry into FoodType.
        /// </summary>
        ObservableCollection<TipoCocina> categories = new ObservableCollection<TipoCocina>();

        /// <summary>
        /// Supplies the base API address that the request paths in LoadRestaurants and
        /// LoadFollowersSeguidos are appended to.
        /// </summary>
        Helper.ApiURL url = new Helper.ApiURL();

        /// <summary>
        /// Turned on only in the constructor's founder branch, when Fundador is neither null nor
        /// "False"; nothing else here changes it.
        /// </summary>
        public bool IsMedal
        {
            get { return this._isMedal; }
            set { SetValue(ref this._isMedal, value); }
        }

        bool _seguidos;
        /// <summary>
        /// True when the followed-users review request returned at least one item; set at the end
        /// of LoadFollowersSeguidos.
        /// </summary>
        public bool Seguidos
        {
            get { return this._seguidos; }
            set { SetValue(ref this._seguidos, value); }
        }

        bool _isRefreshing;
        /// <summary>
        /// Shared by LoadRestaurants and LoadFollowersSeguidos, which run at the same time; each
        /// sets it true on start and false when done, so its value reflects whichever of them wrote
        /// last.
        /// </summary>
        public bool IsRefreshing
        {
            get { return this._isRefreshing; }
            set { SetValue(ref this._isRefreshing, value); }
        }

        bool _isListVisible;
        /// <summary>
        /// Starts false and becomes true only after LoadRestaurants completes with an "ok"
        /// connection.
        /// </summary>
        public bool IsListVisible
        {
            get { return this._isListVisible; }
            set { SetValue(ref this._isListVisible, value); }
        }

        bool _isEnabled;
        /// <summary>
        /// Set true at construction; RestaurantSelected clears it while a restaurant page is being
        /// pushed.
        /// </summary>
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set { SetValue(ref this._isEnabled, value); }
        }

        /// <summary>
        /// These profile values are plain auto-properties filled in the constructor; they do not go
        /// through SetValue, so assigning them later raises no change notification from this class.
        /// </summary>
        public string Nombre { get; set; }
        public string FotoPerfil { get; set; }
        public string Nivel { get; set; }
        public string Score { get; set; }
        public string TotalOpinions { get; set; }
        public string TotalFotos { get; set; }
        public string TotalFollowers { get; set; }

        bool _isRunning;
        /// <summary>
        /// Busy flag for Scan's survey check and SendMyOpinion's requests; every result path in
        /// those two methods sets it back to false.
        /// </summary>
        public bool IsRunning
        {
            get { return this._isRunning; }
            set { SetValue(ref this._isRunning, value); }
        }

        bool _isOptionVisible;
        /// <summary>
        /// IsOptionVisible, IsCommentEnabled and IsFounderVisible move together: the constructor
        /// shows the option and enables commenting, and only a fully successful SendMyOpinion hides
        /// the option, disables commenting and shows the founder indicator.
        /// </summary>
        public bool IsOptionVisible
        {
            get { return this._isOptionVisible; }
            set { SetValue(ref this._isOptionVisible, value); }
        }

        bool _isCommentEnabled;
        public bool IsCommentEnabled
        {
            get { return this._isCommentEnabled; }
            set { SetValue(ref this._isCommentEnabled, value); }
        }

        bool _isFounderVisible;
        public bool IsFounderVisible
        {
            get { return this._isFounderVisible; }
            set { SetValue(ref this._isFounderVisible, value); }
        }

        string _commentary;
        /// <summary>
        /// Text for SendMyOpinion; a null or empty value stops the send with a dialog before any
        /// request.
        /// </summary>
        public string Commentary
        {
            get { return this._commentary; }
            set { SetValue(ref this._commentary, value); }
        }

        int _heightCategories;
        /// <summary>
        /// Set to 25 per FoodType entry after categories load, e.g. 6 categories give 150.
        /// </summary>
        public int HeightCategories
        {
            get { return this._heightCategories; }
            set { SetValue(ref this._heightCategories, value); }
        }

        /// <summary>
        /// The recommender passed to the constructor; commands read its IdCliente, SendMyOpinion
        /// writes its Fundador and sends the whole object in a profile update, and EditRecommender
        /// hands this same instance on.
        /// </summary>
        Models.Recommender Recommender;
        ApiServices apiServices;
        PageService pageService;

        #endregion
        #region Constructor
        public HomeViewModel(Models.Recommender recommender)
        {
            // Collections and services are created first because the loads started below write to
            // them.
            BestRestaurants = new ObservableCollection<Restaurant>();
            PopularRestaurants = new ObservableCollection<Restaurant>();
            FoodType = new ObservableCollection<TipoCocina>();
            OpinionsRecommender = new ObservableCollection<Opinion>();
            apiServices = new ApiServices();
            pageService = new PageService();
            // Stored before the loads because LoadFollowersSeguidos builds its URL from
            // Settings.StoreUserId and the push subscription below uses it as its topic.
            Settings.StoreUserId = recommender.IdCliente;

            Recommender = recommender;
            IsListVisible = false;
            Nombre = Recommender.Nombre;
            FotoPerfil = Recommender.FotoPerfil;
            Nivel = Recommender.Nivel;
            Score = Recommender.Puntos.ToString();
            TotalOpinions = Recommender.TotalOpinions;
            TotalFollowers = Recommender.TotalFollowing;
            TotalFotos = Recommender.TotalFotos;
            // Returns at its first await, so the rest of the constructor runs before any review
            // arrives.
            LoadFollowersSeguidos();
            // A null Fundador is normalised to "False"; any other value than "False" counts as
            // founder. Both branches show the option and enable commenting; only the founder
            // branch also hides the founder indicator and shows the medal.
            if(recommender.Fundador == null || recommender.Fundador.Equals("False"))
            {
                Recommender.Fundador = "False";
                this.IsOptionVisible = true;
                this.IsCommentEnabled = true;
            }
            else
            {
                this.IsOptionVisible = true;
                this.IsCommentEnabled = true;
                this.IsFounderVisible = false;
                this.IsMedal = true;
            }
            IsEnabled = true;            
            // Also returns at its first await; the constructor continues while restaurants and
            // categories load.
            LoadRestaurants();

            
            try
            {

                // Subscribes to a Firebase push topic named after the user id; a failure is only
                // written to the console so construction still completes.
                Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.Subscribe(Settings.StoreUserId);
            }
            catch(Exception e)
            {
                System.Console.WriteLine("error notificaciones "+e.ToString());
            }
            // Placeholder category shown while loading; LoadRestaurants removes the entry at index
            // 0 after appending the real categories, which relies on this placeholder still being
            // first at that moment.
            FoodType.Add(new TipoCocina()
            {
                IdTipoCocina = "sdfdsf",
                Descripcion = "Cargando.."
            });
        }
        #endregion

        #region Services
        /// <summary>
        /// Carga los items necesarios de l home del recomendador
        /// </summary>
        public async void LoadRestaurants()
        {

            IsRefreshing = true;

            // CheckConnection returns a status string; only "ok" leads to requests, otherwise the
            // lists stay empty and IsListVisible stays false.
            string connection = await apiServices.CheckConnection();

            if (connection.Equals("ok"))
            {
                // Each item is copied field by field into a new Restaurant, so only these six
                // fields reach the view; Ranking is rounded to one decimal, e.g. 4.267 becomes
                // 4.3.
                var restaurant = await this.apiServices.GetList<Restaurant>(
                    string.Format($"{url.GetApiURL()}api/restaurant/bestrestaurant"));
                foreach (var item in restaurant)
                {
                    BestRestaurants.Add(new Restaurant
                    {
                        IdEmpresa = item.IdEmpresa,
                        NombreComercial = item.NombreComercial,
                        Direccion = item.Direccion,
                        Ranking = Math.Round(item.Ranking, 1),
                        FotoPerfil = item.FotoPerfil,
                        TotalOpiniones = item.TotalOpiniones

                    });
                    
                }
                // Same copy for the popular list; the three requests in this method are awaited
                // one after another, not in parallel.
                var popRestaurant = await this.apiServices.GetList<Restaurant>(
                   string.Format($"{url.GetApiURL()}api/restaurant/poprestaurant"));
                foreach (var item in popRestaurant)
                {
                    PopularRestaurants.Add(new Restaurant
                    {
                        IdEmpresa = item.IdEmpresa,
                        NombreComercial = item.NombreComercial,
                        Direccion = item.Direccion,
                        Ranking = Math.Round(item.Ranking, 1),
                        FotoPerfil = item.FotoPerfil,
                        TotalOpiniones = item.TotalOpiniones

                    });
                    

                }
                // The category request is the last of the three, so FoodType only changes after
                // both restaurant lists are filled.
                categories = await this.apiServices.GetList<TipoCocina>(
                    string.Format(url.GetApiURL() + "api/restaurant/categoriaRest"));

                foreach (var item in categories)
                {
                    FoodType.Add(new TipoCocina
                    {
                        IdTipoCocina = item.IdTipoCocina,
                        EmpresaTiposCocinas = item.EmpresaTiposCocinas,
                        Descripcion = item.Descripcion
                    });
                }
                // Drops the first entry, expected to be the constructor's "Cargando.."
                // placeholder, leaving only API categories.
                FoodType.RemoveAt(0);
                // Height is derived after the removal, so it counts real categories only, e.g. 4
                // categories give 100.
                HeightCategories = FoodType.Count * 25;
                IsRefreshing = false;
                // The list becomes visible only here, after all three lists are filled.
                IsListVisible = true;
            }
            else
            {
                IsRefreshing = false;
            }
            
        }
        /// <summary>
        /// Loads reviews written by users the current user follows, adds a display copy of each to
        /// OpinionsRecommender, and sets Seguidos from whether any came back.
        /// </summary>
        private async void LoadFollowersSeguidos()
        {
            this.IsRefreshing = true;

            var followersSiguiendoReviews = await apiServices.GetList<Opinion>(
                        string.Format($"{url.GetApiURL()}api/cliente/followersSiguiendoReviews/{Settings.StoreUserId}"));
            

            foreach (var item in followersSiguiendoReviews)
            {
                // Builds one Stars entry per whole point of the ranking, numbered from 1; a
                // ranking that converts to 3 gives stars 1, 2 and 3, and one that converts to 0
                // gives an empty list.
                List<Stars> rankingStars = new List<Stars>();
                for (int i = 0; i < Convert.ToInt32(item.RankingGeneral); i++)
                {
                    Stars star = new Stars();
                    star.star = i + 1;
                    rankingStars.Add(star);
                }
                // A missing review photo is replaced by a fixed default image address before the
                // copy below.
                if(item.Foto == null)
                {
                    item.Foto = "https://restaurants.example/img/logo.png";
                }
                // FechaOpinion is cut to at most its first ten characters (a 19-character value
                // keeps 10, shorter values stay whole) and StarsRanking gets the list built above;
                // the other fields are copied unchanged.
                this.OpinionsRecommender.Add(new Opinion
                {

                    TituloComentario = item.TituloComentario,
                    IdEmpresa = item.IdEmpresa,
                    FechaOpinion = item.FechaOpinion.Substring(0, Math.Min(item.FechaOpinion.Length, 10)),
                    Comentario = item.Comentario,
                    IdCliente = item.IdCliente,
                    StarsRanking = rankingStars,
                    RankingGeneral = item.RankingGeneral,
                    FotoCliente = item.FotoCliente,
                    Nombre = item.Nombre,
                    NombreRestaurant = item.NombreRestaurant,
                    TextColorRanking = item.TextColorRanking,
                    FotoRestaurant = item.FotoRestaurant,
                    Foto = item.Foto
                });

            }
            
            // Seguidos depends only on the raw response count, not on how many items were added.
            if (followersSiguiendoReviews.Count>0)
            {
                this.Seguidos = true;
            }
            else
            {
                this.Seguidos = false;
            }
            
            
            this.IsRefreshing = false;

        }
        #endregion
        #region Commands
        /// <summary>
        /// Each read of a command property builds a new RelayCommand; Redirect receives the tapped
        /// Notificacion as its parameter.
        /// </summary>
        public ICommand RedirectCommand
        {
            get
            {
                return new RelayCommand<Notificacion>(Redirect);
            }
        }
        /// <summary>
        /// Redirecciona si el item de las notficaciones es seleccionado navegando 
        /// hacia su objeto destino;
        /// </summary>
        /// <param name="notificacion"></param>
        private void Redirect(Notificacion notificacion)
        {
            // Where a notification leads is decided entirely by Helper.NotiRedirect.
            Helper.NotiRedirect notiRedirect = new Helper.NotiRedirect();
            notiRedirect.RedirectNavigation(notificacion);

        }

        public ICommand CategoryCommand
        {
            get
            {
                return new RelayCommand<TipoCocina>(SearchCategory);
            }
        }
        /// <summary>
        /// The chosen category goes to the new view model, which is stored on the shared
        /// MainViewModel before the page is created and pushed; the navigation commands below
        /// follow the same order.
        /// </summary>
        private async void SearchCategory(TipoCocina tipoCocina)
        {

            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.SearchCategory = new SearchCategoryPageViewModel(tipoCocina);
            await pageService.PushAsync(new SearchCategoryPage());

        }

        public ICommand SearchPlaceCommand
        {
            get
            {
                return new RelayCommand(SearchPlace);
            }
        }
        private async void SearchPlace()
        {

            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // Opens the restaurant search with a fresh view model each time, so no earlier search
            // state carries over.
            mainViewModel.SearchRestaurant = new SearchRestaurantViewModel();
            await pageService.PushAsync(new SearchRestaurantPage());

        }
        /// <summary>
        /// comando que nos lleva a la pagina de restaurantes cercanos
        /// </summary>
        public ICommand CloserRestaurantCommand
        {
            get
            {
                return new RelayCommand(GoToCloserRestaurants);
            }
        }
        private async void GoToCloserRestaurants()
        {

            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // Same pattern with a CloserRestaurantViewModel created without arguments.
            mainViewModel.CloserRestaurants = new CloserRestaurantViewModel();
            await pageService.PushAsync(new CloserRestaurantsPage());

        }

        public ICommand RestaurantCommand
        {
            get
            {
                return new RelayCommand<string>(RestaurantSelected);
            }
        }
        private async void RestaurantSelected(string idEmpresa)
        {
            // IsEnabled stays false while the push is awaited and is restored afterwards, also
            // when the push throws, since the catch falls through to the reset.
            this.IsEnabled = false;
            
            try
            {
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                mainViewModel.Restaurant = new RestaurantViewModel(idEmpresa);
                await pageService.PushAsync(new RestaurantPage());

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("error al cargar el restaurant" + ex.ToString());
            }
            this.IsEnabled = true;

        }
        public ICommand RecommenderCommand
        {
            get
            {
                return new RelayCommand<string>(RecommenderSelect);
            }
        }
        /// <summary>
        /// Opens the profile of the client whose id arrives as the command parameter; failures are
        /// only written to the console.
        /// </summary>
        private async void RecommenderSelect(string idCliente)
        {

            try
            {
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                mainViewModel.Profile = new ProfilePageViewModel(idCliente);
                await pageService.PushAsync(new ProfilePage());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("error al cargar el restaurant" + ex.ToString());
            }
        }

        public ICommand FavoritosCommand
        {
            get
            {
                return new RelayCommand<string>(Favoritos);
            }
        }
        /// <summary>
        /// Opens the favourites page with a new ClienteFavoritosViewModel; failures are only
        /// written to the console.
        /// </summary>
        private async void Favoritos(string idCliente)
        {

            try
            {
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                mainViewModel.FavoritosPorCliente = new ClienteFavoritosViewModel();
                await pageService.PushAsync(new ClienteFavoritosPage());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("error al cargar el restaurant" + ex.ToString());
            }
        }


        public ICommand LogOutCommand
        {
            get
            {
                return new RelayCommand(LogOut);
            }
        }
        private void LogOut()
        {

            // Publishes AppSettings.SesionBounce with this view model as sender; the effect
            // depends on whichever code subscribed to that message.
            MessagingCenter.Send(this, AppSettings.SesionBounce);

        }
        public ICommand EditUserCommand
        {
            get
            {
                return new RelayCommand(EditRecommender);
            }
        }
        private async void EditRecommender()
        {

            try
            {

                MainViewModel mainViewModel = MainViewModel.GetInstance();
                // Passes the same Recommender instance, so changes made to it through the edit
                // view model are visible here too.
                mainViewModel.EditUser = new EditUserViewModel(Recommender);
                await pageService.PushAsync(new EditUserPage());
            }
            catch (Exception exd)
            {
                System.Console.WriteLine("error perfil " + exd.ToString());
            }

        }

        public ICommand AmigosCommand
        {
            get
            {
                return new RelayCommand(Amigos);
            }
        }
        private async void Amigos()
        {

            try
            {

                MainViewModel mainViewModel = MainViewModel.GetInstance();
                // Opens FollowersUserPage for this recommender with false as the second argument;
                // Siguiendo differs only by passing true.
                mainViewModel.Followers = new FollowersUserViewModel(Recommender.IdCliente, false);
                await pageService.PushAsync(new FollowersUserPage());
            }
            catch (Exception exd)
            {
                System.Console.WriteLine("error perfil " + exd.ToString());
            }

        }

        public ICommand SiguiendoCommand
        {
            get
            {
                return new RelayCommand(Siguiendo);
            }
        }
        private async void Siguiendo()
        {

            try
            {

                MainViewModel mainViewModel = MainViewModel.GetInstance();
                // Identical to Amigos except for the true second argument.
                mainViewModel.Followers = new FollowersUserViewModel(Recommender.IdCliente, true);
                await pageService.PushAsync(new FollowersUserPage());
            }
            catch (Exception exd)
            {
                System.Console.WriteLine("error perfil " + exd.ToString());
            }

        }
        
        public ICommand ScanCommand
        {
            get
            {
                return new RelayCommand(Scan);
            }

        }
        /// <summary>
        /// Pushes a ZXing scanner page and handles a decoded result in the OnScanResult handler;
        /// the surrounding try only covers building and pushing the page, because the handler runs
        /// later.
        /// </summary>
        private async void Scan()
        {
            try
            {
                string scanResult = "";
                // Create an instance of our scanner
                var scanPage = new ZXingScannerPage()
                {
                    Title = "Escanea el código QR",
                    
                };
                

                // The handler captures scanPage and scanResult from the enclosing method; its work
                // is moved to the main thread because it pops pages, pushes pages and shows
                // dialogs.
                scanPage.OnScanResult += (result) =>
                    {
                        // Stop analysis until we navigate away so we don't keep reading barcodes
                        scanPage.IsScanning = false;

                        // Invoke the main thread so we an play with the UI
                        Device.BeginInvokeOnMainThread(async () =>
                        {

                            // The scanner page is popped before the result is checked, so every
                            // outcome below appears over the page that opened the scanner.
                            await pageService.PopAsync();
                            
                            scanResult = result.Text;
                            if (!String.IsNullOrEmpty(scanResult))
                            {

                                // A value beginning with http is cut to whatever follows its last
                                // slash, so a text ending in /ABC123 yields ABC123; any other
                                // value is used as the company id as is.
                                if (scanResult.StartsWith("http"))
                                {
                                    Console.WriteLine(scanResult);
                                    var split = scanResult.Split('/');
                                    scanResult = split[split.Length - 1];
                                }
                                // Without an "ok" connection nothing more happens and no message
                                // is shown.
                                string connection = await apiServices.CheckConnection();
                                if (connection.Equals("ok"))
                                {
                                    //Mostrar a empresa si corresponde a un restaurant
                                    this.IsRunning = true;
                                    CheckSurvey checkSurvey = new CheckSurvey();
                                    // The request carries the user id and the scanned id with
                                    // validEmpresa preset to true; in the answer, validEmpresa
                                    // false leads to the "does not exist" dialog, and encuesta
                                    // true opens the restaurant while false leads to the "already
                                    // surveyed" dialog.
                                    checkSurvey.idUsuario = Settings.StoreUserId;
                                    checkSurvey.idEmpresa = scanResult;
                                    checkSurvey.validEmpresa = true;
                                    var check = await apiServices.Post<CheckSurvey>(checkSurvey, "/preguntas/checksurvey");
                                    if (check != null && check.validEmpresa)
                                    {
                                        if (check != null && check.encuesta)
                                        {
                                            this.IsRunning = false;

                                            MainViewModel mainViewModel = MainViewModel.GetInstance();
                                            mainViewModel.Restaurant = new RestaurantViewModel(scanResult);
                                            // Pushed modally here, whereas RestaurantSelected uses
                                            // a normal push.
                                            await pageService.PushModalAsync(new RestaurantPage());
                                        }
                                        else
                                        {
                                            this.IsRunning = false;
                                            await pageService.ShowDialogMessage("Alto", $"Ya has encuestado este restaurant");
                                        }

                                    }
                                    else
                                    {
                                        this.IsRunning = false;
                                        await pageService.ShowDialogMessage("Alto", $"Esta empresa no existe");
                                    }
                                }
                            }
                            else
                            {
                                // An empty scan only logs to the console; the scanner page has
                                // already been popped.
                                System.Console.WriteLine("NADA  NADA NADA NADA NADA NADA ");
                            }



                            
                        });
                    };

                // Navigate to our scanner page
                await pageService.PushAsync(scanPage);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("error scanner " + ex.ToString());
            }
        }

        public ICommand FriendCommand
        {
            get
            {
                return new RelayCommand(Friends);
            }
        }
        private void Friends()
        {

            // Publishes AppSettings.FollowerBounce; like LogOut, the effect depends on the
            // message's subscribers.
            MessagingCenter.Send(this, AppSettings.FollowerBounce);
        }

        
        public ICommand PromotionsCommand
        {
            get
            {
                return new RelayCommand(Promotions);
            }
        }
        private void Promotions()
        {

            // Publishes AppSettings.CuponBounce for its subscribers to handle.
            MessagingCenter.Send(this, AppSettings.CuponBounce);
        }

        public ICommand PhotoCommand
        {
            get
            {
                return new RelayCommand(Photos);
            }
        }
        private void Photos()
        {

            // Publishes AppSettings.PhotosBounce for its subscribers to handle.
            MessagingCenter.Send(this, AppSettings.PhotosBounce);
        }
        public ICommand ReviewCommand
        {
            get
            {
                return new RelayCommand(Reviews);
            }
        }
        private async void Reviews()
        {

            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // Uses the stored user id from Settings rather than a command parameter.
            mainViewModel.MisReviews = new MisReviewsViewModel(Settings.StoreUserId.ToString());
            await pageService.PushAsync(new MisReviewsPage());

           
        }

        public ICommand OpinionCommand
        {
            get
            {
                return new RelayCommand(SendMyOpinion);

            }
        }
        /// <summary>
        /// Posts the typed comment and, if that succeeds, sets Fundador to "True" and sends the
        /// whole Recommender in a profile update; only when both requests return non-null does the
        /// screen switch to the founder state.
        /// </summary>
        private async void SendMyOpinion()
        {
            if (string.IsNullOrEmpty(this.Commentary))
            {
                await this.pageService.ShowDialogMessage("Alto", "Debes de escribir tu comentario para enviarlo");
                return;
            }

            this.IsRunning = true;
            // Commenting is disabled before the first await so the form cannot be sent again while
            // requests are pending; each failure path turns it back on.
            this.IsCommentEnabled = false;
            // A fresh Guid becomes the comment id, so every send creates a distinct comment.
            Guid g = Guid.NewGuid();

            string connection = await apiServices.CheckConnection();

            if (connection.Equals("ok"))
            {
                var comment = new ComentarioCliente
                {
                    Comentario = Commentary,
                    IdCliente = Recommender.IdCliente,
                    IdComentario = g.ToString()
                };
                //aqui recibe el comentario que envio
                var result = await this.apiServices.Post(comment, "/cliente/comentario");
                
                // A null result counts as failure; the profile update is then skipped and the form
                // restored after the error dialog.
                if (result != null)
                {



                    //recibe la confirmacion de la api de que el comentario quedo listo
                    Recommender.Fundador = "True";
                    //enviara a la api que el cliente es un fundador
                    var resultPerfil = await this.apiServices.Put(Recommender,
                            "/cliente/update");
                    

                    // Only this path hides the option and shows the founder indicator, then
                    // publishes AppSettings.PlayMessage.
                    if (resultPerfil != null)
                    {
                        this.IsRunning = false;
                        this.IsOptionVisible= false;
                        this.IsCommentEnabled = false;
                        this.IsFounderVisible = true;
                        MessagingCenter.Send(this, AppSettings.PlayMessage);



                        
                    }
                    else
                    {
                        //mensaje de error
                        await this.pageService.ShowDialogMessage("error", "parece que hay un error");
                        // Profile update failed after the comment was accepted; the form is
                        // restored so the user can try again.
                        this.IsRunning = false;
                        this.IsOptionVisible = true;
                        this.IsCommentEnabled = true;
                    }

                }
                else
                {
                    //mostrar un mensaje de error
                    await this.pageService.ShowDialogMessage("error", "parece que hay un error al enviar tu comentario");
                    this.IsRunning = false;
                    this.IsOptionVisible = true;
                    this.IsCommentEnabled = true;
                }
            }
            else 
            {
                // With no "ok" connection the form is restored without a dialog.
                this.IsRunning = false;
                this.IsOptionVisible = true;
                this.IsCommentEnabled = true;
            }

        }
        public ICommand ShowImageCommand
        {
            get
            {
                return new RelayCommand<string>(ShowImage);
            }
        }
        private async void ShowImage(string imageUrl)
        {
            // Opens the given image address in a full-screen page through a new
            // FullImageViewModel.
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.FullImage = new FullImageViewModel(imageUrl);
            await pageService.PushAsync(new FullImagePage());

        }
        /// <summary>
        /// Logs in again with the email and password held in Settings and copies the returned name
        /// and photo; as plain properties they change without notifying the view.
        /// </summary>
        private async void ReloadProfile()
        {

            var recommender = await apiServices.Login
                (Settings.StoreUserEmail, Settings.StoreUserPassword);
            this.Nombre = recommender.Nombre;
            this.FotoPerfil = recommender.FotoPerfil;
        }

        public ICommand CreateRestCommand
        {
            get
            {
                return new RelayCommand(CreateRest);
            }
        }
        private async void CreateRest()
        {

            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // Opens the restaurant creation page with a fresh CreateRestaurantViewModel, following
            // the same store-then-push order.
            mainViewModel.CreateRestaurant = new CreateRestaurantViewModel();
            await pageService.PushAsync(new CreateRestaurant());
        }

        public ICommand VerMasCommand
        {
            get
            {
                return new RelayCommand(VerMasTipos);
            }
        }
        private void VerMasTipos()
        {

            try
            {


            }
            catch (Exception)
            {

                System.Console.WriteLine("error lista no mas items");
            }

        }

        #endregion
    }
}

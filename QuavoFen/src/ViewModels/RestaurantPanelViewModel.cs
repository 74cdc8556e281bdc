/*
 * Drives the business panel tabs: branch list, rating charts and notifications. The constructor
 * records the business id in Settings and wires the notification tap command. It then starts
 * LoadSucursales and CargarNotificaciones without awaiting them, so data arrives after the page is
 * built. LoadSucursales fills the branch list and push topics on its first successful pass, then
 * rebuilds the monthly ranking line chart and the per-category bar charts for IdSucursal.
 * CambiarSucursal and VolverSucursal move IdSucursal and Settings.StoreProvSucursalId between a
 * branch and the main business and rebuild the charts. The navigation commands store a new view
 * model on the MainViewModel singleton and push the matching page.
 */
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using Microcharts;
using Plugin.FirebasePushNotification;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;

namespace QuavoFen.ViewModels
{
    public class RestaurantPanelViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled once, by the first LoadSucursales pass that gets a non-null response; each item
        /// is a new Sucursal that copies only IdSucursal and NombreSucursal.
        /// </summary>
        public ObservableCollection<Sucursal> Sucursales { get; set; } = new ObservableCollection<Sucursal>();
        /// <summary>
        /// One row per category from the latest category response, each with its own BarChart; it
        /// is cleared before a refill, so rows from a previous branch do not remain.
        /// </summary>
        public ObservableCollection<CalifCategoriaRestaurant> CalifCategories { get; set; } = new ObservableCollection<CalifCategoriaRestaurant>();
        public ICommand ItemTappedCommand { get; set; }
        public object LastTappedItem { get; set; }

        /// <summary>
        /// Holds at most one item after a load, because each rebuild clears it and adds a single
        /// wrapper around a new LineChart.
        /// </summary>
        public ObservableCollection<RankingReview> RankingReview { get; set; } = new ObservableCollection<RankingReview>();
        public ObservableCollection<Notificacion> Notificaciones { get; set; } = new ObservableCollection<Notificacion>();
        /// <summary>
        /// Set only after a successful fetch, true when it returned no notifications; it keeps its
        /// default while the connection check fails.
        /// </summary>
        public Boolean IsNoNotificationVisible { get => _isNoNotificationVisible; set => SetValue(ref _isNoNotificationVisible, value); }
        /// <summary>
        /// Height for the branch list: 70 when there are fewer than two branches, otherwise 40 per
        /// branch, so 3 branches give 120.
        /// </summary>
        public int HeighSucursal { get => _heighSucursal; set => SetValue(ref _heighSucursal, value); }
        /// <summary>
        /// Guard for the one-time branch section of LoadSucursales; it becomes true only after a
        /// non-null branch response, so a failed first fetch is retried on the next call.
        /// </summary>
        public Boolean SucursalesCargadas;
        /// <summary>
        /// Turned on only at the end of a LoadSucursales pass that completes without exception, and
        /// never turned off here.
        /// </summary>
        public Boolean IsCommentEnabled { get => _isCommentEnabled; set => SetValue(ref _isCommentEnabled, value); }


        /// <summary>
        /// The commercial name taken at construction; VolverSucursal restores Name from it after
        /// CambiarSucursal has replaced Name with a branch name.
        /// </summary>
        public string NombreOriginal { get => _nombreOriginal; set => SetValue(ref _nombreOriginal, value); }
        /// <summary>
        /// Raised when a branch other than the main business is chosen, and lowered only by a
        /// VolverSucursal pass that completes without exception.
        /// </summary>
        public Boolean IsVolverSVisible { get => _isVolverSVisible; set => SetValue(ref _isVolverSVisible, value); }
        /// <summary>
        /// Every load sets this and IsTextReviewVisible together, one true and the other false, so
        /// the charts and the text view swap places.
        /// </summary>
        public Boolean IsCatChartVisible { get => _isCatChartVisible; set => SetValue(ref _isCatChartVisible, value); }
        public Boolean IsEnabled { get => _isEnabled; set => SetValue(ref _isEnabled, value); }
        /// <summary>
        /// IsRefreshing is true and IsEnabled false while a load runs; both are restored on success
        /// and in the catch blocks.
        /// </summary>
        public Boolean IsRefreshing { get => _isRefreshing; set => SetValue(ref _isRefreshing, value); }

        public LineChart RankinChart { get; set; } = new LineChart();


        public string Name { get => _name; set => SetValue(ref _name, value); }
        public string ProfilePic { get => _profilePic; set => SetValue(ref _profilePic, value); }
        /// <summary>
        /// Id of the business or branch whose charts are shown. It starts as the restaurant's
        /// IdEmpresa. As a plain auto-property it raises no change notification itself.
        /// </summary>
        public string IdSucursal
        {
            get;
            set;
        }

        public int pagina
        {
            get;
            set;
        }

        /// <summary>
        /// The same collection object is handed as Entries to every LineChart built here, so
        /// clearing and refilling it changes the points of the chart currently in RankingReview.
        /// </summary>
        public ObservableCollection<Microcharts.Entry> entries { get; set; } = new ObservableCollection<Microcharts.Entry>();
        public Microcharts.Entry entries2 { get; set; }
        public Restaurant MyRestaurant { get; set; }
        public Boolean IsTextReviewVisible { get => _isTextReviewVisible; set => SetValue(ref _isTextReviewVisible, value); }
        public Boolean IsReviewVisible { get => _isReviewVisible; set => SetValue(ref _isReviewVisible, value); }
        private int _heighSucursal;
        private Boolean _isCommentEnabled;
        private string _nombreOriginal;
        private Boolean _isVolverSVisible;
        private Boolean _isCatChartVisible;
        private Boolean _isEnabled;
        private Boolean _isRefreshing;

        private string _name;
        private string _profilePic;
        private Boolean _isTextReviewVisible;
        private Boolean _isReviewVisible;
        private Boolean _isNoNotificationVisible;

        /// <summary>
        /// One instance of each service serves every request and navigation of this view model.
        /// </summary>
        ApiServices apiServices;
        PageService pageServices;

        public RestaurantPanelViewModel(Restaurant restaurant)
        {
            pagina = 0;
            // StoreUserId keeps the main business id for the whole session; CambiarSucursal and
            // VolverSucursal compare against it to tell the main business from a branch.
            Settings.StoreUserId = restaurant.IdEmpresa;
            // Tracks the id whose data is shown in Settings; it starts equal to the main business
            // and moves with branch switches.
            Settings.StoreProvSucursalId = restaurant.IdEmpresa;
            IdSucursal = restaurant.IdEmpresa;

            apiServices = new ApiServices();
            pageServices = new PageService();
            // The notifications list opens the tapped notification as the home does; the category
            // list binds the same command and its items open nothing.
            ItemTappedCommand = new RelayCommand<object>(item =>
            {
                // Items of any other type, such as category rows, fall through and nothing
                // happens.
                if (item is Notificacion notificacion)
                {
                    new NotiRedirect().RedirectNavigation(notificacion);
                }
            });
            this.MyRestaurant = restaurant;
            this.Name = MyRestaurant.NombreComercial;
            this.NombreOriginal = MyRestaurant.NombreComercial;
            this.ProfilePic = MyRestaurant.FotoPerfil;
            // Both calls are async void and not awaited, so the constructor returns before any
            // data arrives and the two loads run interleaved.
            LoadSucursales();
            CargarNotificaciones();
        }

        /// <summary>
        /// Fills the notifications tab with the main business's notifications, as HomePage does for
        /// a recommender; the empty-list label shows when there are none.
        /// </summary>
        private async void CargarNotificaciones()
        {
            // A result other than "ok" skips the fetch, leaving the list and the empty-list flag
            // unchanged.
            var connection = await apiServices.CheckConnection();
            if (connection.Equals("ok"))
            {
                // The url field initializer runs before the constructor body, so url is set here.
                // The query uses Settings.StoreUserId, so these stay the main business's
                // notifications after a branch switch.
                ObservableCollection<Notificacion> notificaciones = await apiServices.GetList<Notificacion>($"{url.GetApiURL()}api/notificacion/ByEmpresa/{Settings.StoreUserId}");
                // Clearing first keeps the list from doubling if this runs again.
                Notificaciones.Clear();
                foreach (var item in notificaciones)
                {
                    Notificaciones.Add(item);
                }
                IsNoNotificationVisible = Notificaciones.Count == 0;
            }
        }

        ApiURL url = new ApiURL();
        /// <summary>
        /// Topic ids for push subscription. It is filled once per view model because
        /// SucursalesCargadas stops the branch section from running again.
        /// </summary>
        List<string> empresasSuscribir = new List<string>();
        /// <summary>
        /// Loads the branch list and subscriptions on the first successful pass only, then always
        /// reloads both charts for the current IdSucursal. It is called again by CambiarSucursal
        /// when switching branch.
        /// </summary>
        private async void LoadSucursales()
        {
            // Verificar la conexion disponible con el API Rest Service  
            var connection = await apiServices.CheckConnection();

            // When the check fails, nothing below runs and the charts keep the data of the
            // previous load.
            if (connection.Equals("ok"))
            {
                try
                {
                    IsRefreshing = true;
                    IsEnabled = false;
                    if (!SucursalesCargadas) {


                        // On the first pass IdSucursal still equals the restaurant's IdEmpresa, so
                        // branches are listed for the main business.
                        ObservableCollection<Sucursal> sucursales = await apiServices.GetList<Sucursal>(string.Format(url.GetApiURL() + "api/clienteempresa/getSucursales/{0}", this.IdSucursal));

                        if (sucursales != null)
                        {
                            foreach (var item in sucursales)
                            {

                                Sucursales.Add(new Sucursal { IdSucursal = item.IdSucursal, NombreSucursal = item.NombreSucursal });
                                // Each branch id is also a push topic.
                                empresasSuscribir.Add(item.IdSucursal);
                            }
                            // The main business id is added last, so branches A and B give the
                            // topics A, B, main.
                            empresasSuscribir.Add(Settings.StoreUserId);
                            // Copies the topic list, in the same order, into an array of the same
                            // length for Subscribe.
                            string[] idSucursales = new string[empresasSuscribir.Count];
                            int k = 0;
                            foreach(var item in empresasSuscribir)
                            {
                                idSucursales[k] = item;
                                k++;
                            }
                            CrossFirebasePushNotification.Current.Subscribe(idSucursales);
                            // Example: one branch gives 70; five give 200.
                            if (sucursales.Count < 2)
                            {
                                HeighSucursal = 70;
                            }
                            else
                            {
                                HeighSucursal = sucursales.Count * 40;
                            }

                            SucursalesCargadas = true;
                        }
                    }
                    //graficas para la parte superior de grafica de rankin review
                    ObservableCollection<MRankingAverage> graficaRankin = await apiServices.GetList<MRankingAverage>(string.Format(url.GetApiURL() + "api/clienteempresa/getGraphicSucursal/{0}", this.IdSucursal));

                    // A null response leaves the previous ranking points and chart as they were.
                    if (graficaRankin != null)
                    {
                        // The three checks run in order and the last match wins: 4.5 ends green;
                        // 3.2 orange; 1.5 passes both lower checks and ends red.
                        string color = "#4286f4";
                        // Clearing the shared collection also empties the chart being replaced,
                        // until the new one is added below.
                        entries.Clear();
                        foreach (var item in graficaRankin)
                        {
                            if(item.Average >= 4)
                            {
                                color = "#77d065";
                            }
                            if (item.Average < 4)
                            {
                                color = "#f49b42";
                            }
                            if (item.Average < 2)
                            {
                                color = "#f44141";
                            }
                            // If Average is fractional, Convert.ToInt32 rounds half to even, so
                            // 2.5 is drawn at 2 and 3.5 at 4, while ValueLabel shows the unrounded
                            // average.
                            var itemEntry = new Microcharts.Entry(Convert.ToInt32(item.Average))
                            {
                                Label = item.Month,
                                ValueLabel = item.Average.ToString(),
                                Color = SkiaSharp.SKColor.Parse(color)
                            };
                            entries.Add(itemEntry);
                        }
                        // A fresh wrapper and LineChart replace the old one; MaxValue 5 fixes the
                        // vertical scale, so a month averaging 5 reaches the top.
                        RankingReview.Clear();
                        RankingReview.Add(new RankingReview
                        {
                            Nombre = "prueba",
                            RankingChart = new LineChart
                            {
                                Entries = this.entries,
                                MaxValue = 5,
                                LineMode = LineMode.Straight,
                                LabelTextSize = 40,
                                LineSize = 5,
                                PointMode = PointMode.None
                            }
                        });
                    }

                    //primera parte de las graficas de napa de calor
                    ObservableCollection<CalifCategoriaRestaurant> graficaCategoria = await apiServices.GetList<CalifCategoriaRestaurant>(string.Format(url.GetApiURL() + "api/clienteempresa/getGraphicCategoria/{0}", this.IdSucursal));

                    // A null or empty response both take the else branch.
                    if (graficaCategoria != null && graficaCategoria.Count > 0)
                    {
                        if (CalifCategories.Count > 0)
                        {
                            CalifCategories.Clear();
                        }
                        // A response with categories shows the charts; none switches to the text
                        // view below.
                        IsCatChartVisible = true;
                        IsTextReviewVisible = false;
                        foreach (var item in graficaCategoria)
                        {
                            // This local shadows the entries property, so each category gets its
                            // own four-bar array and the ranking line chart's collection is
                            // untouched.
                            var entries = new[]
                            {
                            new Microcharts.Entry(item.Rojo)
                            {
                                // Each chart has four bars in fixed order, red, orange, yellow,
                                // green, read from Rojo, Naranja, Amarillo and Verde.
                                Label = "Muy Malo",
                                ValueLabel = item.Rojo.ToString(),
                                Color = SkiaSharp.SKColor.Parse("#ff0000")
                            },
                            new Microcharts.Entry(item.Naranja)
                            {
                                Label = "Malo",
                                ValueLabel = item.Naranja.ToString(),
                                Color = SkiaSharp.SKColor.Parse("#ff7700")
                            },
                            new Microcharts.Entry(item.Amarillo)
                            {
                                Label = "Bueno",
                                ValueLabel = item.Amarillo.ToString(),
                                Color = SkiaSharp.SKColor.Parse("#ffbf00")
                            },
                            new Microcharts.Entry(item.Verde)
                            {
                                Label = "Excelente",
                                ValueLabel = item.Verde.ToString(),
                                Color = SkiaSharp.SKColor.Parse("#6eba12")

                            }
                        };

                            // Bars use a fixed maximum of 100, so a value of 50 fills half the
                            // height, whatever the other bars hold.
                            CalifCategories.Add(new CalifCategoriaRestaurant
                            {
                                Categoria = item.Categoria,
                                SvgUrl = item.SvgUrl,
                                Rojo = item.Rojo,
                                Naranja = item.Naranja,
                                Amarillo = item.Amarillo,
                                Verde = item.Verde,
                                CategoryChart = new BarChart
                                {
                                    Entries = entries,
                                    MaxValue = 100,
                                    LabelTextSize = 30
                                }

                            });
                        }
                    }
                    else
                    {
                        // No category response, or an empty one, shows the text view instead of the
                        // charts.
                        IsTextReviewVisible = true;
                        // CalifCategories is not cleared here, so earlier rows stay in the
                        // collection while hidden.
                        IsCatChartVisible = false;


                    }

                    // Reached only when every step above succeeded; this is the single place that
                    // enables comments.
                    IsRefreshing = false;
                    IsEnabled = true;
                    IsCommentEnabled = true;


                }
                catch (Exception excp)
                {

                    // The catch restores only the busy flags. Collections may be left
                    // part-updated, for example entries cleared while RankingReview still holds
                    // the previous wrapper.
                    IsRefreshing = false;
                    IsEnabled = true;
                    Console.WriteLine("excepcion: " + excp.ToString());
                }
            }

        }

        /// <summary>
        /// Each read of this property, like the other command properties, builds a new
        /// RelayCommand.
        /// </summary>
        public ICommand SucursalCommand
        {
            get
            {
                return new RelayCommand<Sucursal>(CambiarSucursal);
            }
        }

        private void CambiarSucursal (Sucursal sucursal)
        {
            // Compared with the main business id: any other branch shows the back button, while
            // picking the main business from the list leaves it as it is.
            if (sucursal.IdSucursal != Settings.StoreUserId)
            {
                IsVolverSVisible = true;
            }
            // Picking the branch already shown does nothing further; no reload runs.
            if(!sucursal.IdSucursal.Equals(this.IdSucursal))
            {
                this.Name = sucursal.NombreSucursal;
                this.IdSucursal = sucursal.IdSucursal;
                // Settings is updated before the reload, so anything reading StoreProvSucursalId
                // sees the new branch even if the load later fails.
                Settings.StoreProvSucursalId = sucursal.IdSucursal;
                // Because SucursalesCargadas is already set, only the two charts reload; the branch
                // list and subscriptions stay as they are.
                LoadSucursales();
            }
                

        }

        public ICommand SearchPlaceCommand
        {
            get
            {
                return new RelayCommand(SearchPlace);
            }

        }

        /// <summary>
        /// The new view model is stored on the MainViewModel singleton before the page is pushed;
        /// Comment, sugerencia, preguntas and CommentAnonimo keep the same order.
        /// </summary>
        async void SearchPlace()
        {
            var mainViewModel = MainViewModel.GetInstance();
            mainViewModel.SearchRestaurant = new SearchRestaurantViewModel();
            await pageServices.PushAsync(new SearchRestaurantPage());

        }

        public ICommand LogOutCommand
        {
            get
            {
                return new RelayCommand(LogOut);
            }
        }

        private async void LogOut()
        {
            // DisplayAlert returns true for the accept button ("cerrar sesion") and false for
            // cancel.
            var confirmado = await Application.Current.MainPage.DisplayAlert("Cerrar sesión", "¿Desea cerrar sesión?", "cerrar sesion", "cancelar");

            if (confirmado)
            {
                var mainViewModel = MainViewModel.GetInstance();
                // Clears the four stored session values; StoreProvSucursalId is not among them.
                Settings.StoreUserEmail = string.Empty;
                Settings.StoreUserPassword = string.Empty;
                Settings.StoreUserType = string.Empty;
                Settings.StoreUserId = string.Empty;
                mainViewModel.Landing = new LandingViewModel();
                // Replacing MainPage with a new NavigationPage drops the current navigation stack,
                // so back cannot return to the panel.
                Application.Current.MainPage = new NavigationPage(new LandingPage());
            }

            else
                return;
        }
        public ICommand EmployeeCommand
        {
            get
            {
                return new RelayCommand(GoToEmployee);
            }
        }

        private async void GoToEmployee()
        {
            // This pushes through Application.Current.MainPage.Navigation instead of pageServices,
            // and sets no view model on MainViewModel.
            await Application.Current.MainPage.Navigation.PushAsync(new EmployeesPage());
        }

        public ICommand CommentsCommand
        {
            get
            {
                return new RelayCommand(Comment);
            }
        }

        private async void Comment()
        {
            // An exception from building the view model or pushing the page is written to the
            // console, and the panel stays on screen.
            try
            {
                var mainViewModel = MainViewModel.GetInstance();
                mainViewModel.RPComments = new RPCommentsViewModel();
                await pageServices.PushAsync(new RPCommentsPage());
            }
            catch (Exception ex)
            {
                Console.WriteLine("exception ex: " + ex.ToString());
            }
        }

        public ICommand SugerenciaCommand
        {
            get
            {
                return new RelayCommand(sugerencia);
            }
        }

        private async void sugerencia()
        {
            // Same store-then-push sequence and console-only error handling as Comment.
            try
            {
                var mainViewModel = MainViewModel.GetInstance();
                mainViewModel.Sugerencia = new SugerenciaViewModel();
                await pageServices.PushAsync(new SugerenciaPage());
            }
            catch (Exception ex)
            {
                Console.WriteLine("exception ex: " + ex.ToString());
            }
        }

        public ICommand PreguntaRapidaCommand
        {
            get
            {
                return new RelayCommand(preguntas);
            }
        }

        private async void preguntas()
        {
            // Same store-then-push sequence and console-only error handling as Comment.
            try
            {
                var mainViewModel = MainViewModel.GetInstance();
                mainViewModel.RPPreguntasRapidas = new RPPreguntasRapidasViewModel();
                await pageServices.PushAsync(new RPPreguntasPage());
            }
            catch (Exception ex)
            {
                Console.WriteLine("exception ex: " + ex.ToString());
            }
        }

        public ICommand CommentsAnonimosCommand
        {
            get
            {
                return new RelayCommand(CommentAnonimo);
            }
        }

        private async void CommentAnonimo()
        {
            // Same store-then-push sequence and console-only error handling as Comment.
            try
            {
                var mainViewModel = MainViewModel.GetInstance();
                mainViewModel.RPAnonymousComments = new RPAnonymousCommentsViewModel();
                await pageServices.PushAsync(new RPAnonymousCommentsPage());
            }
            catch (Exception ex)
            {
                Console.WriteLine("exception ex: " + ex.ToString());
            }
        }

        public ICommand VolverSucursalCommand
        {
            get
            {
                return new RelayCommand(VolverSucursal);
            }
        }

        /// <summary>
        /// Returns the panel to the main business and reloads both charts inline; the branch list
        /// and push topics are left alone.
        /// </summary>
        private async void VolverSucursal()
        {
            // Subscribers to the AppSettings.RestaurantPanel message are notified first, even when
            // the connection check below fails and nothing reloads.
            MessagingCenter.Send<RestaurantPanelViewModel>(this, AppSettings.RestaurantPanel);
            // The id, the Settings value and Name all go back to the main business before the
            // connection check, so they change even if no data loads.
            IdSucursal = Settings.StoreUserId;
            Settings.StoreProvSucursalId = IdSucursal;
            this.Name = NombreOriginal;
            // Verificar la conexion disponible con el API Rest Service  
            var connection = await apiServices.CheckConnection();

            if (connection.Equals("ok"))
            {
                try
                {
                    IsRefreshing = true;
                    IsEnabled = false;

                    //graficas para la parte superior de grafica de rankin review
                    ObservableCollection<MRankingAverage> graficaRankin = await apiServices.GetList<MRankingAverage>(string.Format(url.GetApiURL() + "api/clienteempresa/getGraphicSucursal/{0}", this.IdSucursal));

                    // The category request sits inside this check, so a null ranking response
                    // skips the category reload and leaves both charts unchanged.
                    if (graficaRankin != null)
                    {
                        // Categories are cleared as soon as ranking data arrives; if the category
                        // response is then empty, the list stays empty and the text view is shown.
                        if (CalifCategories.Count > 0)
                        {
                            CalifCategories.Clear();
                        }
                        string color = "#4286f4";
                        entries.Clear();
                        foreach (var item in graficaRankin)
                        {
                            if (item.Average >= 4)
                            {
                                color = "#77d065";
                            }
                            if (item.Average < 4)
                            {
                                color = "#f49b42";
                            }
                            if (item.Average < 2)
                            {
                                color = "#f44141";
                            }
                            var itemEntry = new Microcharts.Entry(Convert.ToInt32(item.Average))
                            {
                                Label = item.Month,
                                ValueLabel = item.Average.ToString(),
                                Color = SkiaSharp.SKColor.Parse(color)
                            };
                            entries.Add(itemEntry);
                        }
                        RankingReview.Clear();
                        RankingReview.Add(new RankingReview
                        {
                            Nombre = "prueba",
                            RankingChart = new LineChart
                            {
                                Entries = this.entries,
                                MaxValue = 5,
                                LineMode = LineMode.Straight,
                                LabelTextSize = 40,
                                LineSize = 5,
                                PointMode = PointMode.None
                            }
                        });
                        //primera parte de las graficas de napa de calor
                        ObservableCollection<CalifCategoriaRestaurant> graficaCategoria = await apiServices.GetList<CalifCategoriaRestaurant>(string.Format(url.GetApiURL() + "api/clienteempresa/getGraphicCategoria/{0}", this.IdSucursal));

                        // A null or empty category response shows the text view instead of the
                        // charts.
                        if (graficaCategoria != null && graficaCategoria.Count > 0)
                        {
                            if (CalifCategories.Count > 0)
                            {
                                CalifCategories.Clear();
                            }
                            IsCatChartVisible = true;
                            IsTextReviewVisible = false;
                            foreach (var item in graficaCategoria)
                            {
                                // Shadows the entries property again, so the shared ranking
                                // collection is untouched.
                                var entries = new[]
                                {
                                new Microcharts.Entry(item.Rojo)
                                {
                                    Label = "Muy Malo",
                                    ValueLabel = item.Rojo.ToString(),
                                    Color = SkiaSharp.SKColor.Parse("#ff0000")
                                },
                                new Microcharts.Entry(item.Naranja)
                                {
                                    Label = "Malo",
                                    ValueLabel = item.Naranja.ToString(),
                                    Color = SkiaSharp.SKColor.Parse("#ff7700")
                                },
                                new Microcharts.Entry(item.Amarillo)
                                {
                                    Label = "Bueno",
                                    ValueLabel = item.Amarillo.ToString(),
                                    Color = SkiaSharp.SKColor.Parse("#ffbf00")
                                },
                                new Microcharts.Entry(item.Verde)
                                {
                                    Label = "Excelente",
                                    ValueLabel = item.Verde.ToString(),
                                    Color = SkiaSharp.SKColor.Parse("#6eba12")

                                }
                            };

                                CalifCategories.Add(new CalifCategoriaRestaurant
                                {
                                    Categoria = item.Categoria,
                                    SvgUrl = item.SvgUrl,
                                    Rojo = item.Rojo,
                                    Naranja = item.Naranja,
                                    Amarillo = item.Amarillo,
                                    Verde = item.Verde,
                                    CategoryChart = new BarChart
                                    {
                                        Entries = entries,
                                        MaxValue = 100,
                                        LabelTextSize = 30
                                    }

                                });
                            }
                        }
                        else
                        {
                            IsTextReviewVisible = true;
                            IsCatChartVisible = false;
                        }
                    }

                    IsRefreshing = false;
                    IsEnabled = true;
                    // The back button hides only when this pass completes; a failed connection or
                    // an exception leaves it visible.
                    IsVolverSVisible = false;


                }
                catch (Exception excp)
                {

                    // As in LoadSucursales, only the busy flags are restored and partly built
                    // collections stay as they are.
                    IsRefreshing = false;
                    IsEnabled = true;
                    Console.WriteLine("excepcion: " + excp.ToString());
                }
            }
        }
    }
}

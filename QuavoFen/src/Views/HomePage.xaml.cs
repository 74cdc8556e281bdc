/*
 * A tabbed home screen that takes App.Locator.Main as its binding context, builds the flow-list
 * item templates in code, and keeps a notification list with a matching tab icon. While the page
 * is shown, a background loop polls the notification endpoint every five seconds and refreshes the
 * shared Notificaciones collection. AppearingHistory triggers a single load of the same list.
 * OnAppearing subscribes to HomeViewModel messages that push pages or sign the user out, refreshes
 * the user summary and starts the loop. OnDisappearing clears permitirNotificaciones to stop the
 * loop and removes every subscription. The Settings values StoreNewNotification and
 * NotificacionRedirect are read and cleared here.
 */
using DLToolkit.Forms.Controls;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : TabbedPage
    {
        /// <summary>
        /// Shared by the polling loop and CargarNotificaciones, and given to ListHistory as its
        /// FlowItemsSource; both refill it in place rather than replacing it.
        /// </summary>
        public ObservableCollection<Notificacion> Notificaciones { get; set; }

        private PageService pageService = new PageService();
        private ApiServices apiServices = new ApiServices();
        private ApiURL url = new ApiURL();
        /// <summary>
        /// Keeps the polling loop running; set in OnAppearing, cleared in OnDisappearing, and
        /// checked after each five-second delay.
        /// </summary>
        private bool permitirNotificaciones = false;
        /// <summary>
        /// True while a polling loop is alive, so a second call to CargarNotificacionPrimerPlano
        /// returns at once instead of starting another loop.
        /// </summary>
        private bool sondeando = false;

        public HomePage()
        {
            InitializeComponent();
            BindingContext = App.Locator.Main;

            SelectedTabColor = (Color)App.Current.Resources["primaryColor"];
            BarBackgroundColor = (Color)App.Current.Resources["primaryColor"];

            // Each category cell is a grid with one auto-sized row and column holding a fixed 100
            // by 50 button that shows the item's Descripcion.
            ListCategories.FlowColumnTemplate = new DataTemplate(() => {
                var grid = new Grid { Padding = 5, RowSpacing = 5, ColumnSpacing = 5 };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var button = new Button() { TextColor = Color.Black, BackgroundColor = Color.White, BorderWidth = 1,HeightRequest=50,WidthRequest=100, FontSize=Device.GetNamedSize(NamedSize.Micro,typeof(Button)),BorderColor=Color.LightGray };
                button.SetBinding(Button.TextProperty, new Binding("Descripcion"));
                Grid.SetRowSpan(button, 1);
                // The command comes from the ListCategories binding context (the home view model),
                // so each button calls CategoryCommand with its own item as the parameter.
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext. CategoryCommand", source: ListCategories));
                button.SetBinding(Button.CommandParameterProperty, new Binding("."));
                grid.Children.Add(button);
                return grid;

            });
            MyBestList.FlowColumnTemplate = CreateBestListItemTemplate();
            // The popular-restaurant template receives this page through parentValues.
            MyPopularList.FlowColumnTemplate = new DataTemplate(new PopularRestaurantTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
            SeguidosList.FlowColumnTemplate = new DataTemplate(LoadFeedItemTemplate);

            NavigationPage.SetHasNavigationBar(this, false);
            Notificaciones = new ObservableCollection<Notificacion>();

            // A stored redirect value of "0" opens the page on the notifications tab. It is reset
            // to an empty string so only the next construction does this.
            if (Services.Settings.NotificacionRedirect == "0")
            {
                this.CurrentPage = ContentNotifi;
                Services.Settings.NotificacionRedirect = "";
            }

        }
        /// <summary>
        /// Polling loop: fetches the current user's notifications, rebuilds the list only when
        /// needed, then waits five seconds. An exception ends the loop and resets sondeando, so
        /// polling resumes only on the next OnAppearing.
        /// </summary>
        private async void CargarNotificacionPrimerPlano()
        {
            if (sondeando)
            {
                return;
            }
            sondeando = true;
            try
            {
                while (permitirNotificaciones)
                {
                    ObservableCollection<Notificacion> notificaciones = await apiServices.GetList<Notificacion>($"{url.GetApiURL()}api/notificacion/ByRecommender/{Settings.StoreUserId}");


                    // An empty reply shows the no-notification message and clears the list,
                    // because the new-id check below cannot detect removals.
                    if (notificaciones.Count > 0)
                    {
                        NoNotification.IsVisible = false;
                    }
                    else
                    {
                        NoNotification.IsVisible = true;
                        Notificaciones.Clear();
                    }

                    // True when the reply holds an id not already in the list. For example,
                    // current ids {1,2} and reply {2,3} give 3, so the list is rebuilt; reply {1}
                    // gives nothing, so the list is kept.
                    bool hayAlgunaNueva = notificaciones.Select(p => p.IdNotificacion).Except(Notificaciones.Select(p => p.IdNotificacion)).Any();

                    // A StoreNewNotification value of "0" forces a rebuild even without new ids,
                    // and is cleared after the rebuild so the force applies once.
                    if (Services.Settings.StoreNewNotification == "0" || (hayAlgunaNueva && notificaciones.Count > 0))
                    {
                        Notificaciones.Clear();
                        ListHistory.FlowItemsSource = Notificaciones;

                        foreach (var item in notificaciones)
                        {
                            // Copies each item and sets ColorNoti from Vista: "#9f9f9f" for false,
                            // "#1da1f2" for true.
                            var noti = new Notificacion
                            {
                                IdNotificacion = item.IdNotificacion,
                                Vista = item.Vista,
                                Titulo = item.Titulo,
                                idTipo = item.idTipo,
                                FotoPerfil = item.FotoPerfil,
                                FechaTexto = item.FechaTexto,
                                Descripcion = item.Descripcion,
                                TipoNotificacion = item.TipoNotificacion,
                                ColorNoti = (item.Vista == false) ? "#9f9f9f" : "#1da1f2"
                            };
                            Notificaciones.Add(noti);
                        }

                        // The tab shows exclamacion.png when any item has Vista true, otherwise
                        // check.png; this uses the same rule as MostrarIconoNotificacion.
                        if (Notificaciones.Any(p => p.Vista == true))
                        {
                            ContentNotifi.Icon = (FileImageSource)ImageSource.FromFile("exclamacion.png");
                        }
                        else
                        {
                            ContentNotifi.Icon = (FileImageSource)ImageSource.FromFile("check.png");
                        }

                        ListHistory.FlowItemsSource = Notificaciones;
                        Services.Settings.StoreNewNotification = "";
                    }
                    var redirect = Services.Settings.NotificacionRedirect;
                    await Task.Delay(5000);
                }
            }
            catch
            (Exception ex)
            {
                var message = ex.Message;
            }
            sondeando = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The add-restaurant button stays disabled while the subscriptions are set up and is
            // enabled again near the end of this method.
            addRestButon.IsEnabled = false;

            // Each subscription here has a matching Unsubscribe in OnDisappearing, so repeated
            // appearances do not stack duplicate handlers.
            MessagingCenter.Subscribe<HomeViewModel>(this, AppSettings.PlayMessage, sender =>
            {
                animationView.Play();
            });

            MessagingCenter.Subscribe<HomeViewModel>(this, AppSettings.PauseMessage, sender =>
            {
                animationView.Pause();
            });

            MessagingCenter.Subscribe<HomeViewModel>(this, AppSettings.FollowerBounce, async sender =>
            {
                disableAllButtons();
                await pageService.PushAsync(new FriendsPage());
                enabledAllButtons();
            });

            MessagingCenter.Subscribe<HomeViewModel>(this, AppSettings.CuponBounce, async sender =>
            {
                disableAllButtons();
                await pageService.PushAsync(new SavedPromotionPage { BindingContext = new SavedPromotionViewModel() });
                enabledAllButtons();
            });

            MessagingCenter.Subscribe<HomeViewModel>(this, AppSettings.PhotosBounce, async sender =>
            {
                disableAllButtons();
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                // The gallery view model on the MainViewModel singleton is built for the current
                // user's photos before GalleryPage is pushed.
                mainViewModel.Gallery = new GalleryViewModel(url.GetApiURL() + "api/general/getPhotosUserId/" + Settings.StoreUserId, true);
                await pageService.PushAsync(new GalleryPage());
                enabledAllButtons();
            });
            MessagingCenter.Subscribe<HomeViewModel>(this, AppSettings.NotificationBounce, async sender =>
            {
                disableAllButtons();
                enabledAllButtons();
            });
            MessagingCenter.Subscribe<HomeViewModel>(this, AppSettings.ReviewBounce, async sender =>
            {
                disableAllButtons();
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                // A fresh review view model is placed on the singleton before the review page is
                // pushed.
                mainViewModel.ReviewRecommender = new ReviewRecommenderViewModel();
                await pageService.PushAsync(new ReviewRecommenderPage());
                enabledAllButtons();
            });
            MessagingCenter.Subscribe<HomeViewModel>(this, AppSettings.SesionBounce, async sender =>
            {
                disableAllButtons();
                // Signing out needs confirmation. On yes, the stored email, password and user id
                // are emptied, the landing view model is reset, and the whole navigation stack is
                // replaced by LandingPage.
                bool session = await Application.Current.MainPage.DisplayAlert("Cerrar sesión", "¿Desea cerrar sesión?", "cerrar sesion", "cancelar");
                if (session)
                {
                    Settings.StoreUserEmail = string.Empty;
                    Settings.StoreUserPassword = string.Empty;
                    Settings.StoreUserId = string.Empty;
                    MainViewModel mainViewModel = MainViewModel.GetInstance();
                    mainViewModel.Landing = new LandingViewModel();

                    Application.Current.MainPage = new NavigationPage(new LandingPage());
                }
                else
                {
                    enabledAllButtons();
                    return;
                }
                enabledAllButtons();
            });
            // ReloadUser is not awaited, so the steps below run before the login reply arrives.
            ReloadUser();
            // Returning false makes the timer fire once. Four seconds after appearing, regLabel
            // slides 100 units down and fades out over 250 ms, and neither animation is awaited.
            Device.StartTimer(TimeSpan.FromSeconds(4), () =>
            {
                Task.WhenAny(regLabel.TranslateTo(0, 100, 250, Easing.Linear), regLabel.FadeTo(0, 250, Easing.Linear));
                return false;
            });
            addRestButon.IsEnabled = true;
            permitirNotificaciones = true;
            // The foreground poll starts again on every appearance; a loop still waiting from an
            // earlier appearance goes on instead, so one loop polls at a time.
            CargarNotificacionPrimerPlano();
            // The loop above is not awaited and runs only until its first request, so this count
            // still reflects the list from an earlier fill. An empty list sets the check icon.
            if (Notificaciones.Count() == 0)
            {
                MostrarIconoNotificacion(false);
            }
        }

        /// <summary>
        /// Signs in again with the stored email and password to refresh the name, photo, opinion
        /// count and photo count in the summary.
        /// </summary>
        private async void ReloadUser()
        {
            ApiServices apiServices = new ApiServices();
            var recomendador = await apiServices.Login(Settings.StoreUserEmail, Settings.StoreUserPassword);
            // A failed or refused sign-in keeps the summary already shown.
            if (recomendador != null)
            {
                NameUserReload.Text = $"{recomendador.Nombre} este es tu resumen";
                ProfilePicReload.Source = recomendador.FotoPerfil;
                TotalOpinionsReload.Text = recomendador.TotalOpinions;
                TotalFotosReload.Text = recomendador.TotalFotos;
            }
        }

        protected override void OnDisappearing()
        {
            // Clearing the flag lets the loop exit after its current delay. It is set before the
            // base call and the unsubscriptions.
            permitirNotificaciones = false;
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<HomeViewModel>(this, AppSettings.PlayMessage);
            MessagingCenter.Unsubscribe<HomeViewModel>(this, AppSettings.PauseMessage);
            MessagingCenter.Unsubscribe<HomeViewModel>(this, AppSettings.FollowerBounce);
            MessagingCenter.Unsubscribe<HomeViewModel>(this, AppSettings.CuponBounce);
            MessagingCenter.Unsubscribe<HomeViewModel>(this, AppSettings.PhotosBounce);
            MessagingCenter.Unsubscribe<HomeViewModel>(this, AppSettings.NotificationBounce);
            MessagingCenter.Unsubscribe<HomeViewModel>(this, AppSettings.ReviewBounce);
            MessagingCenter.Unsubscribe<HomeViewModel>(this, AppSettings.SesionBounce);
        }

        private void disableAllButtons()
        {
        }

        private void enabledAllButtons()
        {
        }

        public void AppearingCommentary(object sender, EventArgs e)
        {
            // Event handler that moves keyboard focus to EditorComment.
            EditorComment.Focus();
        }

        /// <summary>
        /// Event handler that reloads the notification list whenever it is raised, independently of
        /// the polling loop.
        /// </summary>
        public void AppearingHistory(object sender, EventArgs e)
        {
            CargarNotificaciones();
        }

        /// <summary>
        /// One-shot load that shows the isRunningHistory spinner. If CheckConnection returns
        /// anything other than "ok", it only stops the spinner and leaves the list untouched.
        /// </summary>
        private async void CargarNotificaciones()
        {
            isRunningHistory.IsRunning = true;
            var connection = await apiServices.CheckConnection();
            if (connection.Equals("ok"))
            {
                try
                {
                    ObservableCollection<Notificacion> notificaciones = await apiServices.GetList<Notificacion>($"{url.GetApiURL()}api/notificacion/ByRecommender/{Settings.StoreUserId}");

                    // The list is refilled from the reply, so an empty reply leaves it empty under
                    // the no-notification message.
                    Notificaciones.Clear();
                    ListHistory.FlowItemsSource = Notificaciones;

                    foreach (var item in notificaciones)
                    {
                        Notificaciones.Add(new Notificacion
                        {
                            IdNotificacion = item.IdNotificacion,
                            idTipo = item.idTipo,
                            Vista = item.Vista,
                            Titulo = item.Titulo,
                            FotoPerfil = item.FotoPerfil,
                            FechaTexto = item.FechaTexto,
                            Descripcion = item.Descripcion,
                            TipoNotificacion = item.TipoNotificacion,
                            ColorNoti = (item.Vista == false) ? "#9f9f9f" : "#1da1f2"
                        });

                    }

                    ListHistory.FlowItemsSource = Notificaciones;
                    // With items present, the tab icon follows the same Vista rule as the loop; an
                    // empty reply shows the message and the check icon.
                    if (notificaciones.Count > 0)
                    {
                        NoNotification.IsVisible = false;

                        List<Notificacion> NotificacionesVistas = Notificaciones.Where(p => p.Vista == true).ToList();
                        if (NotificacionesVistas.Count > 0)
                        {
                            MostrarIconoNotificacion(true);
                        }
                        else
                        {
                            MostrarIconoNotificacion(false);
                        }
                    }
                    else
                    {
                        NoNotification.IsVisible = true;
                        MostrarIconoNotificacion(false);
                    }
                    isRunningHistory.IsRunning = false;
                }

                catch (Exception e)
                {
                    Console.WriteLine("error api:" + e.ToString());
                    isRunningHistory.IsRunning = false;
                    NoNotification.IsVisible = true;
                }
            }
            else
            {
                isRunningHistory.IsRunning = false;
            }

        }

        public void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap's CommandParameter is expected to be the tapped Notificacion.
            var param = (e as TappedEventArgs).Parameter;
            Notificacion noti = param as Notificacion;
            // The tapped item gets the same color the lists give items with Vista false, before
            // NotiRedirect receives it.
            noti.ColorNoti = "#9f9f9f";

            NotiRedirect redirect = new NotiRedirect();
            redirect.RedirectNavigation(noti);
        }

        /// <summary>
        /// A true argument selects exclamacion.png and false selects check.png for the
        /// notifications tab.
        /// </summary>
        private void MostrarIconoNotificacion(bool sinVer)
        {
            if (sinVer)
            {
                ContentNotifi.Icon = (FileImageSource)ImageSource.FromFile("exclamacion.png");
            }
            else
            {
                ContentNotifi.Icon = (FileImageSource)ImageSource.FromFile("check.png");
            }
        }
    }
}

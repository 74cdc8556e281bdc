using Acr.UserDialogs;
using DLToolkit.Forms.Controls;
using FFImageLoading.Transformations;
using QuavoFen.Models;
using QuavoFen.ViewModels;
using Plugin.ExternalMaps;
using Plugin.FacebookClient;
using Plugin.Media;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : TabbedPage
    {
        /// <summary>
        /// Tabbed home page. It binds several lists to itself and rebuilds the first tab's data
        /// when the user returns to it. The current parameter is not read here.
        /// </summary>
        public HomePage(int current)
        {
            // Any Facebook session is ended every time the page is built, before the XAML is
            // loaded.
            CrossFacebookClient.Current.Logout();
            InitializeComponent();
            ListCategories.BindingContext = this;
            MyBestList.BindingContext = this;
            MyPopularList.BindingContext = this;
            SeguidosList.BindingContext = this;

            MyPopularList.FlowColumnTemplate = new DataTemplate(() => {
                var grid = new Grid { Padding = 5, RowSpacing = 5, ColumnSpacing = 5 };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                var button = new Button() { TextColor = Color.Black, BackgroundColor = Color.White, BorderWidth = 1,HeightRequest=50,WidthRequest=100, FontSize=Device.GetNamedSize(NamedSize.Micro,typeof(Button)),BorderColor=Color.LightGray };
                button.SetBinding(Button.TextProperty, new Binding("Descripcion"));
                Grid.SetRowSpan(button, 1);
                // The command comes from the ListCategories binding context, which the constructor
                // sets to this page, so each button calls CategoryCommand with its own item as the
                // parameter.
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext. CategoryCommand", source: ListCategories));
                button.SetBinding(Button.CommandParameterProperty, new Binding("."));
                grid.Children.Add(button);
                return grid;

            });
        }
        async void Actualizar()
        {
            UserDialogs.Instance.ShowLoading("Cargando...");
            HomeViewModel view = new HomeViewModel();
            FlowListView panel = this.FindByName<FlowListView>("PanelInicio");
            // The column count is set before the data is loaded, so the panel always shows five
            // columns.
            panel.FlowColumnCount = 5;
            await view.GetReload(panel);
            panel.FlowItemsSource = view.ReviewReload;
            view.CargarDatosSignIn();
            // These values are read after CargarDatosSignIn and copied into the header labels.
            ProfilePicReload.Source = Models.Uss.Actual.ProfilePic;
            NameUserReload.Text = Models.Uss.Actual.UserName;
            TotalOpinionsReload.Text = Models.Uss.Actual.TotalOpinions.ToString();
            TotalFotosReload.Text = Models.Uss.Actual.TotalFotos.ToString();
            BoxViewReload.BackgroundColor = Color.FromHex(status.ColorName);
            animationView.Animation = status.StatusPic;
            // If an earlier await throws, this line is never reached and the loading dialog stays
            // open.
            UserDialogs.Instance.HideLoading();
        }
        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            // Reload only runs on the first tab. The flag flips each time that tab is selected, so
            // Actualizar runs on every second selection of it.
            if (this.CurrentPage == this.Children[0])
            {
                if (reload == false)
                {
                    reload = true;
                }
                else
                {
                    reload = false;
                    Actualizar();
                }
            }
        }
        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // Null or empty text posts nothing and shows no message.
            if (!string.IsNullOrEmpty(EditorComment.Text)){
                UserDialogs.Instance.ShowLoading("Actualizando...");
                await statusesorizontalViewModel.UpdateStatus(status.Id, status.UserId, EditorComment.Text);
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Toast("Status actualizado.");
            }

        }
        int conta;
    }
}

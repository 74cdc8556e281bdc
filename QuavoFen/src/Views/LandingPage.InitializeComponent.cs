/*
 * Builds the landing page in code: the page binds to the Locator's Main, and the root layout binds
 * to its Landing property.
 */
using System;
using DLToolkit.Forms.Controls;
using QuavoFen.MarkUpExtention;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace QuavoFen.Views
{
    public partial class LandingPage : ContentPage
    {
        private StackLayout ListCategories;
        private FlowListView MyBestList;
        private FlowListView SeguidosList;
        private Button mail;

        /// <summary>
        /// The four fields are set only at the end, after every control is built.
        /// </summary>
        private void InitializeComponent()
        {
            Color Resource(string key) => (Color)Application.Current.Resources[key];
            ImageSource Embedded(string resourceId) =>
                (ImageSource)new EmbeddedImage { ResourceId = resourceId }.ProvideValue(null);

            NavigationPage.SetHasNavigationBar(this, false);
            SetBinding(BindingContextProperty, new Binding("Main", source: Application.Current.Resources["Locator"]));

            var header = new Grid();
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100) });
            header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100) });

            var headerBackground = new Image
            {
                Source = Embedded("QuavoFen.Images.header_one.png"),
                Aspect = Aspect.Fill
            };
            Grid.SetColumnSpan(headerBackground, 3);
            Grid.SetRowSpan(headerBackground, 3);
            header.Children.Add(headerBackground);

            var logo = new Image
            {
                Source = Embedded("QuavoFen.Images.helpmere.png"),
                Aspect = Aspect.AspectFit
            };
            Grid.SetColumn(logo, 0);
            Grid.SetRow(logo, 0);
            Grid.SetColumnSpan(logo, 3);
            header.Children.Add(logo);

            var searchButton = new Button
            {
                Text = "Buscar Restaurant",
                BorderRadius = 20,
                BackgroundColor = Resource("secondaryColor"),
                HeightRequest = 40,
                TextColor = Color.White,
                BorderColor = Resource("secondaryColor"),
                BorderWidth = 1,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                Image = "search.png"
            };
            searchButton.SetBinding(Button.CommandProperty, "SearchPlaceCommand");
            Grid.SetColumn(searchButton, 1);
            Grid.SetRow(searchButton, 1);
            header.Children.Add(searchButton);

            var titleGrid = new Grid();
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var bestTitle = new Label
            {
                Text = "Mejores restaurantes:",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Resource("colorTitle"),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(bestTitle, 0);
            titleGrid.Children.Add(bestTitle);

            var loginButton = new Button
            {
                Text = "Iniciar Sesión",
                TextColor = Resource("primaryColor"),
                BorderRadius = 20,
                BackgroundColor = Color.White,
                HeightRequest = 40,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            loginButton.SetBinding(Button.CommandProperty, "LoginCommand");
            Grid.SetColumn(loginButton, 1);
            titleGrid.Children.Add(loginButton);

            var activity = new ActivityIndicator
            {
                WidthRequest = 30,
                HeightRequest = 30,
                Color = Color.Gray
            };
            activity.SetBinding(ActivityIndicator.IsRunningProperty, "IsRefreshing", BindingMode.TwoWay);
            activity.SetBinding(VisualElement.IsVisibleProperty, "IsRefreshing", BindingMode.TwoWay);

            var reloadButton = new Button
            {
                Text = "Recargar",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                TextColor = Color.Gray
            };
            reloadButton.SetBinding(Button.CommandProperty, "ReloadCommand");
            reloadButton.SetBinding(VisualElement.IsVisibleProperty, "IsReloadVisible");

            var categoriesTitle = new Label
            {
                Text = "Explora las categorías",
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Gray
            };

            var categoriesView = new CollectionView
            {
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal) { Span = 2 },
                ItemTemplate = new DataTemplate(new CategoryTemplate { root = this }.LoadDataTemplate)
            };
            categoriesView.SetBinding(ItemsView.ItemsSourceProperty, "FoodType");

            var categoriesStack = new StackLayout { HeightRequest = 110 };
            categoriesStack.Children.Add(categoriesView);

            var bestList = new FlowListView
            {
                SeparatorVisibility = SeparatorVisibility.Default,
                HasUnevenRows = true,
                FlowColumnCount = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 459
            };
            bestList.SetBinding(FlowListView.FlowItemTappedCommandProperty, "ItemTappedCommand");
            bestList.SetBinding(FlowListView.FlowLastTappedItemProperty, "LastTappedItem");
            bestList.SetBinding(FlowListView.FlowItemsSourceProperty, "BestRestaurants");
            bestList.SetValue(FlowListView.FlowColumnTemplateProperty,
                new DataTemplate(new BestRestaurantTemplate { root = this }.LoadDataTemplate));

            var recentTitle = new Label
            {
                Text = "Publicaciones Recientes",
                TextColor = Resource("primaryColor"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
            };

            var followedList = new FlowListView
            {
                SeparatorVisibility = SeparatorVisibility.Default,
                HasUnevenRows = true,
                FlowColumnCount = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 520
            };
            followedList.SetBinding(FlowListView.FlowItemTappedCommandProperty, "ItemTappedCommand");
            followedList.SetBinding(FlowListView.FlowLastTappedItemProperty, "LastTappedItem");
            followedList.SetBinding(FlowListView.FlowItemsSourceProperty, "LastOpinions");
            followedList.SetValue(FlowListView.FlowColumnTemplateProperty,
                new DataTemplate(new OpinionTemplate { root = this }.LoadDataTemplate));

            var communityStack = new StackLayout();
            communityStack.Children.Add(new Label
            {
                Text = "¡FORMA PARTE DE NUESTRA COMUNIDAD! ",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Resource("colorTitle"),
                HorizontalOptions = LayoutOptions.Center
            });
            communityStack.Children.Add(new Label
            {
                Text = "Comienza a contestar encuestas, escribe tu primer reseña y puntea tus restaurantes favoritos, para que ayudes a más Recommender a conocer a los mejores lugares y tus gustos.",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Resource("primaryColor"),
                HorizontalOptions = LayoutOptions.Center
            });
            communityStack.Children.Add(new Image { Source = Embedded("QuavoFen.Images.helpmito.png") });

            var communityFrame = new Frame
            {
                BorderColor = Resource("primaryColor"),
                HasShadow = Device.RuntimePlatform == Device.Android,
                Content = communityStack
            };

            var contactStack = new StackLayout { Margin = new Thickness(0, 10, 0, 0) };
            contactStack.Children.Add(new BoxView
            {
                BackgroundColor = Resource("primaryColor"),
                HeightRequest = 2
            });
            contactStack.Children.Add(new Label
            {
                Text = "CONTACTO",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.Center
            });
            contactStack.Children.Add(new Image { Source = Embedded("QuavoFen.Images.mapa.png") });

            var mailButton = new Button
            {
                Text = "Envianos un correo",
                BackgroundColor = Resource("primaryColor"),
                TextColor = Color.White
            };
            mailButton.Clicked += mail_Clicked;
            contactStack.Children.Add(mailButton);

            var smsButton = new Button
            {
                Text = "Envianos un SMS",
                BackgroundColor = Resource("primaryColor"),
                TextColor = Color.White
            };
            smsButton.Clicked += sms_Clicked;
            contactStack.Children.Add(smsButton);

            var contentStack = new StackLayout { Padding = new Thickness(2) };
            contentStack.Children.Add(titleGrid);
            contentStack.Children.Add(activity);
            contentStack.Children.Add(reloadButton);
            contentStack.Children.Add(categoriesTitle);
            contentStack.Children.Add(categoriesStack);
            contentStack.Children.Add(bestList);
            contentStack.Children.Add(recentTitle);
            contentStack.Children.Add(followedList);
            contentStack.Children.Add(communityFrame);
            contentStack.Children.Add(contactStack);

            var contentFrame = new Frame
            {
                Margin = new Thickness(5),
                HasShadow = true,
                Content = contentStack
            };

            var scrollStack = new StackLayout { BackgroundColor = Color.White };
            scrollStack.Children.Add(header);
            scrollStack.Children.Add(contentFrame);

            var scroll = new ScrollView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Always,
                Content = scrollStack
            };

            var mainStack = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(mainStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainStack, AbsoluteLayoutFlags.All);
            mainStack.Children.Add(scroll);

            var scanStack = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(scanStack, new Rectangle(0.97, 0.97, 50, 50));
            AbsoluteLayout.SetLayoutFlags(scanStack, AbsoluteLayoutFlags.PositionProportional);
            var scanTap = new TapGestureRecognizer();
            scanTap.SetBinding(TapGestureRecognizer.CommandProperty, "ScanPreviewCommand");
            scanStack.GestureRecognizers.Add(scanTap);
            scanStack.Children.Add(new Image
            {
                Source = Embedded("QuavoFen.Images.camara.png"),
                Opacity = 0.7
            });

            var root = new AbsoluteLayout();
            root.SetBinding(BindingContextProperty, "Landing");
            root.Children.Add(mainStack);
            root.Children.Add(scanStack);

            ListCategories = categoriesStack;
            MyBestList = bestList;
            SeguidosList = followedList;
            mail = mailButton;

            Content = root;
        }
    }
}

/*
 * Builds a profile screen in code, binding the page to the "Main" object of the "Locator" resource
 * and the layout to its Profile: stats, follow buttons, an opinions list and a load-more button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DLToolkit.Forms.Controls;

using QuavoFen.Models;
using QuavoFen.Views;
using QuavoFen.Helpers;
using QuavoFen.ViewModels;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        private ContentPage profilePage;
        private Label RecommenderId;
        private Label TotalOpinionsReload;
        private Label TotalFotosReload;
        private Label NombreRecommender;
        private FlowListView RecommenderList;

        public ProfilePage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var resources = Application.Current.Resources;

            profilePage = this;
            SetBinding(BindingContextProperty, new Binding("Main", source: resources["Locator"]));
            Title = "Recommender";

            Label StatLabel(string path, int column)
            {
                var label = new Label { HorizontalOptions = LayoutOptions.Center, TextColor = Color.Black };
                label.SetBinding(Label.TextProperty, path);
                Grid.SetColumn(label, column);
                Grid.SetRow(label, 1);
                return label;
            }

            Label Divider(int column)
            {
                var label = new Label { Text = "|", HorizontalOptions = LayoutOptions.Center };
                Grid.SetColumn(label, column);
                Grid.SetRow(label, 1);
                return label;
            }

            Label Caption(string text, int column, int span, LayoutOptions options)
            {
                var label = new Label
                {
                    Text = text,
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalOptions = options
                };
                Grid.SetColumn(label, column);
                Grid.SetColumnSpan(label, span);
                Grid.SetRow(label, 2);
                return label;
            }

            Button RoundButton(string glyph, string commandPath)
            {
                var button = new Button
                {
                    Text = glyph,
                    FontFamily = (string)resources["FontAwesomeSolid"],
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                    TextColor = Color.White,
                    WidthRequest = 60,
                    HeightRequest = 60,
                    CornerRadius = 30,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                button.SetBinding(Button.CommandProperty, commandPath);
                return button;
            }

            Label ActionCaption(string text)
            {
                return new Label
                {
                    Text = text,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    FontAttributes = FontAttributes.Italic,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = (Color)resources["colorDescription"]
                };
            }

            StackLayout ActionStack(int column, params View[] views)
            {
                var stack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };
                foreach (var view in views)
                    stack.Children.Add(view);
                Grid.SetColumn(stack, column);
                Grid.SetRow(stack, 0);
                Grid.SetRowSpan(stack, 2);
                return stack;
            }

            var mainStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            mainStack.SetBinding(BindingContextProperty, "Profile");

            RecommenderId = new Label { IsVisible = false };
            RecommenderId.SetBinding(Label.TextProperty, "RecommenderId");
            mainStack.Children.Add(RecommenderId);

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(100) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(120) },
                    new RowDefinition { Height = new GridLength(5) },
                    new RowDefinition { Height = new GridLength(90) }
                }
            };

            var profileImage = new Image { Aspect = Aspect.AspectFill };
            profileImage.SetBinding(Image.SourceProperty, "ProfilePic");
            var imageStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 100,
                Padding = new Thickness(5),
                Children =
                {
                    new Frame
                    {
                        BackgroundColor = Color.White,
                        Padding = new Thickness(2),
                        WidthRequest = 100,
                        HeightRequest = 100,
                        Content = profileImage
                    }
                }
            };
            Grid.SetColumn(imageStack, 0);
            Grid.SetRow(imageStack, 0);
            headerGrid.Children.Add(imageStack);

            var statsGrid = new Grid
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(.05, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(.05, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(.05, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(.05, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            TotalOpinionsReload = StatLabel("TotalOpinions", 0);
            statsGrid.Children.Add(TotalOpinionsReload);
            statsGrid.Children.Add(Divider(1));
            TotalFotosReload = StatLabel("TotalFotos", 2);
            statsGrid.Children.Add(TotalFotosReload);
            statsGrid.Children.Add(Divider(3));
            statsGrid.Children.Add(StatLabel("TotalFollwers", 4));
            statsGrid.Children.Add(Divider(5));
            statsGrid.Children.Add(StatLabel("TotalFollowersSiguiendo", 6));

            statsGrid.Children.Add(Caption("Reviews", 0, 1, LayoutOptions.Center));
            statsGrid.Children.Add(Caption("Fotos", 2, 1, LayoutOptions.Center));
            statsGrid.Children.Add(Caption("Seguidores", 4, 3, LayoutOptions.Start));
            statsGrid.Children.Add(Caption("Seguidos", 6, 3, LayoutOptions.Start));

            NombreRecommender = new Label
            {
                IsVisible = false,
                IsEnabled = false,
                TextColor = (Color)resources["colorTitle"],
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            NombreRecommender.SetBinding(Label.TextProperty, "Name");
            NombreRecommender.PropertyChanged += NombreRecommender_PropertyChanged;
            Grid.SetColumn(NombreRecommender, 0);
            Grid.SetColumnSpan(NombreRecommender, 3);
            Grid.SetRow(NombreRecommender, 2);
            statsGrid.Children.Add(NombreRecommender);

            var addressLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                FontAttributes = FontAttributes.Italic,
                TextColor = (Color)resources["colorDescription"],
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            addressLabel.SetBinding(Label.TextProperty, "Direccion");
            Grid.SetColumn(addressLabel, 0);
            Grid.SetColumnSpan(addressLabel, 7);
            Grid.SetRow(addressLabel, 3);
            statsGrid.Children.Add(addressLabel);

            var statsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { statsGrid }
            };
            Grid.SetColumn(statsStack, 1);
            Grid.SetRow(statsStack, 0);
            headerGrid.Children.Add(statsStack);

            var lineStack = new StackLayout
            {
                Children = { new BoxView { HeightRequest = 1, BackgroundColor = Color.LightGray } }
            };
            Grid.SetRow(lineStack, 1);
            Grid.SetColumn(lineStack, 0);
            Grid.SetColumnSpan(lineStack, 2);
            headerGrid.Children.Add(lineStack);

            var actionsGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(50) },
                    new RowDefinition { Height = new GridLength(50) }
                }
            };

            var followersButton = RoundButton("\uF500", "SeguidoresCommand");
            followersButton.BackgroundColor = (Color)resources["secondaryColor"];
            actionsGrid.Children.Add(ActionStack(0, followersButton, ActionCaption("Seguidores")));

            var followingButton = RoundButton("\uF007", "SiguiendoCommand");
            followingButton.BackgroundColor = (Color)resources["secondaryColor"];
            actionsGrid.Children.Add(ActionStack(1, followingButton, ActionCaption("Seguidos")));

            var followButton = RoundButton("\uF234", "AgregarAmigoCommand");
            followButton.SetBinding(IsEnabledProperty, "BotonEnable");
            followButton.SetBinding(IsVisibleProperty, "SeguirVisible", BindingMode.TwoWay);
            followButton.BackgroundColor = (Color)resources["secondaryColor"];
            var followCaption = ActionCaption("Seguir");
            followCaption.SetBinding(IsVisibleProperty, "SeguirVisible", BindingMode.TwoWay);

            var unfollowButton = RoundButton("\uF4FC", "DejardeSeguirCommand");
            unfollowButton.SetBinding(IsEnabledProperty, "BotonEnable");
            unfollowButton.SetBinding(IsVisibleProperty, "DejardeSeguirVisible", BindingMode.TwoWay);
            unfollowButton.BackgroundColor = Color.FromHex("#4A9BFF");
            var unfollowCaption = ActionCaption("Siguiendo");
            unfollowCaption.SetBinding(IsVisibleProperty, "DejardeSeguirVisible", BindingMode.TwoWay);

            actionsGrid.Children.Add(ActionStack(2, followButton, followCaption, unfollowButton, unfollowCaption));

            var actionsStack = new StackLayout { Children = { actionsGrid } };
            Grid.SetColumn(actionsStack, 0);
            Grid.SetColumnSpan(actionsStack, 2);
            Grid.SetRow(actionsStack, 2);
            headerGrid.Children.Add(actionsStack);

            mainStack.Children.Add(headerGrid);

            var scroll = new ScrollView();

            RecommenderList = new FlowListView
            {
                BackgroundColor = Color.FromHex("#F2F2F2"),
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                FlowColumnCount = 1
            };
            RecommenderList.SetBinding(FlowListView.FlowItemTappedCommandProperty, "ItemTappedCommand");
            RecommenderList.SetBinding(FlowListView.FlowLastTappedItemProperty, "LastTappedItem");
            RecommenderList.SetBinding(FlowListView.FlowItemsSourceProperty, "OpinionsRecommender");
            RecommenderList.SetBinding(HeightRequestProperty, "HeightListComments");

            var templateLoader = new OpinionTemplate();
            var opinionTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { opinionTemplate, RecommenderList, mainStack, scroll, this };
            templateLoader.root = this;
            RecommenderList.FlowColumnTemplate = opinionTemplate;
            mainStack.Children.Add(RecommenderList);

            var loadingIndicator = new ActivityIndicator
            {
                IsRunning = true,
                WidthRequest = 30,
                HeightRequest = 30,
                Color = Color.Gray
            };
            loadingIndicator.SetBinding(IsVisibleProperty, "IsRefreshing", BindingMode.TwoWay);
            mainStack.Children.Add(loadingIndicator);

            var moreButton = new Button
            {
                Text = "Ver más opiniones",
                BackgroundColor = (Color)resources["secondaryColor"],
                TextColor = Color.White
            };
            moreButton.SetBinding(Button.CommandProperty, "MasOpinionesCommand");
            moreButton.SetBinding(IsVisibleProperty, "MasOpinionesVisible", BindingMode.TwoWay);
            mainStack.Children.Add(moreButton);

            scroll.Content = mainStack;
            Content = scroll;
        }

        /// <summary>
        /// The hidden label's PropertyChanged fires for every property, so the title is reset each
        /// time and follows the bound "Name" text.
        /// </summary>
        private void NombreRecommender_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            profilePage.Title = NombreRecommender.Text;
        }
    }
}

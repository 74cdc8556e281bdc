/*
 * Builds in code the view for one home-page feed entry: a header with the reviewer's round photo
 * and name, then the review with the restaurant's logo and name, title, row of stars, date,
 * comment text and photo. Every shown value comes from a binding to a property of the item, so the
 * tree stays empty until a binding context is set. Tap commands are bound to the binding contexts
 * of MyPopularList and SeguidosList, and the item's ids are passed as parameters. The stars' cells
 * come from LoadStarItemTemplate, which inflates the page's StarItemTemplate resource.
 */
using DLToolkit.Forms.Controls;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    public partial class HomePage : TabbedPage
    {
        /// <summary>
        /// Returns a new view tree on each call, in the same way LoadStarItemTemplate serves as the
        /// factory for a DataTemplate.
        /// </summary>
        private object LoadFeedItemTemplate()
        {
            var itemGrid = new Grid { Padding = new Thickness(10) };
            // The first column is 100 wide and the first row 70 high, so the 70x70 profile picture
            // fits into cell (0,0) with room to spare, and the name takes the rest of that row.
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var itemTap = new TapGestureRecognizer();
            itemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext. RestaurantCommand", source: MyPopularList));
            // No source is given here, so IdEmpresa is read from the feed item itself, while the
            // command comes from the list's context.
            itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IdEmpresa");
            itemGrid.GestureRecognizers.Add(itemTap);

            // Its border color is read from the application resources by key, and the cast to
            // Color expects that entry to hold a Color.
            var profilePic = new CircleImage
            {
                BorderColor = (Color)App.Current.Resources["accentGrayColor"],
                HeightRequest = 70,
                WidthRequest = 70,
                BorderThickness = 1,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            profilePic.SetBinding(Image.SourceProperty, "FotoCliente");
            Grid.SetColumn(profilePic, 0);
            Grid.SetRow(profilePic, 0);

            var recommenderTap = new TapGestureRecognizer();
            // The binding's source is SeguidosList, so RecommenderCommand is looked up on that
            // list's BindingContext rather than on the feed item.
            recommenderTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RecommenderCommand", source: SeguidosList));
            // The tapped item's IdCliente goes to the command, so tapping the photo acts on the
            // reviewer, and tapping the whole entry passes IdEmpresa.
            recommenderTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IdCliente");
            // This recognizer sits on the picture, and the one for the whole entry sits on
            // itemGrid.
            profilePic.GestureRecognizers.Add(recommenderTap);
            itemGrid.Children.Add(profilePic);

            var nameLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            nameLabel.SetBinding(Label.TextProperty, "Nombre");
            Grid.SetColumn(nameLabel, 1);
            Grid.SetRow(nameLabel, 0);
            itemGrid.Children.Add(nameLabel);

            // The review block sits in row 1 and spans both columns, so it runs under the picture
            // as well as the name.
            var reviewStack = new StackLayout();
            Grid.SetColumn(reviewStack, 0);
            Grid.SetColumnSpan(reviewStack, 2);
            Grid.SetRow(reviewStack, 1);

            // The restaurant header is a separate grid with its own tap recognizer, so a tap
            // inside it can reach a different command than a tap elsewhere on the entry.
            var restaurantGrid = new Grid { Padding = new Thickness(10) };
            restaurantGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
            restaurantGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            restaurantGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var restaurantTap = new TapGestureRecognizer();
            restaurantTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext. RestaurantCommand", source: SeguidosList));
            restaurantTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IdEmpresa");
            restaurantGrid.GestureRecognizers.Add(restaurantTap);

            var restaurantImage = new Image
            {
                WidthRequest = 50,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.End,
                Aspect = Aspect.AspectFit
            };
            restaurantImage.SetBinding(Image.SourceProperty, "FotoRestaurant");
            Grid.SetColumn(restaurantImage, 0);
            restaurantGrid.Children.Add(restaurantImage);

            var restaurantLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)App.Current.Resources["colorTitle"],
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            restaurantLabel.SetBinding(Label.TextProperty, "NombreRestaurant");
            Grid.SetColumn(restaurantLabel, 1);
            restaurantGrid.Children.Add(restaurantLabel);
            reviewStack.Children.Add(restaurantGrid);

            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = (Color)App.Current.Resources["primaryColor"],
                HorizontalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, "TituloComentario");
            reviewStack.Children.Add(titleLabel);

            var ratingStack = new StackLayout();
            var ratingGrid = new Grid();
            ratingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ratingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ratingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The stars sit in the 10-high first row and the date in the 15-high second row. Both
            // use the middle of three equal columns, so they stay centered.
            ratingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            ratingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });

            // With FlowColumnCount set to 5, five items in StarsRanking fill one row, and a sixth
            // would start a second row.
            var starsList = new FlowListView
            {
                SeparatorVisibility = SeparatorVisibility.Default,
                HasUnevenRows = true,
                FlowColumnCount = 5,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            starsList.SetBinding(FlowListView.FlowItemTappedCommandProperty, "ItemTappedCommand");
            starsList.SetBinding(FlowListView.FlowLastTappedItemProperty, "LastTappedItem");
            starsList.SetBinding(FlowListView.FlowItemsSourceProperty, "StarsRanking");
            Grid.SetColumn(starsList, 1);
            // Each column cell is built by LoadStarItemTemplate, so each star gets its own view
            // from the resource template.
            starsList.FlowColumnTemplate = new DataTemplate(LoadStarItemTemplate);
            ratingGrid.Children.Add(starsList);

            var dateLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = (Color)App.Current.Resources["colorDescription"],
                HorizontalOptions = LayoutOptions.Center
            };
            dateLabel.SetBinding(Label.TextProperty, "FechaOpinion");
            Grid.SetColumn(dateLabel, 1);
            Grid.SetRow(dateLabel, 1);
            ratingGrid.Children.Add(dateLabel);
            ratingStack.Children.Add(ratingGrid);
            reviewStack.Children.Add(ratingStack);

            var commentStack = new StackLayout { Padding = new Thickness(5) };
            var commentLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };
            commentLabel.SetBinding(Label.TextProperty, "Comentario");
            commentStack.Children.Add(commentLabel);

            var photoImage = new Image { Aspect = Aspect.AspectFit };
            // OneTime sets the photo once when the binding context is applied, and later changes
            // to Foto are not shown.
            photoImage.SetBinding(Image.SourceProperty, new Binding("Foto", BindingMode.OneTime));
            commentStack.Children.Add(photoImage);
            reviewStack.Children.Add(commentStack);

            // reviewStack was placed with Grid.SetRow and SetColumnSpan before it had children.
            // Those attached values take effect only now, when it is added to itemGrid.
            itemGrid.Children.Add(reviewStack);
            return itemGrid;
        }

        /// <summary>
        /// Builds one star of a review's rating from the page's StarItemTemplate resource.
        /// </summary>
        private object LoadStarItemTemplate()
        {
            // CreateContent builds a new view each time it is called, so star cells never share
            // one element.
            return ((DataTemplate)Resources["StarItemTemplate"]).CreateContent();
        }
    }
}

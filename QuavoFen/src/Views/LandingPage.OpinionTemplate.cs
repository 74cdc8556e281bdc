/*
 * Builds in code the visual card for one opinion. A header row holds a round profile photo beside
 * the name. Below it are a tappable restaurant row, a title, a star list with a date under it, and
 * the comment text with an optional photo. Almost every value comes from bindings on the card's
 * own binding context, but the two tap commands resolve against SeguidosList's BindingContext
 * while taking their parameter from the card. OpinionTemplate holds a LandingPage and forwards to
 * CreateRecommendationItem, so its root must be set before LoadDataTemplate runs.
 */
using QuavoFen.Models;
using QuavoFen.MarkUpExtention;
using QuavoFen.ViewModels;
using Plugin.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageCircle.Forms.Plugin.Abstractions;
using DLToolkit.Forms.Controls;


namespace QuavoFen.Views
{
    public partial class LandingPage : ContentPage
    {
        /// <summary>
        /// Each call builds a brand-new control tree with nothing cached or shared, so every card
        /// it returns can carry its own binding context.
        /// </summary>
        private View CreateRecommendationItem()
        {
            var itemGrid = new Grid
            {
                Padding = new Thickness(10)
            };
            // Column 0 is a fixed 100 units wide for the photo and column 1 takes the rest. Row 0
            // is 70 high to match the 70x70 picture, and row 1 takes whatever height remains.
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var profilePic = new CircleImage
            {
                StyleId = "ProfilePicReload",
                BorderColor = GetResourceColor("accentGrayColor"),
                HeightRequest = 70,
                WidthRequest = 70,
                BorderThickness = 1,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            profilePic.SetBinding(Image.SourceProperty, "FotoCliente");
            Grid.SetColumn(profilePic, 0);
            Grid.SetRow(profilePic, 0);
            var profileTap = new TapGestureRecognizer();
            // The explicit source means "BindingContext.RecommenderCommand" is read from
            // SeguidosList, not from the card's item. The parameter binding below has no source,
            // so each card's IdCliente is what reaches that shared command.
            profileTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RecommenderCommand", source: SeguidosList));
            profileTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IdCliente");
            profilePic.GestureRecognizers.Add(profileTap);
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

            // Spanning both columns of row 1 lets the detail section use the full card width under
            // the photo-and-name header.
            var detailStack = new StackLayout();
            Grid.SetColumn(detailStack, 0);
            Grid.SetColumnSpan(detailStack, 2);
            Grid.SetRow(detailStack, 1);

            var restaurantGrid = new Grid
            {
                Padding = new Thickness(10)
            };
            restaurantGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
            restaurantGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            restaurantGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // The tap is attached to the whole restaurant grid, so tapping the image, the name or
            // the padding between them all send IdEmpresa to RestaurantCommand on SeguidosList's
            // BindingContext.
            var restaurantTap = new TapGestureRecognizer();
            restaurantTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RestaurantCommand", source: SeguidosList));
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
            // No row is set, so the image sits in row 0, the only row this grid defines.
            Grid.SetColumn(restaurantImage, 0);
            restaurantGrid.Children.Add(restaurantImage);

            var restaurantName = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = GetResourceColor("colorTitle"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            restaurantName.SetBinding(Label.TextProperty, "NombreRestaurant");
            Grid.SetColumn(restaurantName, 1);
            restaurantGrid.Children.Add(restaurantName);

            detailStack.Children.Add(restaurantGrid);

            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = GetResourceColor("primaryColor"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, "TituloComentario");
            detailStack.Children.Add(titleLabel);

            var ratingStack = new StackLayout();
            var ratingGrid = new Grid();
            // Three equal star-sized columns center the middle column. The stars go in column 1 of
            // row 0, which is 10 high, and the date goes in column 1 of row 1, which is 15 high.
            ratingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ratingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ratingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ratingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            ratingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });

            // FlowColumnCount of 5 lays StarsRanking items out five to a row. For example, five
            // items fill one row and a sixth starts a second row, each cell drawn by
            // CreateStarColumnView.
            var starsList = new FlowListView
            {
                StyleId = "StarsList",
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                FlowColumnCount = 5,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FlowColumnTemplate = new DataTemplate(CreateStarColumnView)
            };
            // These three bindings have no source, so ItemTappedCommand, LastTappedItem and
            // StarsRanking are looked up on the card's own item, unlike the tap commands above.
            starsList.SetBinding(FlowListView.FlowItemTappedCommandProperty, "ItemTappedCommand");
            starsList.SetBinding(FlowListView.FlowLastTappedItemProperty, "LastTappedItem");
            starsList.SetBinding(FlowListView.FlowItemsSourceProperty, "StarsRanking");
            Grid.SetColumn(starsList, 1);
            ratingGrid.Children.Add(starsList);

            var dateLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = GetResourceColor("colorDescription"),
                HorizontalOptions = LayoutOptions.Center
            };
            dateLabel.SetBinding(Label.TextProperty, "FechaOpinion");
            Grid.SetColumn(dateLabel, 1);
            Grid.SetRow(dateLabel, 1);
            ratingGrid.Children.Add(dateLabel);

            ratingStack.Children.Add(ratingGrid);
            detailStack.Children.Add(ratingStack);

            var commentStack = new StackLayout
            {
                Padding = new Thickness(5)
            };
            var commentLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };
            commentLabel.SetBinding(Label.TextProperty, "Comentario");
            commentStack.Children.Add(commentLabel);

            var commentImage = new Image
            {
                Aspect = Aspect.AspectFit
            };
            // With OneTime, Foto is read when the card's binding context is set, and later
            // property-change notifications for Foto on that same item do not update the image.
            commentImage.SetBinding(Image.SourceProperty, new Binding("Foto", BindingMode.OneTime));
            commentStack.Children.Add(commentImage);

            detailStack.Children.Add(commentStack);
            // The detail stack is added last, after its whole subtree is built, with its column,
            // span and row already set when it was created.
            itemGrid.Children.Add(detailStack);

            return itemGrid;
        }

        /// <summary>
        /// The review card of SeguidosList, made by CreateRecommendationItem.
        /// </summary>
        private sealed class OpinionTemplate
        {
            /// <summary>
            /// LoadDataTemplate dereferences this field directly, so a null value throws
            /// NullReferenceException. It must be assigned before the first card is requested.
            /// </summary>
            internal LandingPage root;

            /// <summary>
            /// Returns a fresh card on every call by delegating to the page's builder. The object
            /// return type fits the Func&lt;object&gt; shape that a DataTemplate constructor
            /// accepts.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return root.CreateRecommendationItem();
            }
        }
    }
}

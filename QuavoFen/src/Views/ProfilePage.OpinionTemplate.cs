/*
 * Builds the review cards for RecommenderList and the stars in each card's rating row, entirely in
 * code. Both classes hand their LoadDataTemplate method to a DataTemplate, so the list calls it
 * once per visible item. Each call builds a fresh view tree whose bindings name properties of the
 * review item. The nested FlowListView takes its items from StarsRanking and draws each one with
 * StarTemplate. Colors are read from the application's resource dictionary, so colorTitle,
 * primaryColor and colorDescription must exist and hold a Color before any card is built.
 */
using DLToolkit.Forms.Controls;
using QuavoFen.MarkUpExtention;
using Xamarin.Forms;

namespace QuavoFen.Views
{
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// Builds the review cards of RecommenderList; parentValues and root keep the page's
        /// template, list, layouts and page at hand.
        /// </summary>
        private sealed class OpinionTemplate
        {
            internal object[] parentValues;
            internal ProfilePage root;

            /// <summary>
            /// Bindings here are set by path only, with no source, so they resolve against the
            /// BindingContext that the list gives the returned Grid, which is the review item for
            /// that row.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var restaurantImage = new Image {
                    WidthRequest = 100,
                    HeightRequest = 100,
                    Aspect = Aspect.AspectFit,
                };
                // The restaurant photo sits in a fixed 100 by 100 box, and AspectFit keeps its
                // proportions inside that box rather than stretching it.
                restaurantImage.SetBinding(Image.SourceProperty, "FotoRestaurant");

                var restaurantLabel = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = (Color)(Application.Current.Resources["colorTitle"]),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 5, 5, 5),
                };
                restaurantLabel.SetBinding(Label.TextProperty, "NombreRestaurant");

                var titleLabel = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    TextColor = (Color)(Application.Current.Resources["primaryColor"]),
                    HorizontalTextAlignment = TextAlignment.Center,
                };
                titleLabel.SetBinding(Label.TextProperty, "TituloComentario");

                var starTemplate = new StarTemplate();
                // With five flow columns, StarsRanking is laid out five items per row; for
                // example, a ranking with 3 entries fills the first three of five columns in one
                // row. Each cell is built by calling StarTemplate.LoadDataTemplate.
                FlowListView starsList = new FlowListView {
                    StyleId = @"StarsList",
                    SeparatorVisibility = SeparatorVisibility.Default,
                    HasUnevenRows = true,
                    FlowColumnCount = 5,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FlowColumnTemplate = new DataTemplate(starTemplate.LoadDataTemplate),
                };
                // The tap command and the last tapped item are looked up on the review item,
                // because the nested list inherits the card's binding context.
                starsList.SetBinding(FlowListView.FlowItemTappedCommandProperty, "ItemTappedCommand");
                starsList.SetBinding(FlowListView.FlowLastTappedItemProperty, "LastTappedItem");
                starsList.SetBinding(FlowListView.FlowItemsSourceProperty, "StarsRanking");
                // Column 1 is the middle of starsGrid's three equal star-width columns, so both
                // the stars and the date below them are centred.
                Grid.SetColumn(starsList, 1);

                var dateLabel = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    TextColor = (Color)(Application.Current.Resources["colorDescription"]),
                    HorizontalOptions = LayoutOptions.Center,
                };
                dateLabel.SetBinding(Label.TextProperty, "FechaOpinion");
                Grid.SetColumn(dateLabel, 1);
                Grid.SetRow(dateLabel, 1);

                // Row heights are absolute: 10 units for the stars and 15 for the date,
                // independent of how wide the card is.
                var starsGrid = new Grid {
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                    },
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(10) },
                        new RowDefinition { Height = new GridLength(15) },
                    },
                };
                starsGrid.Children.Add(starsList);
                starsGrid.Children.Add(dateLabel);

                var headerStack = new StackLayout {
                    Children = {
                        restaurantImage,
                        restaurantLabel,
                        titleLabel,
                        new StackLayout { Children = { starsGrid } },
                    },
                };

                var commentLabel = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    TextColor = Color.Black,
                    HorizontalTextAlignment = TextAlignment.Center,
                };
                commentLabel.SetBinding(Label.TextProperty, "Comentario");

                var commentImage = new Image {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                };
                // OneTime reads Foto only when the binding context is first applied; a later
                // change to Foto on the same item does not update this image.
                commentImage.SetBinding(Image.SourceProperty, new Binding("Foto", BindingMode.OneTime));

                var cardStack = new StackLayout {
                    Children = {
                        headerStack,
                        new StackLayout {
                            Children = { commentLabel, commentImage },
                            Padding = new Thickness(5, 5, 5, 5),
                        },
                    },
                    BackgroundColor = Color.White,
                    Padding = new Thickness(5, 5, 5, 5),
                };

                // A single star-sized row and column let cardStack take the whole cell, and
                // FillAndExpand lets the card stretch vertically within the list row.
                return new Grid {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                    RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                    Children = { cardStack },
                };
            }
        }

        /// <summary>
        /// Builds one star of a review's rating row.
        /// </summary>
        private sealed class StarTemplate
        {
            internal object LoadDataTemplate()
            {
                // A weight of 10 on the only column and the only row has the same effect as 1*, so
                // the star image fills the whole cell.
                ColumnDefinition column = new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) };
                RowDefinition row = new RowDefinition { Height = new GridLength(10, GridUnitType.Star) };
                Image starImage = new Image
                {
                    Source = (ImageSource)new EmbeddedImage() { ResourceId = "QuavoFen.Images.star.png" }.ProvideValue(null),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Aspect = Aspect.AspectFit,
                };
                Grid grid = new Grid();
                grid.ColumnDefinitions.Add(column);
                grid.RowDefinitions.Add(row);
                grid.Children.Add(starImage);
                return grid;
            }
        }
    }
}

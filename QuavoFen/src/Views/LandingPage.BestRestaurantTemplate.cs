/*
 * Builds, in code, the card view that MyBestList shows for each restaurant: a padded grid holding
 * white stacks with a ranking and star icon, a 100-by-100 profile image, and a centered name and
 * address. Labels and the profile image bind to fields of the item's binding context, so one tree
 * layout serves any item. Tapping the card runs a command taken from MyBestList's own binding
 * context, with the item's IdEmpresa as parameter. Colors come from GetResourceColor, and the
 * nested BestRestaurantTemplate hands out a new card per call through its root page.
 */
using QuavoFen.MarkUpExtention;
using QuavoFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    public partial class LandingPage : ContentPage
    {
        private View LoadBestListItemTemplate()
        {
            var itemGrid = new Grid
            {
                Padding = new Thickness(10)
            };
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var tapGesture = new TapGestureRecognizer();
            // The command source is MyBestList rather than the item, because each card's binding
            // context is a list entry while the command is read from the list's context.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext. RestaurantCommand", source: MyBestList));
            // With no explicit source, the parameter resolves against the tapped card's own
            // binding context.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("IdEmpresa"));
            itemGrid.GestureRecognizers.Add(tapGesture);

            var outerStack = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(3)
            };
            // One star-sized row and column let the outer stack fill the whole cell inside the
            // grid's 10-unit padding.
            Grid.SetColumn(outerStack, 0);
            Grid.SetRow(outerStack, 0);

            var innerStack = new StackLayout
            {
                BackgroundColor = Color.White
            };

            // EndAndExpand pushes the ranking number and its star to the right edge of the card.
            var rankingStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var rankingLabel = new Label
            {
                TextColor = GetResourceColor("colorTitle"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            rankingLabel.SetBinding(Label.TextProperty, new Binding("Ranking"));
            rankingStack.Children.Add(rankingLabel);

            var starImage = new Image
            {
                Source = (ImageSource)new EmbeddedImage { ResourceId = "QuavoFen.Images.star.png" }.ProvideValue(null),
                HeightRequest = 20,
                WidthRequest = 20
            };
            rankingStack.Children.Add(starImage);

            innerStack.Children.Add(rankingStack);

            var profileImage = new Image
            {
                HeightRequest = 100,
                WidthRequest = 100
            };
            profileImage.SetBinding(Image.SourceProperty, new Binding("FotoPerfil"));
            innerStack.Children.Add(profileImage);

            var infoStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Padding = new Thickness(2)
            };

            var nameLabel = new Label
            {
                TextColor = GetResourceColor("primaryColor"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("NombreComercial"));
            infoStack.Children.Add(nameLabel);

            var addressLabel = new Label
            {
                TextColor = GetResourceColor("colorDescription"),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                FontAttributes = FontAttributes.Italic,
                HorizontalTextAlignment = TextAlignment.Center
            };
            addressLabel.SetBinding(Label.TextProperty, new Binding("Direccion"));
            infoStack.Children.Add(addressLabel);

            innerStack.Children.Add(infoStack);
            outerStack.Children.Add(innerStack);
            itemGrid.Children.Add(outerStack);

            return itemGrid;
        }

        private Color GetResourceColor(string key)
        {
            // The page's own dictionary is checked first so a page-level key overrides the
            // application-wide one; the cast fails at run time if the value is not a Color.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return (Color)value;
            }
            return (Color)Application.Current.Resources[key];
        }

        /// <summary>
        /// The restaurant card of MyBestList, made by LoadBestListItemTemplate.
        /// </summary>
        private sealed class BestRestaurantTemplate
        {
            /// <summary>
            /// Must be set before LoadDataTemplate is called, or the call throws a
            /// NullReferenceException.
            /// </summary>
            internal LandingPage root;

            /// <summary>
            /// Each call builds a separate view tree, so no two cards share controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return root.LoadBestListItemTemplate();
            }
        }
    }
}

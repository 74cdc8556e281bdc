/*
 * Builds a single star cell for a review's star list: a data template creates a fixed 10-by-10
 * grid holding the embedded star image, and the view method turns that template into one view.
 */
using QuavoFen.MarkUpExtention;
using QuavoFen.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    public partial class LandingPage : ContentPage
    {
        private static DataTemplate CreateStarTemplate()
        {
            // The factory lambda runs on every CreateContent call, so each call yields a new grid
            // and image.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });

                var image = new Image
                {
                    Source = (ImageSource)new EmbeddedImage { ResourceId = "QuavoFen.Images.star.png" }.ProvideValue(null),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Aspect = Aspect.AspectFill
                };

                grid.Children.Add(image);
                return grid;
            });
        }

        /// <summary>
        /// One star cell of a review's star list, made from CreateStarTemplate.
        /// </summary>
        private View CreateStarColumnView()
        {
            // Each call also builds a new template; CreateContent returns object, hence the cast.
            return (View)CreateStarTemplate().CreateContent();
        }
    }
}

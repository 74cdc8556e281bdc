/*
 * Builds the cell template for the landing page's category list. Each cell is a one-cell grid
 * holding a bordered button that shows the item's Descripcion. The button's command comes from the
 * list's binding context, and its parameter is the item itself. The nested class produces one cell
 * by running that template on a given page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    public partial class LandingPage : ContentPage
    {
        private DataTemplate CreateCategoryTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(5),
                    RowSpacing = 5,
                    ColumnSpacing = 5
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var button = new Button
                {
                    TextColor = Color.Black,
                    BackgroundColor = Color.White,
                    BorderWidth = 1,
                    HeightRequest = 50,
                    WidthRequest = 100,
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
                    BorderColor = Color.LightGray
                };
                button.SetBinding(Button.TextProperty, "Descripcion");
                Grid.SetRowSpan(button, 1);
                // The source is ListCategories, so the command path is resolved on the list's
                // binding context rather than on the category item that each cell is bound to.
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext. CategoryCommand", source: ListCategories));
                // "." passes the whole bound item, so the command receives the category that was
                // tapped.
                button.SetBinding(Button.CommandParameterProperty, ".");

                grid.Children.Add(button);
                return grid;
            });
        }

        /// <summary>
        /// The category cell of the landing's category list, made from CreateCategoryTemplate.
        /// </summary>
        private sealed class CategoryTemplate
        {
            internal LandingPage root;

            internal object LoadDataTemplate()
            {
                // root must be assigned before this call. Each call builds a new template and a
                // new grid.
                return root.CreateCategoryTemplate().CreateContent();
            }
        }
    }
}

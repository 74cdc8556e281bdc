/*
 * Code-behind for a Xamarin.Forms page whose content comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateUserPage : ContentPage
	{
		public CreateUserPage()
		{
			// Builds the XAML-declared controls before anything uses them.
			InitializeComponent();
		}
	}
}

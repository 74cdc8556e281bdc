/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnviarSugerenciaOPreguntaPage : ContentPage
	{
		public EnviarSugerenciaOPreguntaPage()
		{
			// Builds the XAML-defined controls; named elements are null before this runs.
			InitializeComponent();
		}
	}
}

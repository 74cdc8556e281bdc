using QuavoFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    /// <summary>
    /// A restaurant's survey, shown modally from the restaurant page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyPage : ContentPage
    {
        public SurveyPage(string idEmpresa, string nombreEmpresa, int cara)
        {
            InitializeComponent();
            BindingContext = new SurveyViewModel(idEmpresa, nombreEmpresa, cara);
        }
    }
}

using QuavoFen.ViewModels;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : TabbedPage
    {
        public HomePage()
        {
            // Builds the XAML tabs; ListHistory exists only after this call.
            InitializeComponent();
        }
    }
}

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            // Must run first: RecommenderList is created here and is null before this call.
            InitializeComponent();

            Summary summary = new Summary();
            RecommenderList.ItemsSource = summary.GetListExpules();
        }
    }
}

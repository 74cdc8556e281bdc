using DLToolkit.Forms.Controls;
using QuavoFen.Infrastructure;
using QuavoFen.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen
{
    /// <summary>
    /// The shared application: its resources and the splash page it starts on.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// The Locator of the application resources, for code that binds to it directly.
        /// </summary>
        public static InstanceLocator Locator { get; private set; }

        public App()
        {
            InitializeComponent();
            FlowListView.Init();
            Locator = (InstanceLocator)Resources["Locator"];
            MainPage = new SplashPage();
        }
    }
}

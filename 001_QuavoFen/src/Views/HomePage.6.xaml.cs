using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : TabbedPage
    {
        /// <summary>
        /// Partial class; the compiled markup supplies the tab children.
        /// </summary>
        public HomePage ()
        {
            // Must run first so markup-defined tabs exist before use.
            InitializeComponent ();
        }
    }
}

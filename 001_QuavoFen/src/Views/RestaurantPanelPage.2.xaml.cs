using DLToolkit.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class RestaurantPanelPage : TabbedPage
  {
    public RestaurantPanelPage()
    {
      // Builds the three XAML tabs; named elements like Panel stay null until then.
      InitializeComponent();
    }
  }
}

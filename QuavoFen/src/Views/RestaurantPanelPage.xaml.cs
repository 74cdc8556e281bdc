/*
 * Tabbed page whose constructor only loads the page's XAML-defined content.
 */
using Xamarin.Forms;
using QuavoFen.Models;
using QuavoFen.ViewModels;
using Plugin.ExternalMaps.Abstractions;
using Plugin.ExternalMaps;

namespace QuavoFen.Views
{
    public partial class RestaurantPanelPage : TabbedPage
    {
        public RestaurantPanelPage() {
            // Without this generated call, the page would show none of its XAML content.
            InitializeComponent();
        }
		
    }
}

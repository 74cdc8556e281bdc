/*
 * Builds the tabbed business panel for a restaurant and binds it to a new
 * RestaurantPanelViewModel, which starts its data loads at once.
 */
using Firebase.Storage;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.ViewModels;
using Plugin.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestaurantPanelPage : TabbedPage
    {
        public RestaurantPanelPage(Restaurant restaurant, Boolean newSucursal)
        {
            InitializeComponent();

            // The loads are not awaited, so the tabs first render with empty collections.
            BindingContext = new RestaurantPanelViewModel(restaurant);
        }
    }
}

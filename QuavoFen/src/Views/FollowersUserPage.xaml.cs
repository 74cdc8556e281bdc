/*
 * Xamarin.Forms page whose SeguidoresContent title follows the FollowersTipo text, updated from
 * that element's PropertyChanged handler.
 */
using QuavoFen.Views;
using Newtonsoft.Json;
using QuavoFen.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Net.Http;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FollowersUserPage : ContentPage
    {
        PageService pageService = new PageService();

        public FollowersUserPage()
        {
            InitializeComponent();
        }

        private void FollowersTipo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The title is recomputed on any property change; only the exact text "True" gives
            // "Siguiendo", and any other value, including null, gives "Seguidores".
            if (FollowersTipo.Text == "True")
            {
                SeguidoresContent.Title = "Siguiendo";
            }
            else
            {
                SeguidoresContent.Title = "Seguidores";
            }
        }

    }
}

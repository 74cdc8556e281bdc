using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    /// <summary>
    /// Modal notice that a coupon was used or saved; "Aceptar" closes it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SavedPage : ContentPage
    {
        public SavedPage(string message, bool used, bool saved)
        {
            InitializeComponent();
            MessageLabel.Text = message;
            UsedLabel.IsVisible = used;
            SavedLabel.IsVisible = saved;
        }

        private async void Aceptar_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}

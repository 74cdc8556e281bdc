using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage : ContentPage
    {
        private const string Number = "+49000000";

        public LandingPage()
        {
            // Builds the page (LandingPage.InitializeComponent.cs), which wires both click
            // handlers, so it must run before any named element is used.
            InitializeComponent();
        }

        private void mail_Clicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("mailto:support@recommender.example"));
        }

        private void sms_Clicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri($"sms:{Number}"));
        }
    }
}

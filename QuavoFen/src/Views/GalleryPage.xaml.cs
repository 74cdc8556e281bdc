/*
 * Plays a short bounce animation on stackBounce whenever a GalleryViewModel sends the Bounce
 * message, and listens only while the page is on screen.
 */
using QuavoFen.Services;
using QuavoFen.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryPage : ContentPage
    {
        public GalleryPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing here and unsubscribing in OnDisappearing keeps to one handler for each
            // period the page is visible.
            MessagingCenter.Subscribe<GalleryViewModel>(this, AppSettings.Bounce, async (sender) =>
            {
                // Awaiting each move runs them in sequence, first 20 units down in 100 ms and then
                // back to rest.
                await stackBounce.TranslateTo(0, 20, 100, Easing.Linear);
                await stackBounce.TranslateTo(0, 0, 100, Easing.Linear);
            });

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<GalleryViewModel>(this, AppSettings.Bounce);
        }

    }
}

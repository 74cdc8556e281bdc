using System.Threading.Tasks;
using Xamarin.Forms;

namespace QuavoFen.Services
{
    /// <summary>
    /// Navigation and dialogs on the application's current main page.
    /// </summary>
    public class PageService
    {
        private static Page MainPage => Application.Current.MainPage;

        public async Task PushAsync(Page page)
        {
            await MainPage.Navigation.PushAsync(page);
        }

        public async Task PopAsync()
        {
            await MainPage.Navigation.PopAsync();
        }

        public async Task PushModalAsync(Page page)
        {
            await MainPage.Navigation.PushModalAsync(page);
        }

        public async Task PopModalAsync()
        {
            await MainPage.Navigation.PopModalAsync();
        }

        public async Task ShowDialogMessage(string title, string message)
        {
            await MainPage.DisplayAlert(title, message, "Aceptar");
        }
    }
}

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

        /// <summary>
        /// A modal page has no stack of its own, so while one is shown the page goes on top of it,
        /// modally too, and PopAsync closes it.
        /// </summary>
        public async Task PushAsync(Page page)
        {
            if (MainPage.Navigation.ModalStack.Count > 0)
            {
                await MainPage.Navigation.PushModalAsync(page);
                return;
            }
            await MainPage.Navigation.PushAsync(page);
        }

        public async Task PopAsync()
        {
            if (MainPage.Navigation.ModalStack.Count > 0)
            {
                await MainPage.Navigation.PopModalAsync();
                return;
            }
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

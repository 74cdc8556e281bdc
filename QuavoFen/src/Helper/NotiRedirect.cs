/*
 * Opens the page that matches a notification. It first tells the server that an unseen
 * notification was viewed, then picks a view model by TipoNotificacion and stores it on the shared
 * MainViewModel. Only then does it push the matching page, so the view model is already set when
 * the page is constructed.
 */
using QuavoFen.Services;
using QuavoFen.ViewModels;
using QuavoFen.Models;
using QuavoFen.Views;
using System;

namespace QuavoFen.Helper
{
    public class NotiRedirect
    {
        ApiServices apiServices = new ApiServices();
        PageService pageService = new PageService();

        /// <summary>
        /// As an async void method it returns to its caller at the first await, so callers cannot
        /// wait for the navigation to finish.
        /// </summary>
        public async void RedirectNavigation(Notificacion notificacion)
        {
            int tipoNoti = notificacion.TipoNotificacion;
            // Vista true marks a notification not yet seen (HomePage highlights it and shows the
            // exclamation icon), so only those are marked as viewed; the result is ignored.
            if (notificacion.Vista)
            {
                // Awaited, so navigation waits for this request; a failed request gives false
                // and the redirect goes on.
                bool IsViewed = await apiServices.Get<bool>(string.Format("/notificacion/Vista/{0}", notificacion.IdNotificacion));
            }

            // The view model for the target page is placed on this shared instance, which is
            // fetched only after the viewed request has returned.
            MainViewModel mainViewModel = MainViewModel.GetInstance();

            switch (tipoNoti)
            {
                // Type 0 hands idTipo, not the whole notification, to ProfilePageViewModel and
                // opens ProfilePage.
                case 0:
                    mainViewModel.Profile = new ProfilePageViewModel(notificacion.idTipo);
                    await pageService.PushAsync(new ProfilePage());
                    break;
                // Types 1 to 7 share one path: the full notification goes into
                // NotiDisplayViewModel and NotiDisplayPage is pushed.
                case 1:
                    mainViewModel.NotiDisplay = new NotiDisplayViewModel(notificacion);
                    await pageService.PushAsync(new NotiDisplayPage());
                    break;
                case 2:
                    mainViewModel.NotiDisplay = new NotiDisplayViewModel(notificacion);
                    await pageService.PushAsync(new NotiDisplayPage());
                    break;
                case 3:
                    mainViewModel.NotiDisplay = new NotiDisplayViewModel(notificacion);
                    await pageService.PushAsync(new NotiDisplayPage());
                    break;
                case 4:
                    mainViewModel.NotiDisplay = new NotiDisplayViewModel(notificacion);
                    await pageService.PushAsync(new NotiDisplayPage());
                    break;
                case 5:
                    mainViewModel.NotiDisplay = new NotiDisplayViewModel(notificacion);
                    await pageService.PushAsync(new NotiDisplayPage());
                    break;
                case 6:
                    mainViewModel.NotiDisplay = new NotiDisplayViewModel(notificacion);
                    await pageService.PushAsync(new NotiDisplayPage());
                    break;
                case 7:
                    mainViewModel.NotiDisplay = new NotiDisplayViewModel(notificacion);
                    await pageService.PushAsync(new NotiDisplayPage());
                    break;
                // Any other type, such as 8 or -1, only writes to the console and navigates
                // nowhere, though the viewed request above has already been sent.
                default:
                    Console.WriteLine("Default case");
                    break;
            }
        }
    }
}

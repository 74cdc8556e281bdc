// Stand-in for the Acr.UserDialogs package: the loading overlay and toasts. Each call
// prints one line.
using System;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Shows the loading overlay and toasts.
    /// </summary>
    public interface IUserDialogs
    {
        void ShowLoading(string title = null);

        void HideLoading();

        void Toast(string message);
    }

    /// <summary>
    /// Gives the device's dialogs.
    /// </summary>
    public static class UserDialogs
    {
        private static readonly IUserDialogs instance = new PrintedDialogs();

        public static IUserDialogs Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Dialogs that print what they show.
        /// </summary>
        private sealed class PrintedDialogs : IUserDialogs
        {
            public void ShowLoading(string title = null)
            {
                Console.WriteLine("[dialogs] loading: " + (title ?? "Loading..."));
            }

            public void HideLoading()
            {
                Console.WriteLine("[dialogs] loading done");
            }

            public void Toast(string message)
            {
                Console.WriteLine("[dialogs] toast: " + message);
            }
        }
    }
}

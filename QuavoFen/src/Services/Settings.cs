/*
 * Wraps the cross-platform settings plugin so that each property reads and writes one string under
 * a key equal to its own name. Values persist across restarts and are shared by every caller,
 * since the class is static. A key that was never written reads as an empty string, so callers
 * test for empty rather than null.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace QuavoFen.Services
{
    /// <summary>
    /// The signed-in user and the app's choices, kept in the device's preferences.
    /// </summary>
    public static class Settings
    {
        private static ISettings Preferences => CrossSettings.Current;

        /// <summary>
        /// The empty default applies only when the key is absent from the device's preferences.
        /// </summary>
        private static string Get(string key) => Preferences.GetValueOrDefault(key, string.Empty);

        private static void Set(string key, string value) => Preferences.AddOrUpdateValue(key, value);

        /// <summary>
        /// The key comes from nameof, so renaming a property also changes its key, and values saved
        /// under the old name are no longer read.
        /// </summary>
        public static string StoreUserId { get => Get(nameof(StoreUserId)); set => Set(nameof(StoreUserId), value); }
        public static string StoreUserEmail { get => Get(nameof(StoreUserEmail)); set => Set(nameof(StoreUserEmail), value); }
        /// <summary>
        /// ApiServices.GetToken sends StoreUserEmail and this value as the username and password of
        /// its password grant.
        /// </summary>
        public static string StoreUserPassword { get => Get(nameof(StoreUserPassword)); set => Set(nameof(StoreUserPassword), value); }
        public static string StoreUserToken { get => Get(nameof(StoreUserToken)); set => Set(nameof(StoreUserToken), value); }
        /// <summary>
        /// CreateUserViewModel writes an empty string here when it registers and signs in a new
        /// recommender.
        /// </summary>
        public static string StoreUserType { get => Get(nameof(StoreUserType)); set => Set(nameof(StoreUserType), value); }
        public static string StoreProvSucursalId { get => Get(nameof(StoreProvSucursalId)); set => Set(nameof(StoreProvSucursalId), value); }
        public static string StorePlan { get => Get(nameof(StorePlan)); set => Set(nameof(StorePlan), value); }
        public static string SDinamicCompanyId { get => Get(nameof(SDinamicCompanyId)); set => Set(nameof(SDinamicCompanyId), value); }
        public static string StoreEstadoId { get => Get(nameof(StoreEstadoId)); set => Set(nameof(StoreEstadoId), value); }
        public static string StoreEstadoNombre { get => Get(nameof(StoreEstadoNombre)); set => Set(nameof(StoreEstadoNombre), value); }
        public static string StoreMunicipioId { get => Get(nameof(StoreMunicipioId)); set => Set(nameof(StoreMunicipioId), value); }
        public static string StoreMunicipioNombre { get => Get(nameof(StoreMunicipioNombre)); set => Set(nameof(StoreMunicipioNombre), value); }
        public static string NotificacionRedirect { get => Get(nameof(NotificacionRedirect)); set => Set(nameof(NotificacionRedirect), value); }
        public static string StoreNewNotification { get => Get(nameof(StoreNewNotification)); set => Set(nameof(StoreNewNotification), value); }
    }
}

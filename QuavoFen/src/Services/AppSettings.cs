/*
 * Gives each MessagingCenter message a constant whose value equals its name. Sender and subscriber
 * then share one spelling, and a misspelled member name fails to compile instead of silently
 * matching nothing.
 */
namespace QuavoFen.Services
{
    /// <summary>
    /// Message keys sent through MessagingCenter between view models and pages.
    /// </summary>
    public static class AppSettings
    {
        public const string PlayMessage = "PlayMessage";
        public const string PauseMessage = "PauseMessage";
        public const string FollowerBounce = "FollowerBounce";
        public const string CuponBounce = "CuponBounce";
        public const string PhotosBounce = "PhotosBounce";
        public const string NotificationBounce = "NotificationBounce";
        public const string ReviewBounce = "ReviewBounce";
        public const string SesionBounce = "SesionBounce";
        public const string SurveyBounce = "SurveyBounce";
        public const string RedFaceBounce = "RedFaceBounce";
        public const string OrangeFaceBounce = "OrangeFaceBounce";
        public const string YellowFaceBounce = "YellowFaceBounce";
        public const string GreenFaceBounce = "GreenFaceBounce";
        public const string RestaurantPanel = "RestaurantPanel";
        /// <summary>
        /// CreateRestaurantViewModel sends this with itself as sender. A subscriber must name that
        /// sender type to receive it.
        /// </summary>
        public const string ResultBounce = "ResultBounce";
        public const string SetCountryBounce = "SetCountryBounce";
        public const string Bounce = "Bounce";
    }
}

/*
 * Holds one property per screen's view model on a single object that code and XAML share. Code
 * fetches it with GetInstance, assigns the next screen's view model to the matching property, then
 * pushes that screen. The properties are plain auto-properties, so assigning one raises no change
 * notification.
 */
namespace QuavoFen.ViewModels
{
    /// <summary>
    /// The one shared view model that XAML reaches through the Locator; each screen's view model
    /// is set on it just before that screen is built.
    /// </summary>
    public class MainViewModel
    {
        /// <summary>
        /// The shared object: whichever MainViewModel was constructed last.
        /// </summary>
        private static MainViewModel instance;

        public CloserRestaurantViewModel CloserRestaurants { get; set; }
        public CommentsRestaurantViewModel CommentsRestaurant { get; set; }
        public CreateRestaurantViewModel CreateRestaurant { get; set; }
        public CreateUserViewModel CreateUser { get; set; }
        public EditReviewViewModel EditReview { get; set; }
        public EditUserViewModel EditUser { get; set; }
        public EnviarSugerenciaOPreguntaViewModel EnviarSugerenciaOPregunta { get; set; }
        public ClienteFavoritosViewModel FavoritosPorCliente { get; set; }
        public FollowersUserViewModel Followers { get; set; }
        public FullImageViewModel FullImage { get; set; }
        public GalleryViewModel Gallery { get; set; }
        public HomeViewModel Home { get; set; }
        public LandingViewModel Landing { get; set; }
        public LoginViewModel Login { get; set; }
        public MisReviewsViewModel MisReviews { get; set; }
        public MunicipioViewModel Municipio { get; set; }
        public NotiDisplayViewModel NotiDisplay { get; set; }
        public RestaurantPanelViewModel PanelRestaurant { get; set; }
        public ProfilePageViewModel Profile { get; set; }
        public RPAnonymousCommentsViewModel RPAnonymousComments { get; set; }
        public RPCommentsViewModel RPComments { get; set; }
        public RPPreguntasRapidasViewModel RPPreguntasRapidas { get; set; }
        public RestaurantViewModel Restaurant { get; set; }
        public ReviewRecommenderViewModel ReviewRecommender { get; set; }
        public SearchCategoryPageViewModel SearchCategory { get; set; }
        public SearchRestaurantViewModel SearchRestaurant { get; set; }
        public StateViewModel State { get; set; }
        public SugerenciaViewModel Sugerencia { get; set; }

        public MainViewModel()
        {
            // Every construction replaces the shared instance, so a second MainViewModel would
            // take over what GetInstance returns, and properties set on the first would no longer
            // be reached through it.
            instance = this;
        }

        /// <summary>
        /// The instance the Locator made, so code and XAML share it.
        /// </summary>
        public static MainViewModel GetInstance()
        {
            // Before any MainViewModel exists, the new one built here stores itself through the
            // constructor, so this branch both creates and registers the shared instance; later
            // calls return that same object.
            if (instance == null)
            {
                return new MainViewModel();
            }
            return instance;
        }
    }
}

/*
 * Loads one list of people from the API, with the constructor flag choosing the "following" or the
 * "followers" route segment, and fills an observable collection that the page binds to. The load
 * starts from the constructor and is not awaited, so the list and the visibility flags may change
 * after the page is already shown. Tapping a person swaps the shared profile view model and pushes
 * the profile page.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Lists the followers of a recommender, or the people they follow when siguiendo is true;
    /// a tapped person opens their profile.
    /// </summary>
    public class FollowersUserViewModel : BaseViewModel
    {
        bool _stackpage;
        bool _isRefreshing;
        bool _empty;

        ApiServices apiServices = new ApiServices();
        PageService pageService = new PageService();
        ApiURL url = new ApiURL();

        public bool StackPage
        {
            get { return _stackpage; }
            set { SetValue(ref _stackpage, value); }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetValue(ref _isRefreshing, value); }
        }

        public bool EmptyList
        {
            get { return _empty; }
            set { SetValue(ref _empty, value); }
        }

        /// <summary>
        /// "True" for the people followed, "False" for the followers; the page titles itself by it.
        /// </summary>
        public string FollowersTipo { get; set; }

        public ObservableCollection<Recommender> Followers { get; set; } = new ObservableCollection<Recommender>();
        public ICommand ItemTappedCommand { get; set; }
        public object LastTappedItem { get; set; }

        public FollowersUserViewModel(string idCliente, bool siguiendo)
        {
            FollowersTipo = siguiendo.ToString();
            LoadFollowers(siguiendo ? "following" : "followers", idCliente);
        }

        private async void LoadFollowers(string lista, string idCliente)
        {
            IsRefreshing = true;
            var followers = await apiServices.GetList<Recommender>($"{url.GetApiURL()}api/cliente/{lista}/{idCliente}");
            foreach (var item in followers)
            {
                // Only id, name and photo are copied into new Recommender objects; the reply's
                // other fields are dropped.
                Followers.Add(new Recommender
                {
                    IdCliente = item.IdCliente,
                    Nombre = item.Nombre,
                    FotoPerfil = item.FotoPerfil
                });
            }
            // Exactly one of the two flags is true: 3 followers give StackPage true and EmptyList
            // false, and none gives the reverse.
            StackPage = Followers.Count > 0;
            EmptyList = Followers.Count == 0;
            IsRefreshing = false;
        }

        public ICommand ProfileCommand => new RelayCommand<string>(Profile);

        private async void Profile(string idCliente)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // Set before the push so the profile view model is already in place when ProfilePage
            // is created.
            mainViewModel.Profile = new ProfilePageViewModel(idCliente);
            await pageService.PushAsync(new ProfilePage());
        }
    }
}

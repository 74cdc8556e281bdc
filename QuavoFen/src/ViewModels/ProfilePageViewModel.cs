/*
 * Backs one recommender's profile, identified by the id given to the constructor. The constructor
 * starts three server loads: the summary, the follow state and the first page of reviews. They are
 * async void and not awaited, so they finish in any order, and each sets only its own properties.
 * Follow and unfollow go through Seguir, which posts and then reloads the summary so the counts
 * change. "More" advances page and appends to the same review collection. The followers and login
 * screens are opened by setting their view model on the shared MainViewModel before pushing the
 * page.
 */
using System;
using System.Collections.Generic;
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
    /// Backs a recommender's profile: the summary, the follow buttons and the reviews, loaded a
    /// page at a time.
    /// </summary>
    public class ProfilePageViewModel : BaseViewModel
    {
        #region Atributos
        string _profilePic;
        string _totalOpinions;
        string _totalFotos;
        string _totalFollwers;
        string _totalFollowersSiguiendo;
        string _name;
        string _direccion;
        bool _botonEnable;
        bool _seguirVisible;
        bool _dejardeSeguirVisible;
        bool _isRefreshing;
        bool _masOpinionesVisible;
        int _heightListComments;

        /// <summary>
        /// The server's page size for a recommender's reviews.
        /// </summary>
        const int pageSize = 5;
        /// <summary>
        /// Zero-based index of the page to request; only MasOpiniones advances it.
        /// </summary>
        int page;

        ApiServices apiServices = new ApiServices();
        PageService pageService = new PageService();
        ApiURL url = new ApiURL();
        #endregion

        #region Propiedades
        public string RecommenderId { get; set; }

        public string ProfilePic
        {
            get { return _profilePic; }
            set { SetValue(ref _profilePic, value); }
        }

        public string TotalOpinions
        {
            get { return _totalOpinions; }
            set { SetValue(ref _totalOpinions, value); }
        }

        public string TotalFotos
        {
            get { return _totalFotos; }
            set { SetValue(ref _totalFotos, value); }
        }

        public string TotalFollwers
        {
            get { return _totalFollwers; }
            set { SetValue(ref _totalFollwers, value); }
        }

        public string TotalFollowersSiguiendo
        {
            get { return _totalFollowersSiguiendo; }
            set { SetValue(ref _totalFollowersSiguiendo, value); }
        }

        public string Name
        {
            get { return _name; }
            set { SetValue(ref _name, value); }
        }

        public string Direccion
        {
            get { return _direccion; }
            set { SetValue(ref _direccion, value); }
        }

        public bool BotonEnable
        {
            get { return _botonEnable; }
            set { SetValue(ref _botonEnable, value); }
        }

        public bool SeguirVisible
        {
            get { return _seguirVisible; }
            set { SetValue(ref _seguirVisible, value); }
        }

        public bool DejardeSeguirVisible
        {
            get { return _dejardeSeguirVisible; }
            set { SetValue(ref _dejardeSeguirVisible, value); }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetValue(ref _isRefreshing, value); }
        }

        public bool MasOpinionesVisible
        {
            get { return _masOpinionesVisible; }
            set { SetValue(ref _masOpinionesVisible, value); }
        }

        public int HeightListComments
        {
            get { return _heightListComments; }
            set { SetValue(ref _heightListComments, value); }
        }

        public ObservableCollection<Opinion> OpinionsRecommender { get; set; } = new ObservableCollection<Opinion>();
        public ICommand ItemTappedCommand { get; set; }
        public object LastTappedItem { get; set; }
        #endregion

        #region Constructor
        public ProfilePageViewModel(string idCliente)
        {
            RecommenderId = idCliente;
            page = 0;
            // These start together, and the page fills in as each reply arrives.
            LoadRecommender();
            LoadFollowing();
            LoadOpinions();
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Fills the summary; called again after a follow or unfollow so the counts follow.
        /// </summary>
        private async void LoadRecommender()
        {
            var recommender = await apiServices.Get<Recommender>($"/clienteExterno/getRecommender/{RecommenderId}");
            // With no recommender returned, the summary properties keep their earlier values,
            // which on the first load are null.
            if (recommender == null)
            {
                return;
            }
            Name = recommender.Nombre;
            ProfilePic = recommender.FotoPerfil;
            Direccion = $"{recommender.NombreMunicipio}, {recommender.NombreEstado}";
            TotalOpinions = recommender.TotalOpinions;
            TotalFotos = recommender.TotalFotos;
            TotalFollwers = recommender.TotalFollowing;
            TotalFollowersSiguiendo = recommender.totalFollowingSiguiendo;
        }

        /// <summary>
        /// Shows "Seguir" or "Siguiendo" by whether the user follows this recommender; neither on
        /// the user's own profile.
        /// </summary>
        private async void LoadFollowing()
        {
            // On the user's own profile nothing is fetched, so both buttons stay hidden and
            // BotonEnable stays false.
            if (RecommenderId == Settings.StoreUserId)
            {
                return;
            }
            bool siguiendo = await apiServices.Get<bool>($"/cliente/isFollowing/{Settings.StoreUserId}/{RecommenderId}");
            SeguirVisible = !siguiendo;
            DejardeSeguirVisible = siguiendo;
            // Enabled only once the follow state is known.
            BotonEnable = true;
        }

        /// <summary>
        /// Appends the next page of reviews; "Ver más opiniones" shows while a full page came back.
        /// </summary>
        private async void LoadOpinions()
        {
            IsRefreshing = true;
            // Hidden while the request runs, so the button cannot ask for another page until this
            // one is appended.
            MasOpinionesVisible = false;

            var opinions = await apiServices.GetList<Opinion>($"{url.GetApiURL()}api/cliente/opinions/{RecommenderId}/{page}");
            foreach (var item in opinions)
            {
                List<Stars> rankingStars = new List<Stars>();
                // One star per whole point: a ranking of 3 yields stars 1, 2 and 3.
                for (int i = 0; i < Convert.ToInt32(item.RankingGeneral); i++)
                {
                    rankingStars.Add(new Stars { star = i + 1 });
                }
                // A fresh Opinion carries only the fields listed here, plus the computed stars and
                // a date cut to its first ten characters; anything else on item is dropped.
                OpinionsRecommender.Add(new Opinion
                {
                    IdOpinion = item.IdOpinion,
                    IdEmpresa = item.IdEmpresa,
                    NombreRestaurant = item.NombreRestaurant,
                    FotoRestaurant = item.FotoRestaurant,
                    TituloComentario = item.TituloComentario,
                    Comentario = item.Comentario,
                    FechaOpinion = item.FechaOpinion.Substring(0, Math.Min(item.FechaOpinion.Length, 10)),
                    RankingGeneral = item.RankingGeneral,
                    StarsRanking = rankingStars,
                    Foto = item.Foto
                });
            }
            // A fixed 400 per review: seven loaded reviews give 2800, and the height grows with
            // every page appended.
            HeightListComments = OpinionsRecommender.Count * 400;
            // Only a full page of five shows the button; two reviews back hide it. A last page of
            // exactly five leaves it showing, and the next tap appends nothing and hides it.
            MasOpinionesVisible = opinions.Count == pageSize;
            IsRefreshing = false;
        }

        /// <summary>
        /// Sends the follow or unfollow request; the buttons stay disabled while it runs.
        /// </summary>
        private async void Seguir(string path, bool siguiendo)
        {
            // No stored email means a guest. The login view model is set on the shared
            // MainViewModel before the login page is pushed, and nothing is posted.
            if (string.IsNullOrEmpty(Settings.StoreUserEmail))
            {
                MainViewModel.GetInstance().Login = new LoginViewModel();
                await pageService.ShowDialogMessage("Alto!", "Primero debes registrarte!");
                await pageService.PushAsync(new LoginPage());
                return;
            }
            // Disabled before the post, so a second tap cannot send another request while this one
            // runs.
            BotonEnable = false;
            var follower = new Follower
            {
                idFollower = Settings.StoreUserId,
                idToFollow = RecommenderId
            };
            // The same body goes to both paths; only the path tells follow from unfollow.
            var result = await apiServices.Post(follower, path);
            if (result != null)
            {
                // siguiendo is the state after success. Following passes true, which hides Seguir
                // and shows the unfollow button; unfollowing passes false and swaps them back.
                SeguirVisible = !siguiendo;
                DejardeSeguirVisible = siguiendo;
                // Reloads the summary so the follower counts reflect the change.
                LoadRecommender();
            }
            else
            {
                // On failure the buttons keep their previous visibility.
                await pageService.ShowDialogMessage("error", "parece que hay un error");
            }
            // Re-enabled after both success and failure.
            BotonEnable = true;
        }

        private async void ShowFollowers(bool siguiendo)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // false lists this recommender's followers and true the ones being followed. The view
            // model must be set before the page is built so the page finds it.
            mainViewModel.Followers = new FollowersUserViewModel(RecommenderId, siguiendo);
            await pageService.PushAsync(new FollowersUserPage());
        }
        #endregion

        #region Comandos
        public ICommand SeguidoresCommand => new RelayCommand(() => ShowFollowers(false));

        public ICommand SiguiendoCommand => new RelayCommand(() => ShowFollowers(true));

        /// <summary>
        /// The follow path ends in the following state and the unfollow path in the not-following
        /// state; the second argument tells Seguir which.
        /// </summary>
        public ICommand AgregarAmigoCommand => new RelayCommand(() => Seguir("/cliente/follow", true));

        public ICommand DejardeSeguirCommand => new RelayCommand(() => Seguir("/cliente/unfollow", false));

        public ICommand MasOpinionesCommand => new RelayCommand(MasOpiniones);

        private void MasOpiniones()
        {
            // Advance first, then load, so the request asks for the next page; its reviews are
            // appended, not replaced.
            page = page + 1;
            LoadOpinions();
        }
        #endregion
    }
}

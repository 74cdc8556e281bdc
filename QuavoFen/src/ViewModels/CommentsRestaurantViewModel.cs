/*
 * Fetches the comments for the company id given to the constructor and fills Opinions, setting
 * each item's TextColorRanking from its RankingGeneral. RefreshCommand clears the list and loads
 * again, and IsRefreshing is true while a load runs. CommentCommand puts a new profile view model
 * for the tapped author on the shared MainViewModel and pushes ProfilePage.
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
    /// Lists a restaurant's signed reviews, each coloured by its rating; the author opens their
    /// profile.
    /// </summary>
    public class CommentsRestaurantViewModel : BaseViewModel
    {
        #region Atributos
        private bool _isRefreshing;
        private string companyId;
        private ApiServices apiServices = new ApiServices();
        private PageService pageServices = new PageService();
        ApiURL url = new ApiURL();
        #endregion

        #region Propiedades
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetValue(ref _isRefreshing, value); }
        }
        public object LastTappedItem { get; set; }
        public ObservableCollection<Opinion> Opinions { get; set; } = new ObservableCollection<Opinion>();
        #endregion

        #region Constructor
        public CommentsRestaurantViewModel(string companyId)
        {
            this.companyId = companyId;
            LoadComments();
        }
        #endregion

        #region Metodos
        private async void LoadComments()
        {
            IsRefreshing = true;
            // A failed request gives an empty list, so Opinions simply stays empty and
            // IsRefreshing still returns to false.
            var opinions = await apiServices.GetList<Opinion>(string.Format(url.GetApiURL() + "api/restaurant/getComments/{0}", companyId));
            foreach (var item in opinions)
            {
                // Same colour bands as the owner's review list.
                if (item.RankingGeneral <= 2.9)
                {
                    // Red covers 2.9 and below; for example, 2.5.
                    item.TextColorRanking = "#FE2E2E";
                }
                // For example, 3.5 gets orange. Values strictly between 2.9 and 3 or between 3.9
                // and 4, such as 2.95, match no band and keep the colour deserialized with the
                // item, as do values above 5.
                if (item.RankingGeneral >= 3 && item.RankingGeneral <= 3.9)
                {
                    item.TextColorRanking = "#FE9A2E";
                }
                if (item.RankingGeneral >= 4 && item.RankingGeneral <= 5)
                {
                    item.TextColorRanking = "#3e9d52";
                }
                Opinions.Add(item);
            }
            IsRefreshing = false;
        }
        #endregion

        #region Comandos
        public ICommand RefreshCommand => new RelayCommand(Refresh);
        private void Refresh()
        {
            // Clearing first keeps the reload from duplicating items. LoadComments is async void,
            // so Refresh returns before the new items arrive.
            Opinions.Clear();
            LoadComments();
        }

        /// <summary>
        /// The card's own tap gesture opens the author, so a tap on the list item adds nothing.
        /// </summary>
        public ICommand ItemTappedCommand { get; set; }

        public ICommand CommentCommand => new RelayCommand<string>(Comment);
        /// <summary>
        /// The parameter is the author's client id from the bound card; it becomes the id of the
        /// new profile view model.
        /// </summary>
        private async void Comment(string idCliente)
        {
            MainViewModel main = MainViewModel.GetInstance();
            main.Profile = new ProfilePageViewModel(idCliente);
            await pageServices.PushAsync(new ProfilePage());
        }
        #endregion
    }
}

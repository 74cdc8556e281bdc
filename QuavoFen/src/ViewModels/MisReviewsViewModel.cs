/*
 * Loads the reviews of the client whose id the constructor receives, page by page, into one
 * collection the screen binds to, and opens a chosen review for editing. The constructor starts
 * the first load at page 0. Each "more" tap advances page and appends the next load to the same
 * collection. The visibility flags are recomputed after every load.
 */
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// The signed-in recommender's own reviews, one page of five at a time; "more" appends the
    /// next page.
    /// </summary>
    public class MisReviewsViewModel : BaseViewModel
    {
        private const int TamanoPagina = 5;
        private bool _stackPage;
        private bool _isRefreshing;
        private bool _masOpinionesVisible;
        private bool _emptyList;
        private int page = 0;
        private string idCliente;
        private ApiServices apiServices = new ApiServices();
        private ApiURL url = new ApiURL();
        private PageService pageService = new PageService();

        public bool StackPage
        {
            get { return _stackPage; }
            set { SetValue(ref _stackPage, value); }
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

        public bool EmptyList
        {
            get { return _emptyList; }
            set { SetValue(ref _emptyList, value); }
        }

        public ObservableCollection<Opinion> OpinionsRecommender { get; set; } = new ObservableCollection<Opinion>();

        public MisReviewsViewModel(string idCliente)
        {
            this.idCliente = idCliente;
            LoadOpinions();
        }

        /// <summary>
        /// Appends the current page; a page shorter than five hides "more", and no review at all
        /// shows the empty state.
        /// </summary>
        private async void LoadOpinions()
        {
            IsRefreshing = true;
            // page is the zero-based page index placed in the request path.
            var opinions = await apiServices.GetList<Opinion>($"{url.GetApiURL()}api/cliente/opinions/{idCliente}/{page}");
            foreach (var item in opinions)
            {
                List<Stars> rankingStars = new List<Stars>();
                // One Stars per whole point of RankingGeneral, numbered from 1: a ranking of 4
                // gives stars 1, 2, 3 and 4, and a ranking below 1 gives none.
                for (int i = 0; i < Convert.ToInt32(item.RankingGeneral); i++)
                {
                    rankingStars.Add(new Stars { star = i + 1 });
                }
                item.StarsRanking = rankingStars;
                // Keeps at most the first ten characters, so a shorter string stays whole and a
                // longer one is cut after the tenth.
                item.FechaOpinion = item.FechaOpinion.Substring(0, Math.Min(item.FechaOpinion.Length, 10));
                OpinionsRecommender.Add(item);
            }
            // This is judged on the page just loaded: five reviews show "more" and three hide it.
            // A final page of exactly five still shows it; the following tap appends nothing and
            // then hides it.
            MasOpinionesVisible = opinions.Count == TamanoPagina;
            // Both flags follow the whole collection, not this page, so an empty later page does
            // not bring back the empty state.
            StackPage = OpinionsRecommender.Count > 0;
            EmptyList = OpinionsRecommender.Count == 0;
            IsRefreshing = false;
        }

        public ICommand MasOpinionesCommand => new RelayCommand(MasOpiniones);

        private void MasOpiniones()
        {
            page = page + 1;
            LoadOpinions();
        }

        public ICommand EditReviewCommand => new RelayCommand<string>(EditReview);

        private async void EditReview(string idOpinion)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // The view model is placed on the shared MainViewModel before the page is built. The
            // id must match a loaded review, or First throws.
            mainViewModel.EditReview = new EditReviewViewModel(OpinionsRecommender.First(o => o.IdOpinion == idOpinion));
            await pageService.PushAsync(new EditReviewPage());
        }
    }
}

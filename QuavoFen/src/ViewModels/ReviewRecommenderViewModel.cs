/*
 * Loads the signed-in user's reviews from the API page by page into a bindable collection. The
 * constructor starts at page 0 and loads once, and LoadMoreCommand requests the next page.
 * PageIndex ties these calls together and advances only when a page with items arrives. StackPage
 * and IsEnabled tell the view whether more pages may follow, and IsRefreshing covers each request.
 */
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Reviews only grows. A page that returns nothing or fails leaves what is already shown in
    /// place.
    /// </summary>
    public class ReviewRecommenderViewModel : BaseViewModel
    {

        #region Atributos

        private bool _isVisible;
        private bool _stackpage;
        private bool _isRefreshing;
        private bool _isEnabled;
        private int _heightPromotion;


        ApiServices apiServices = new ApiServices();
        PageService pageServices = new PageService();
        ApiURL url = new ApiURL();
        #endregion
        #region Propiedades
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetValue(ref _isVisible, value); }
        }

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

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetValue(ref _isEnabled, value); }
        }


        public int HeightPromotion
        {
            get { return _heightPromotion; }
            set { SetValue(ref _heightPromotion, value); }
        }

        /// <summary>
        /// Zero-based page number of the next request. An empty, missing or failed page leaves it
        /// unchanged.
        /// </summary>
        public int PageIndex { get; set; }



        public ObservableCollection<ReviewRecommender> Reviews { get; set; } = new ObservableCollection<ReviewRecommender>();

        #endregion


        #region constructor
        public ReviewRecommenderViewModel()
        {
            PageIndex = 0;
            // Not awaited, so the first page arrives after construction.
            LoadReviews();
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Pages are appended and never cleared, so Reviews grows with each load, and each page
        /// that arrives raises PageIndex. Without a connection nothing is requested and only the
        /// refresh indicator stops.
        /// </summary>
        private async void LoadReviews()
        {
            IsRefreshing = true;
            var connection = await apiServices.CheckConnection();
            if (connection.Equals("ok"))
            {
                try
                {
                    // IsEnabled stays off while the request runs, and only a full page or an
                    // exception turns it back on.
                    IsEnabled = false;
                    // For example, user id 7 and PageIndex 2 give the base followed by
                    // "api/cliente/myreviews/7/2".
                    var opinions = await apiServices.GetList<ReviewRecommender>(string.Format(url.GetApiURL() + "api/cliente/myreviews/{0}/{1}",
                        Settings.StoreUserId, PageIndex));

                    if (opinions != null)
                    {

                        if (opinions.Count > 0)
                        {
                            foreach (var item in opinions)
                            {
                                // Six fields are copied into a new object for each review.
                                Reviews.Add(new ReviewRecommender
                                {
                                    IdOpinion = item.IdOpinion,
                                    Titulo = item.Titulo,
                                    Descripcion = item.Descripcion,
                                    NombreRestaurante = item.NombreRestaurante,
                                    Calificacion = item.Calificacion,
                                    Respuesta = item.Respuesta
                                });
                            }
                            StackPage = true;
                            IsEnabled = true;
                            PageIndex = PageIndex + 1;
                        }
                        else
                        {
                            // An empty page is taken as the end of the list, so loading more stays
                            // disabled.
                            StackPage = false;
                            IsEnabled = false;
                        }

                    }
                    else
                    {
                        // A null answer sends PlayMessage and keeps loading more disabled.
                        MessagingCenter.Send<ReviewRecommenderViewModel>(this, AppSettings.PlayMessage);
                        IsEnabled = false;
                    }

                    IsRefreshing = false;

                }
                catch (Exception excp)
                {
                    // After an exception, loading more is re-enabled with PageIndex unchanged, so
                    // the next load asks for the same page again.
                    IsRefreshing = false;
                    IsEnabled = true;
                    Console.WriteLine("excepcion: " + excp.ToString());
                }


            }
            else
            {
                IsRefreshing = false;
            }
        }
        #endregion

        #region comandos

        /// <summary>
        /// Each read of this property builds a new RelayCommand around LoadMore.
        /// </summary>
        public ICommand LoadMoreCommand => new RelayCommand(LoadMore);

        private void LoadMore()
        {
            // The index was advanced when the last page arrived, so this call asks for the following
            // page.
            LoadReviews();
        }


        #endregion


    }
}

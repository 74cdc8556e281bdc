/*
 * Loads anonymous reviews for the branch in Settings.StoreProvSucursalId one page at a time and
 * exposes them as a bindable list, with flags for the view's spinner, empty state and show-more
 * button. The constructor starts the first load, and ShowMoreCommand repeats the same load. The
 * shared page counter is what makes each call fetch the next page. Each received review is rebuilt
 * into a new OpinionAnonima with a star list and a text color derived from its rating. An empty
 * page ends paging, and if nothing has been shown, it switches the view to its empty state.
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
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    public class RPAnonymousCommentsViewModel : BaseViewModel
    {
        private bool _isRefreshing;
        private bool _stackpage;
        private bool _empty;
        private bool _isButtonEnabled;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetValue(ref _isRefreshing, value); }
        }

        /// <summary>
        /// Becomes true after any non-empty page. It is set false, together with EmptyList set
        /// true, only when a request returns nothing while the list is still empty.
        /// </summary>
        public bool StackPage
        {
            get { return _stackpage; }
            set { SetValue(ref _stackpage, value); }
        }

        public bool EmptyList
        {
            get { return _empty; }
            set { SetValue(ref _empty, value); }
        }
        public bool IsButtonEnabled
        {
            get { return _isButtonEnabled; }
            set { SetValue(ref _isButtonEnabled, value); }
        }
        /// <summary>
        /// Page index sent as the last path segment. It starts at 0, so the first request asks for
        /// page 0, and each page that arrives raises it.
        /// </summary>
        public int page { get; set; }
        public ObservableCollection<OpinionAnonima> OpinionesAnonimas { get; set; } = new ObservableCollection<OpinionAnonima>();
        private ApiServices apiServices = new ApiServices();
        private PageService pageServices = new PageService();
        ApiURL url = new ApiURL();
        /// <summary>
        /// LoadComments is async void, so the constructor returns before any data arrives. Results
        /// reach the view later through the collection and property notifications.
        /// </summary>
        public RPAnonymousCommentsViewModel()
        {
            LoadComments();
        }
        private async void LoadComments()
        {
            // If the check returns anything but "ok", only the spinner is cleared, and the list
            // and page stay as they were.
            string connection = await apiServices.CheckConnection();
            {
                if (connection.Equals("ok"))
                {
                    try
                    {
                        IsButtonEnabled = false;
                        IsRefreshing = true;
                        var opinionesAnonimas = await apiServices.GetList<OpinionAnonima>(string.Format(url.GetApiURL() + "api/clienteempresa/ReviewsAnonimos/{0}/{1}", Settings.StoreProvSucursalId, page));
                        if (opinionesAnonimas.Count > 0)
                        {
                            foreach (var item in opinionesAnonimas)
                            {
                                // The star count comes from the first character of the rating text
                                // only. For "4.5", that is "4", which gives four Stars numbered 1
                                // to 4.
                                string primerDigito = item.RankingGeneral.Substring(0, 1);
                                List<Stars> rankingStars = new List<Stars>();
                                for(int i = 0; i < Convert.ToInt32(primerDigito); i++)
                                {
                                    Stars star = new Stars();
                                    star.star = (i + 1);
                                    rankingStars.Add(star);
                                }
                                // The whole rating is parsed as a double to pick a color band: up
                                // to 2.9, 3 to 3.9, or 4 to 5. "4.5" lands in the last band. A
                                // value that fits no band keeps the item's existing
                                // TextColorRanking.
                                if (Convert.ToDouble(item.RankingGeneral) <= 2.9)//red
                                {
                                    item.TextColorRanking = "#FE2E2E";    //roja
                                }
                                if (Convert.ToDouble(item.RankingGeneral) >= 3 && Convert.ToDouble(item.RankingGeneral) <= 3.9)
                                {
                                    item.TextColorRanking = "#FE9A2E";    //roja amarilla
                                }
                                if (Convert.ToDouble(item.RankingGeneral) >= 4 && Convert.ToDouble(item.RankingGeneral) <= 5)
                                {
                                    item.TextColorRanking = "#3e9d52";    //verde
                                }
                                // A new OpinionAnonima is added rather than the received item. It
                                // always gets the same fixed photo, and IsRunning false with
                                // IsEnabled true puts the row's controls in their idle state.
                                OpinionesAnonimas.Add(new OpinionAnonima
                                {
                                    foto = "https://media.example/img/anonimo.png",
                                    idOpinionAnonima = item.idOpinionAnonima,
                                    tituloComentario = item.tituloComentario,
                                    fechaOpinion = item.fechaOpinion,
                                    comentario = item.comentario,
                                    idEmpresa = item.idEmpresa,
                                    StarsRanking = rankingStars,
                                    RankingGeneral = item.RankingGeneral,
                                    TextColorRanking = item.TextColorRanking,
                                    IsRunning = false,
                                    IsEnabled = true
                                });
                            }
                            EmptyList = false;
                            StackPage = true;
                            IsRefreshing = false;
                            IsButtonEnabled = true;
                            // The counter moves only after a non-empty page, so an empty or failed
                            // request leaves the next ShowMore on the same page.
                            page++;
                        }
                        else
                        {
                            // An empty reply with items already listed marks the end, so show-more
                            // stays off. With nothing listed, the view shows its empty state
                            // instead.
                            if (OpinionesAnonimas.Count > 0)
                            {
                                IsButtonEnabled = false;
                            }
                            else
                            {
                                EmptyList = true;
                                StackPage = false;
                            }
                            IsRefreshing = false;
                            IsButtonEnabled = false;
                            MessagingCenter.Send(this, AppSettings.PlayMessage);
                            return;
                        }
                    }
                    catch (Exception excp)
                    {
                        // Show-more is re-enabled and page was not advanced, so the next tap
                        // retries the same page.
                        IsRefreshing = false;
                        IsButtonEnabled = true;
                        Console.WriteLine("excepcion: " + excp.ToString());
                    }
                }
                else
                {
                    IsRefreshing = false;
                    return;
                }
            }

        }
        public ICommand ShowMoreCommand
        {
            get
            {
                return new RelayCommand(ShowMore);
            }
        }

        private void ShowMore()
        {
            // The counter moved when the last page arrived, so this call asks for the following page.
            LoadComments();
        }
    }
}

/*
 * Lists customer reviews for the branch in Settings.StoreProvSucursalId page by page and lets the
 * business answer each one. LoadComments appends one page. ShowMoreCommand calls it again, and
 * RefreshCommand resets the shared page counter and clears the list before reloading. Each review
 * is rebuilt with a star list, a rating color and two flags that show either its stored answer or
 * an entry for a new one. SendAnswerCommand sends a typed reply through ApiServices.Put and flips
 * those flags on that row. RecommenderCommand opens a customer's profile through the shared
 * MainViewModel.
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
    public class RPCommentsViewModel : BaseViewModel
    {
        #region Propiedades
        private bool _isRefreshing;
        private bool _isButtonEnabled;
        private bool _stackpage;
        private bool _empty;
        /// <summary>
        /// Page index sent to the server. It starts at 0; each page that arrives raises it and
        /// Refresh resets it.
        /// </summary>
        public int page { get; set; }
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetValue(ref _isRefreshing, value); }
        }

        public bool IsButtonEnabled
        {
            get { return _isButtonEnabled; }
            set { SetValue(ref _isButtonEnabled, value); }
        }

        /// <summary>
        /// StackPage and EmptyList are set as an opposite pair: true/false after a non-empty page,
        /// and false/true when a request returns nothing while Opinions is empty.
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
        #endregion
        #region Colecciones
        /// <summary>
        /// LoadComments appends to this list and Refresh empties it. SendAnswer works on the
        /// Opinion it receives as its command parameter.
        /// </summary>
        public ObservableCollection<Opinion> Opinions { get; set; } = new ObservableCollection<Opinion>();
        #endregion
        #region Atributos
        private ApiServices apiServices = new ApiServices();
        private PageService pageServices = new PageService();
        ApiURL url = new ApiURL();
        #endregion
        #region Constructor
        public RPCommentsViewModel()
        {

            LoadComments();
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Appends one page of reviews for Settings.StoreProvSucursalId. Show-more is disabled
        /// while the request runs and enabled again when a non-empty page arrives or the load
        /// fails.
        /// </summary>
        private async void LoadComments()
        {
            string connection = await apiServices.CheckConnection();
            {
                // Without an "ok" connection, only the spinner is cleared, so page, the list and
                // the button state keep their values.
                if (connection.Equals("ok"))
                {
                    try
                    {
                        IsButtonEnabled = false;
                        IsRefreshing = true;
                        // Branch id and page form the last two path segments. For example, branch
                        // 7 on its first request gives ".../getcoments/7/0".
                        var opinions = await apiServices.GetList<Opinion>(string.Format(url.GetApiURL() + "api/clienteempresa/getcoments/{0}/{1}", Settings.StoreProvSucursalId, page));
                        if (opinions.Count > 0)
                        {
                            foreach (var item in opinions)
                            {
                                List<Stars> rankingStars = new List<Stars>();
                                // Here the star count is Convert.ToInt32 of the whole rating
                                // rather than its first character. A rating of 4 yields Stars
                                // numbered 1 to 4.
                                for (int i = 0; i < Convert.ToInt32(item.RankingGeneral); i++)
                                {
                                    Stars star = new Stars();
                                    star.star = (i + 1);
                                    rankingStars.Add(star);
                                }
                                // The color is chosen from three bands on the parsed rating: up to
                                // 2.9, 3 to 3.9, and 4 to 5. A rating of 3.5 takes the middle
                                // band.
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
                                // A non-null Respuesta shows the stored answer. Without one, the
                                // row shows an entry so the business can write a reply.
                                if (item.Respuesta != null)
                                {
                                    item.ShowAnwser = true;
                                    item.ShowEntry = false;
                                }
                                else
                                {
                                    item.ShowAnwser = false;
                                    item.ShowEntry = true;
                                }
                                // Reply and Respuesta both start with the received answer. Reply
                                // is the text SendAnswer validates, and Respuesta is overwritten
                                // from it before sending.
                                Opinions.Add(new Opinion
                                {
                                    FotoCliente = item.FotoCliente,
                                    Nombre = item.Nombre,
                                    IdOpinion = item.IdOpinion,
                                    TituloComentario = item.TituloComentario,
                                    FechaOpinion = item.FechaOpinion,
                                    fechaRespuesta = item.fechaRespuesta,
                                    Comentario = item.Comentario,
                                    IdCliente = item.IdCliente,
                                    IdEmpresa = item.IdEmpresa,
                                    Reply = item.Respuesta,
                                    Respuesta = item.Respuesta,
                                    StarsRanking = rankingStars,
                                    TextColorRanking = item.TextColorRanking,
                                    IsRunning = false,
                                    ShowEntry = item.ShowEntry,
                                    ShowAnwser = item.ShowAnwser,
                                    IsEnabled = true
                                });
                            }
                            EmptyList = false;
                            StackPage = true;
                            IsRefreshing = false;
                            IsButtonEnabled = true;
                            // Only a non-empty page moves the counter, so an empty or failed load
                            // repeats the same page on the next call.
                            page++;
                        }
                        else
                        {
                            // An empty page after earlier reviews marks the end and turns
                            // show-more off. With none listed, the view switches to its empty
                            // state.
                            if (Opinions.Count > 0)
                            {
                                IsButtonEnabled = false;
                            }
                            else
                            {
                                EmptyList = true;
                                StackPage = false;
                            }
                            IsRefreshing = false;
                            MessagingCenter.Send(this, AppSettings.PlayMessage);
                            return;
                        }
                    }
                    catch (Exception excp)
                    {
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
        #endregion

        #region Comandos
        public ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(Refresh);
            }
        }

        /// <summary>
        /// Resetting page to 0 and clearing the list makes the reload fetch the first page again
        /// without keeping old rows. Both branches start the same load, and the null check only
        /// decides whether Clear runs. LoadComments is not awaited, so IsRefreshing is set false
        /// once the load reaches its first await, and the load then sets the flag itself.
        /// </summary>
        private void Refresh()
        {
            IsRefreshing = true;
            page = 0;
            if (Opinions != null)
            {
                Opinions.Clear();
                LoadComments();
            }
            else
            {
                LoadComments();
            }
            IsRefreshing = false;
        }

        public ICommand RecommenderCommand
        {
            get
            {
                return new RelayCommand<string>(RecommenderSelect);
            }
        }

        /// <summary>
        /// A new ProfilePageViewModel for the customer id is stored on the shared MainViewModel,
        /// and then ProfilePage is pushed. An exception in either step is only written to the
        /// console.
        /// </summary>
        private async void RecommenderSelect(string idCliente)
        {
            try
            {
                MainViewModel main = MainViewModel.GetInstance();
                main.Profile = new ProfilePageViewModel(idCliente);
                await pageServices.PushAsync(new ProfilePage());
            }
            catch (Exception ex)
            {
                Console.WriteLine("error al cargar el restaurant" + ex.ToString());
            }

        }

        public ICommand SendAnswerCommand
        {
            get
            {
                return new RelayCommand<Opinion>(SendAnswer);
            }
        }

        /// <summary>
        /// Null, empty or whitespace-only replies are refused with a dialog before any connection
        /// check or request.
        /// </summary>
        private async void SendAnswer(Opinion opinion)
        {
            if (!string.IsNullOrEmpty(opinion.Reply) && !string.IsNullOrWhiteSpace(opinion.Reply))
            {
                // Before the request, the row hides its entry, disables its controls and shows its
                // spinner.
                opinion.ShowEntry = false;
                opinion.IsEnabled = false;
                opinion.IsRunning = true;
                string connection = await apiServices.CheckConnection();
                {
                    if (connection.Equals("ok"))
                    {
                        // Respuesta takes the reply text before Put, so the object that is sent
                        // carries the answer.
                        opinion.Respuesta = opinion.Reply;
                        var opUpdate = await apiServices.Put(opinion, "/clienteempresa/updateanswer");
                        // A non-null result shows the answer and stops the spinner, and IsEnabled
                        // stays false, so the row stays locked after success. A null result
                        // restores the entry and controls so the reply can be sent again.
                        if (opUpdate != null)
                        {
                            opinion.ShowAnwser = true;
                            opinion.IsRunning = false;
                        }
                        else
                        {
                            opinion.IsEnabled = true;
                            opinion.IsRunning = false;
                            opinion.ShowEntry = true;
                        }
                    }
                    else
                    {
                        // Without a connection, the row is restored the same way, and the text
                        // returned by the connection check becomes the dialog message.
                        opinion.IsEnabled = true;
                        opinion.IsRunning = false;
                        opinion.ShowEntry = true;
                        await pageServices.ShowDialogMessage("Error", connection);
                    }
                }
            }
            else
            {
                await pageServices.ShowDialogMessage("Alto.", "Debes ingresar un comentario para responder");
                return;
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
            // The counter moved when the last page arrived, so this call requests the following page.
            LoadComments();
        }
        #endregion
    }
}

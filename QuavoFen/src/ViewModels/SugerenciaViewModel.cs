/*
 * Shows a paged list of suggestions for the store branch kept in Settings and lets the user reply
 * to those that have no answer yet. LoadSugerencias appends one page per call, requesting the
 * current page index and raising it only when that page has items. Refresh clears the list and
 * starts again from page 0, while ShowMore requests the next page. The flags IsRefreshing,
 * IsButtonEnabled, EmptyList and StackPage carry the loading state for the view. SendAnswer puts
 * each reply to the server and toggles the item's own flags while it runs, restoring them if the
 * update fails.
 */
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace QuavoFen.ViewModels
{
    public class SugerenciaViewModel : BaseViewModel
    {
        bool _isRefreshing;
        bool _stackpage;
        bool _empty;
        bool _isButtonEnabled;

        public bool IsRefreshing
        {
            set
            {
                SetValue(ref _isRefreshing, value);
            }
            get
            {
                return _isRefreshing;
            }
        }

        public bool StackPage
        {
            get
            {
                return _stackpage;
            }
            set
            {
                SetValue(ref _stackpage, value);
            }
        }

        public bool EmptyList
        {
            get
            {
                return _empty;
            }
            set
            {
                SetValue(ref _empty, value);
            }
        }

        public bool IsButtonEnabled
        {
            get
            {
                return _isButtonEnabled;
            }
            set
            {
                SetValue(ref _isButtonEnabled, value);
            }
        }

        /// <summary>
        /// Zero-based page index. The first load requests page 0, and each page that arrives raises
        /// it by one.
        /// </summary>
        public int page { set; get; }

        public ObservableCollection<Suggestion> Sugerencias { set; get; } = new ObservableCollection<Suggestion>();

        private ApiServices apiServices = new ApiServices();

        private PageService pageServices = new PageService();

        private ApiURL url = new ApiURL();

        public SugerenciaViewModel()
        {  
            LoadSugerencias();
        }

        /// <summary>
        /// This is async void and is never awaited by the constructor, Refresh or ShowMore, so they
        /// return before the page arrives. Only the exact connection result "ok" goes on to load;
        /// anything else just clears IsRefreshing.
        /// </summary>
        private async void LoadSugerencias()
        {
            string connection = await apiServices.CheckConnection();

            if (connection.Equals("ok"))
            {
                try
                {
                    IsButtonEnabled = false;

                    IsRefreshing = true;

                    // The branch id and page index fill the two placeholders. For example, page 2
                    // ends the URL with "/{branch id}/2".
                    var sugerencias = await apiServices.GetList<Suggestion>(string.Format(url.GetApiURL()+ "api/clienteempresa/RetrieveSugerenciasByEmpresaId/{0}/{1}", Settings.StoreProvSucursalId, page));
                    if (sugerencias.Count>0)
                    {
                        foreach (var item in sugerencias)
                        {
                            // A non-null answer shows the answer view, and a null one shows the
                            // entry for typing a reply.
                            if (item.respuesta != null)
                            {
                                item.ShowAnwser = true;
                                item.ShowEntry = false;
                            }
                            else
                            {
                                item.ShowAnwser = false;
                                item.ShowEntry = true;
                            }
                            
                           // Reply starts from the server's answer. The suggestion date is cut to
                           // at most its first 10 characters, so a 19-character value keeps 10 and
                           // a shorter one is kept whole without Substring throwing.
                           Sugerencias.Add(new Suggestion
                            {
                                idCliente = item.idCliente,
                                idEmpresasSugerencias = item.idEmpresasSugerencias,
                                clienteFoto = item.clienteFoto,
                                clienteNombre = item.clienteNombre,
                                idEmpresa = item.idEmpresa,
                                descripcion = item.descripcion,
                                Reply = item.respuesta,
                                fechaRespuesta = item.fechaRespuesta,
                                fechaSugerencia = item.fechaSugerencia.Substring(0, Math.Min(item.fechaSugerencia.Length, 10)),
                                ShowEntry = item.ShowEntry,
                                ShowAnwser = item.ShowAnwser,
                                IsEnabled = true
                           });
                        }
                        EmptyList = false;
                        StackPage = true;
                        IsRefreshing = false;
                        IsButtonEnabled = true; 
                        // The index rises only after a page with items, so an empty result leaves
                        // it where it was for the next request.
                        page++;
                    }
                    else
                    {
                        // An empty page after earlier pages means there is nothing more to fetch,
                        // so the more button is turned off. An empty first load shows the empty
                        // view instead.
                        if (Sugerencias.Count > 0)
                            IsButtonEnabled = false;
                        else
                        {
                            EmptyList = true;
                            StackPage = false;
                        }

                        IsRefreshing = false;

                        // This message is sent on every empty page, whether or not the list
                        // already has items.
                        Xamarin.Forms.MessagingCenter.Send(this, AppSettings.PlayMessage);

                        return;
                    }                   
                }
                catch (Exception excp) 
                {
                    // On failure the button is re-enabled so the user can try again, and the page
                    // index is not raised.
                    IsRefreshing = false;
                    IsButtonEnabled = true;
                    Console.WriteLine("excepcion: "+excp.ToString());
                }
            }
            else
            {
                IsRefreshing = false;
                return;
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(Refresh);
            }
        }

        private void Refresh()
        {

            // Because LoadSugerencias is not awaited, the line that clears IsRefreshing at the end
            // runs before the request finishes. LoadSugerencias sets and clears the flag itself.
            IsRefreshing = true;
            page = 0;

            if (Sugerencias!=null)
            {
               // Clears before loading, because LoadSugerencias only appends; the first page is
               // loaded again.
               Sugerencias.Clear();
               LoadSugerencias();
            }
            else
            {
               LoadSugerencias();
            }

            IsRefreshing = false;
        }

        public ICommand SendAnswerCommand
        {
            get
            {
                return new RelayCommand<Suggestion>(SendAnswer);
            }
        }

        private async void SendAnswer(Suggestion sugerencia)
        {
            // Rejects a null, empty or whitespace-only reply.
            if (!string.IsNullOrEmpty(sugerencia.Reply) && !string.IsNullOrWhiteSpace(sugerencia.Reply))
            {
                // The entry is hidden and the item disabled while the request is in flight.
                sugerencia.ShowEntry = false;
                sugerencia.IsEnabled = false;
                sugerencia.IsRunning = true;
                string connection = await apiServices.CheckConnection();

                if (connection.Equals("ok"))
                {
                    // The reply is copied into respuesta before the Put, so the object that is
                    // sent carries the answer.
                    sugerencia.respuesta = sugerencia.Reply;

                    var opUpdate = await apiServices.Put<Suggestion>(sugerencia, "/clienteempresa/UpdateSugerencia");

                    // A null result from Put counts as failure.
                    if (opUpdate != null)
                    {
                        sugerencia.Reply = sugerencia.respuesta;
                        sugerencia.ShowAnwser = true;
                        sugerencia.IsRunning = false;
                    }
                    else
                    {
                        // The entry is shown again so the user can retry, though respuesta still
                        // holds the text that was attempted.
                        sugerencia.IsEnabled = true;
                        sugerencia.IsRunning = false;
                        sugerencia.ShowEntry = true;
                    }
                }
                else
                {
                    sugerencia.IsEnabled = true;
                    sugerencia.IsRunning = false;
                    sugerencia.ShowEntry = true;
                    await pageServices.ShowDialogMessage("Error", connection);
                }

            }
            else
            {
                await pageServices.ShowDialogMessage("Alto ", "Debes ingresar un comentario para responder");
                return;
            }
        }

        public ICommand RecommenderCommand
        {
            get
            {
                return new RelayCommand<string>(RecommenderSelect);
            }
        }

        /// <summary>
        /// A profile view model for the given client id is set on the shared MainViewModel before
        /// ProfilePage is pushed. Any error is only written to the console.
        /// </summary>
        private async void RecommenderSelect(string idCliente)
        {
            try
            {
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                mainViewModel.Profile = new ProfilePageViewModel(idCliente);
                await pageServices.PushAsync(new ProfilePage());
            }
            catch (Exception ex)
            {
                Console.WriteLine("error al cargar el restaurant" + ex.ToString());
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
            // Loads the page at the current index, which the last non-empty load already moved
            // past the pages shown.
            LoadSugerencias();
        }
    }
}

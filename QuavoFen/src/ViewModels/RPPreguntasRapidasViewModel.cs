/*
 * Lists quick questions that customers asked the branch in Settings.StoreProvSucursalId, one page
 * at a time, and lets the business reply to each. LoadPreguntas appends a page to
 * PreguntasRapidas. ShowMoreCommand calls it again, and RefreshCommand first resets page to 0 and
 * clears the list, so the shared counter decides which page each call fetches. Each question gets
 * flags that choose between its stored answer and a reply entry. SendAnswerCommand pushes a reply
 * through ApiServices.Put and updates those flags on that row. RecommenderCommand opens the asking
 * customer's profile.
 */
using System;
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
    public class RPPreguntasRapidasViewModel : BaseViewModel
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
        /// True after any non-empty page. It is set false, together with EmptyList set true, only
        /// when a request returns nothing while the list is empty.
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
        /// Page index sent to the server. It starts at 0; each page that arrives raises it and
        /// Refresh resets it.
        /// </summary>
        public int page { get; set; }
        /// <summary>
        /// LoadPreguntas appends to this list, and only Refresh empties it.
        /// </summary>
        public ObservableCollection<PreguntaRapida> PreguntasRapidas { get; set; } = new ObservableCollection<PreguntaRapida>();
        private ApiServices apiServices = new ApiServices();
        private PageService pageServices = new PageService();
        ApiURL url = new ApiURL();
        /// <summary>
        /// The first page load starts here and is not awaited, so the list fills after
        /// construction.
        /// </summary>
        public RPPreguntasRapidasViewModel()
        {
            LoadPreguntas();
        }

        /// <summary>
        /// Appends one page of questions. Show-more stays disabled while the request runs and is
        /// enabled again after a non-empty page or a failed load.
        /// </summary>
        private async void LoadPreguntas()
        {
            string connection = await apiServices.CheckConnection();
            {
                // Without an "ok" connection, only the spinner is cleared, and page and the list
                // are unchanged.
                if (connection.Equals("ok"))
                {
                    try
                    {
                        IsButtonEnabled = false;
                        IsRefreshing = true;
                        // Branch id and page are the last two path segments. For example,
                        // ".../RetrievePreguntasRapidas/7/3" asks for the fourth page of branch 7.
                        var preguntas = await apiServices.GetList<PreguntaRapida>(string.Format(url.GetApiURL() + "api/clienteempresa/RetrievePreguntasRapidas/{0}/{1}", Settings.StoreProvSucursalId, page));
                        if (preguntas.Count > 0)
                        {
                            foreach (var item in preguntas)
                            {
                                // A non-null respuesta shows the stored answer. A question without
                                // one shows the entry for writing a reply.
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
                                // Reply is filled from respuesta, so the shown answer and the text
                                // SendAnswer reads start out equal. respuesta itself is not copied
                                // into the new item and stays null until SendAnswer sets it.
                                PreguntasRapidas.Add(new PreguntaRapida
                                {
                                    idPregunta = item.idPregunta,
                                    idCliente = item.idCliente,
                                    idEmpresa = item.idEmpresa,
                                    clienteFoto = item.clienteFoto,
                                    pregunta = item.pregunta,
                                    clienteNombre = item.clienteNombre,
                                    fechaPublicacion = item.fechaPublicacion,
                                    fechaRespuesta = item.fechaRespuesta,
                                    Reply = item.respuesta,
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
                            // Only a non-empty page moves the counter, so an empty or failed
                            // request leaves the next call on the same page.
                            page++;
                        }
                        else
                        {
                            // An empty page after earlier questions marks the end and turns
                            // show-more off. With no questions at all, the empty state is shown
                            // instead. In both cases, PlayMessage is then sent with this view
                            // model as sender.
                            if (PreguntasRapidas.Count > 0)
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
                        // Show-more is re-enabled and page is unchanged, so a retry asks for the
                        // same page.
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

        public ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(Refresh);
            }
        }

        /// <summary>
        /// LoadPreguntas is not awaited, so IsRefreshing is cleared right after the load starts. The
        /// load then manages the flag itself.
        /// </summary>
        private void Refresh()
        {
            IsRefreshing = true;
            page = 0;
            if (PreguntasRapidas != null)
            {
                PreguntasRapidas.Clear();
                LoadPreguntas();
            }
            else
            {
                LoadPreguntas();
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
        /// Builds a ProfilePageViewModel for the customer id, stores it on the shared MainViewModel
        /// and pushes ProfilePage. Exceptions are only written to the console.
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
                return new RelayCommand<PreguntaRapida>(SendAnswer);
            }
        }

        /// <summary>
        /// Replies that are null, empty or only whitespace are refused with a dialog, and nothing
        /// is sent.
        /// </summary>
        private async void SendAnswer(PreguntaRapida PreguntaRapida)
        {
            if (!string.IsNullOrEmpty(PreguntaRapida.Reply) && !string.IsNullOrWhiteSpace(PreguntaRapida.Reply))
            {
                // Before the connection check, the row hides its entry, disables its controls and
                // shows its spinner.
                PreguntaRapida.ShowEntry = false;
                PreguntaRapida.IsEnabled = false;
                PreguntaRapida.IsRunning = true;
                string connection = await apiServices.CheckConnection();
                {
                    if (connection.Equals("ok"))
                    {
                        // respuesta is set from Reply just before Put, so the object that is sent
                        // carries the answer.
                        PreguntaRapida.respuesta = PreguntaRapida.Reply;
                        var opUpdate = await apiServices.Put(PreguntaRapida, "/clienteempresa/UpdatePreguntaRapida");
                        // Success shows the answer while IsEnabled stays false. A null result puts
                        // the entry and controls back so the reply can be retried.
                        if (opUpdate != null)
                        {
                            PreguntaRapida.ShowAnwser = true;
                            PreguntaRapida.IsRunning = false;
                        }
                        else
                        {
                            PreguntaRapida.IsEnabled = true;
                            PreguntaRapida.IsRunning = false;
                            PreguntaRapida.ShowEntry = true;
                        }
                    }
                    else
                    {
                        // Without a connection, the row is restored, and the message returned by
                        // the connection check is shown in an error dialog.
                        PreguntaRapida.IsEnabled = true;
                        PreguntaRapida.IsRunning = false;
                        PreguntaRapida.ShowEntry = true;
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
            LoadPreguntas();
        }
    }
}

/*
 * Lets the user change a review's title and text in two bindable copies, then sends only the
 * review id and the two new strings in a PUT to the server. Only when the server answers with a
 * review are its returned title and text written back into the shared Opinion object passed to the
 * constructor, and the page is popped. Any failure leaves that object as it was and shows a
 * dialog.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Models;
using QuavoFen.Services;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Edits the title and text of one of the signed-in recommender's reviews; "Guardar" stores
    /// them on the server and in the review, which the list shows.
    /// </summary>
    public class EditReviewViewModel : BaseViewModel
    {
        bool _isRunning;
        bool _isEnabled;
        /// <summary>
        /// The review shown in the list; it is changed only after a successful save, and only with
        /// the values the server returned.
        /// </summary>
        Opinion opinion;
        ApiServices apiServices = new ApiServices();
        PageService pageService = new PageService();

        public string TituloComentario { get; set; }
        public string Comentario { get; set; }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetValue(ref _isRunning, value); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetValue(ref _isEnabled, value); }
        }

        public EditReviewViewModel(Opinion opinion)
        {
            this.opinion = opinion;
            TituloComentario = opinion.TituloComentario;
            Comentario = opinion.Comentario;
            IsEnabled = true;
        }

        public ICommand GuardarCommand => new RelayCommand(Guardar);

        /// <summary>
        /// Refuses an empty title or text; otherwise stores both and returns to the list.
        /// </summary>
        private async void Guardar()
        {
            if (string.IsNullOrWhiteSpace(TituloComentario) || string.IsNullOrWhiteSpace(Comentario))
            {
                await pageService.ShowDialogMessage("Alto", "Debes escribir el título y el texto de tu review");
                return;
            }
            IsRunning = true;
            IsEnabled = false;
            var connection = await apiServices.CheckConnection();
            // Without an "ok" connection check no request is made and result stays null, so both a
            // missing connection and a failed PUT end in the same error dialog.
            var result = connection.Equals("ok")
                ? await apiServices.Put(new Opinion { IdOpinion = opinion.IdOpinion, TituloComentario = TituloComentario, Comentario = Comentario }, "/cliente/updateOpinion")
                : null;
            IsRunning = false;
            IsEnabled = true;
            if (result == null)
            {
                await pageService.ShowDialogMessage("error", "parece que hay un error");
                return;
            }
            opinion.TituloComentario = result.TituloComentario;
            opinion.Comentario = result.Comentario;
            await pageService.PopAsync();
        }
    }
}

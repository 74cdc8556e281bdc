using QuavoFen.Models;
using QuavoFen.Services;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Shows one notification and what it refers to (the comment, who wrote it, the answer),
    /// loaded from the server as soon as the view model is built.
    /// </summary>
    public class NotiDisplayViewModel : BaseViewModel
    {
        private NotiDisplay _detalle;
        private ApiServices apiServices = new ApiServices();

        public NotiDisplay Detalle
        {
            get { return _detalle; }
            set { SetValue(ref _detalle, value); }
        }

        public NotiDisplayViewModel(Notificacion notificacion)
        {
            LoadDetalle(notificacion.IdNotificacion);
        }

        private async void LoadDetalle(string idNotificacion)
        {
            Detalle = await apiServices.Get<NotiDisplay>($"/notificacion/getNotiDisplay/{idNotificacion}");
        }
    }
}

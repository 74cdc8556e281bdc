/*
 * Loads the list of states from the API when constructed. When a state is picked through
 * EstadoCommand, it stores that state's id and name in Settings, gives the shared MainViewModel a
 * new MunicipioViewModel, and replaces the current page with the municipality page.
 */
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using System.Collections.ObjectModel;

namespace QuavoFen.ViewModels
{
    public class StateViewModel
    {
        private PageService pageService = new PageService();
        private ApiServices apiServices = new ApiServices();
        private ApiURL url = new ApiURL();
        public ObservableCollection<Estado> Estados { get; set; } = new ObservableCollection<Estado>();

        public StateViewModel()
        {
            LoadEstado();
        }

        /// <summary>
        /// Declared async void because the constructor cannot await it, so construction finishes
        /// before any state arrives and the collection fills in afterwards.
        /// </summary>
        private async void LoadEstado()
        {
            var estados = await apiServices.GetList<Estado>(url.GetApiURL() + "api/general/getestados");
            foreach (var item in estados)
            {
                Estados.Add(new Estado()
                {
                    IdEstado = item.IdEstado,
                    Nombre = item.Nombre
                });
            }
        }

        public System.Windows.Input.ICommand EstadoCommand => new GalaSoft.MvvmLight.Command.RelayCommand<Estado>(SetEstado);

        private async void SetEstado(Estado estado)
        {
            // Settings are written first so they already hold the chosen state when the
            // MunicipioViewModel below is built.
            Settings.StoreEstadoId = estado.IdEstado.ToString();
            Settings.StoreEstadoNombre = estado.Nombre;

            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.Municipio = new MunicipioViewModel();

            // The state page is popped before the municipality page is pushed, so the two do not
            // stack.
            await this.pageService.PopAsync();
            await this.pageService.PushAsync(new MunicipioPage());
        }
    }
}

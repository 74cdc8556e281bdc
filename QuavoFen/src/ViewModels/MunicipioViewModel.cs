/*
 * Fetches the municipalities of the state whose id is kept in Settings, exposes them for binding,
 * and lets a selection save that municipality to Settings before closing the current page.
 */
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Plugin.ExternalMaps;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Models;
using QuavoFen.Services;
using Xamarin.Essentials;
using QuavoFen.Helper;
using Plugin.ExternalMaps.Abstractions;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    public class MunicipioViewModel
    {
        public ObservableCollection<Municipio> Municipios { get; set; } = new ObservableCollection<Municipio>();
        public ObservableCollection<Notificacion> Notificaciones { get; set; } = new ObservableCollection<Notificacion>();
        PageService pageService = new PageService();
        ApiServices apiServices = new ApiServices();
        ApiURL url = new ApiURL();

        public MunicipioViewModel()
        {
            LoadMunicipio();

        }

       

      

        /// <summary>
        /// The constructor cannot await this async void method, so Municipios fills in only after
        /// the request finishes, once the view model already exists.
        /// </summary>
        private async void LoadMunicipio()
        {
            
            ObservableCollection<Municipio> municipios = await apiServices.GetList<Municipio>($"{url.GetApiURL()}api/general/getmunicipiosbyid/{Settings.StoreEstadoId}");
            foreach (var item in municipios)
            {
                // Each result is copied into a new Municipio carrying only IdEstado, IdMunicipio
                // and Nombre.
                Municipios.Add(new Municipio
                {
                    IdEstado = item.IdEstado,
                    IdMunicipio = item.IdMunicipio,
                    Nombre = item.Nombre
                });
            }
        }

       

        /// <summary>
        /// The getter builds a new RelayCommand on every read.
        /// </summary>
        public ICommand MunicipioCommand => new RelayCommand<Municipio>(SetMunicipio);
        private async void SetMunicipio(Municipio municipio)
        {
            // The id is stored as its string form; the name is saved alongside it before the page
            // is popped.
            Settings.StoreMunicipioId = municipio.IdMunicipio.ToString();
            Settings.StoreMunicipioNombre = municipio.Nombre;
          
            await pageService.PopAsync();
        }
    }
}

/*
 * Lists a business's employees and lets the user add one through an overlay form. Each time the
 * page appears it hides the overlay and loads employees: it first asks the API for the business's
 * plan, and for any plan other than the basic one it fetches the employees into a shared
 * collection bound to the flow list; for the basic plan it shows the empty-state view instead. The
 * add button fades the overlay in and cancel fades it out. Create posts the new name, closes the
 * overlay on success and reloads the list.
 */
using QuavoFen.Models;
using QuavoFen.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuavoFen.Helper;
using QuavoFen.Literals;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeesPage : ContentPage
    {
        ApiServices apiServices = new ApiServices();
        PageService pageServices = new PageService();
        ApiURL url = new ApiURL();
        /// <summary>
        /// Reused across loads: it is cleared and refilled in place rather than replaced, and is
        /// the collection handed to the list as its items source.
        /// </summary>
        ObservableCollection<EmployeeM> emplList = new ObservableCollection<EmployeeM>();
        public EmployeesPage()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            createForm.IsVisible = false;
            createFormBackground.IsVisible = false;
            // The controls are hidden before the fades run, so these fades only reset opacity to 0
            // and the next open fades in from transparent.
            await createFormBackground.FadeTo(0, 250, Easing.Linear);
            await createForm.FadeTo(0, 250, Easing.Linear);

            StackPage.IsVisible = true;
            EmptyList.IsVisible = false;
            LoadEmployees();
        }

        /// <summary>
        /// This method is async void, so callers cannot await it; OnAppearing and the create
        /// handler carry on while the request is still running.
        /// </summary>
        private async void LoadEmployees()
        {
            StackPage.IsVisible = true;
            EmptyList.IsVisible = false;
            ListEmployees.IsRefreshing = true;
            string planId = await apiServices.Get<string>(string.Format("/clienteempresa/GetPlanEmpresa/{0}", Settings.StoreProvSucursalId));
            // Any plan other than the basic one shows the list and the add button; the basic plan
            // swaps the page content for the empty-state view.
            if(planId != Constantes.PlanBasicoId)
            {
				ObservableCollection<EmployeeM> employees = await apiServices.GetList<EmployeeM>(string.Format(url.GetApiURL() + "api/clienteempresa/getEmployees/{0}", Settings.StoreProvSucursalId));
				// When the API returns no employees, the collection and the binding are left
				// untouched.
				if (employees.Count > 0)
				{
					emplList.Clear();
					foreach (var item in employees)
					{
						// Only these five fields are copied into the new instances.
						emplList.Add(new EmployeeM()
						{
							IdEmpresa = item.IdEmpresa,
							IdMesero = item.IdMesero,
							Nombre = item.Nombre,
							Calificacion = item.Calificacion,
							TotalEvaluaciones = item.TotalEvaluaciones
						});
					}

					ListEmployees.FlowItemsSource = emplList;
				}
				ListEmployees.IsRefreshing = false;
				btnAddEmployee.IsVisible = true;
			} else
            {
				ListEmployees.IsRefreshing = false;
                StackPage.IsVisible = false;
                EmptyList.IsVisible = true;
			}
        }

        async void btnAddEmployee_Clicked(object sender, EventArgs e)
        {
            createForm.IsVisible = true;
            createFormBackground.IsVisible = true;
            await createFormBackground.FadeTo(0.7, 250, Easing.Linear);
            await createForm.FadeTo(1, 250, Easing.Linear);
        }

        async void btnCancel_Clicked(object sender, EventArgs e)
        {
            await createFormBackground.FadeTo(0, 250, Easing.Linear);
            await createForm.FadeTo(0, 250, Easing.Linear);
            createForm.IsVisible = false;
            createFormBackground.IsVisible = false;
        }

        async void btnCreateEmply_Clicked(object sender, EventArgs e)
        {
            // An empty name turns the placeholder into a red prompt and stops before any API call.
            if (string.IsNullOrEmpty(Nombre.Text))
            {
                Nombre.Placeholder = "debes llenar este campo *";
                Nombre.PlaceholderColor = Color.Red;
                Nombre.Focus();
                return;
            }

            EmployeeM employeeM = new EmployeeM();
            employeeM.Nombre = Nombre.Text;
            employeeM.IdEmpresa = Settings.StoreProvSucursalId;
            // The inputs are locked while the post runs, so the form cannot be resubmitted or
            // cancelled mid-request.
            activityCreate.IsRunning = true;
            Nombre.IsEnabled = false;
            btnCreateEmply.IsEnabled = false;
            btnCancel.IsEnabled = false;
            EmployeeM employeeCreated = await apiServices.Post<EmployeeM>(employeeM, "/clienteempresa/createEmployee");

            // A null result counts as failure: the overlay stays open and an error dialog is
            // shown.
            if (employeeCreated != null)
            {
                await createFormBackground.FadeTo(0, 250, Easing.Linear);
                await createForm.FadeTo(0, 250, Easing.Linear);
                createForm.IsVisible = false;
                createFormBackground.IsVisible = false;
                if(ListEmployees.FlowItemsSource != null)
                {
                    emplList.Clear();
                }
                LoadEmployees();
            } else
            {
                await pageServices.ShowDialogMessage("Error", "no se ha podido registrar al empleado");
            }
            // These run after both outcomes, unlocking the form and clearing the name.
            Nombre.IsEnabled = true;
            Nombre.Text = String.Empty;
            btnCreateEmply.IsEnabled = true;
            btnCancel.IsEnabled = true;
            activityCreate.IsRunning = false;
        }
    }
}

/*
 * Page for creating an application. It binds to the injected view model and limits both date
 * pickers to the current Sunday-to-Saturday week. Loading is handed to the view model through
 * Initialize(int?).
 */
using System;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FoodSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateApplicationView : ContentPage, ICreateApplicationView
    {
        private readonly ICreateApplicationViewModel _createApplicationViewModel;
        public CreateApplicationView(ICreateApplicationViewModel createApplicationViewModel)
        {
            InitializeComponent();
            SetDateInDatePicker();
            BindingContext = _createApplicationViewModel = createApplicationViewModel;
            BindablePage = this;
        }

        public Page BindablePage { get; }
        public System.Threading.Tasks.Task Initialize()
        {
            // This overload loads nothing; only Initialize(int?) hands work to the view model.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public async System.Threading.Tasks.Task Initialize(int? applicationDetailId)
        {
            await _createApplicationViewModel.Initialize(applicationDetailId);
        }

        private void SetDateInDatePicker()
        {
            DateTime StartOfWeek;
            DateTime LastDateOfWeek;

            // DayOfWeek counts Sunday as 0, so this steps back to Sunday. On a Wednesday (3) it
            // goes back three days, and the range ends six days later on Saturday.
            StartOfWeek = DateTime.Now.AddDays(-(int)DateTime.Now.DayOfWeek);
            LastDateOfWeek = StartOfWeek.AddDays(6);
            StartDate.SetValue(DatePicker.MinimumDateProperty, StartOfWeek);
            StartDate.SetValue(DatePicker.MaximumDateProperty, LastDateOfWeek);

            // EndDate gets the same week bounds, and nothing here ties it to the chosen StartDate.
            EndDate.SetValue(DatePicker.MinimumDateProperty, StartOfWeek);
            EndDate.SetValue(DatePicker.MaximumDateProperty, LastDateOfWeek);
        }
    }
}

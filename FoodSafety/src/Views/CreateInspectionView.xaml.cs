/*
 * Xamarin.Forms page for creating an inspection; it limits the date picker to the last week, binds
 * to the injected view model and passes initialization data on to it.
 */
using FoodSafety.Entities;
using FoodSafety.Views.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FoodSafety.ViewModels.Interfaces;
using Xamarin.Forms;

namespace FoodSafety.Views
{
    public partial class CreateInspectionView : ContentPage, ICreateInspectionView
    {
        private readonly ICreateInspectionViewModel _createInspectionViewModel;
        public CreateInspectionView(ICreateInspectionViewModel createInspectionViewModel)
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because InspectDate exists only after the XAML is
            // loaded.
            SetDateInDatePicker();
            // The field and the binding context hold the same view model, so Initialize fills what
            // the XAML binds to.
            BindingContext = _createInspectionViewModel = createInspectionViewModel;
            BindablePage = this;
        }
        public Page BindablePage { get; }
        public Task Initialize()
        {
            // Callers must use the overload that takes inspection data.
            throw new NotSupportedException();
        }

        public async Task Initialize(InspectionEntity inspection, List<InspectionEntity> inspectionList, string pageTitle)
        {
            await _createInspectionViewModel.Initialize(inspection, inspectionList, pageTitle);
        }

        private void SetDateInDatePicker()
        {
            // Opened on day 10, the picker allows days 4 through 10; both bounds come from the
            // current time.
            InspectDate.SetValue(DatePicker.MinimumDateProperty, DateTime.Now.AddDays(-6));
            InspectDate.SetValue(DatePicker.MaximumDateProperty, DateTime.Now);
        }
    }
}

/*
 * Popup page that binds to an injected inspection view model, exposes itself as the bindable page,
 * and hands an inspection and its list to that model for setup.
 */
using FoodSafety.Entities;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Rg.Plugins.Popup.Pages;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace FoodSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InspectionPopupView : PopupPage, IInspectionPopupView
    {
        readonly IInspectionPopupViewModel _inspectionPopupViewModel;

        public InspectionPopupView(IInspectionPopupViewModel inspectionPopupViewModel)
        {
            InitializeComponent();
            // The same instance serves as binding source and as the target of later Initialize
            // calls.
            BindingContext = _inspectionPopupViewModel = inspectionPopupViewModel;
            BindablePage = this;
        }

        public Xamarin.Forms.Page BindablePage { get; }

        /// <summary>
        /// Does no setup; only the overload below initializes the view model.
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        public Task Initialize(InspectionEntity inspection, List<InspectionEntity> inspectionList)
        {
            return _inspectionPopupViewModel.Initialize(inspection, inspectionList);
        }
    }
}

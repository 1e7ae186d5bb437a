/*
 * Shows the inspection list page: the injected view model becomes the binding context, and
 * Initialize hands loading off to that same view model.
 */
using Xamarin.Forms.Xaml;
using FoodSafety.Views.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FoodSafety.Views
{
    public partial class ListInspectionView : ContentPage, IListInspectionView
    {
        private readonly IListInspectionViewModel _listInspectionViewModel;

        public ListInspectionView(IListInspectionViewModel listInspectionViewModel)
        {
            InitializeComponent();
            // A single chained assignment keeps the bound view model and the one Initialize calls
            // the same instance.
            BindingContext = _listInspectionViewModel = listInspectionViewModel;
            BindablePage = this;
        }

        public Page BindablePage { get; }

        public Task Initialize() => _listInspectionViewModel.Initialize();
    }
}

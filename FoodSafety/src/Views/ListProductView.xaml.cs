/*
 * Xamarin.Forms page that binds to its injected view model and passes initialization with an
 * application detail straight to that view model; the parameterless overload completes at once
 * without touching it.
 */
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using FoodSafety.Entities;

namespace FoodSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListProductView : IListProductView
    {
        private readonly IListProductViewModel _listProductViewModel;
        
        public ListProductView(IListProductViewModel listProductViewModel)
        {
            InitializeComponent();

            // One instance serves as both binding context and the field Initialize uses.
            BindingContext = _listProductViewModel = listProductViewModel;

            // Exposes this page itself through the view interface.
            BindablePage = this;
        }
        public Xamarin.Forms.Page BindablePage { get; }
        public Task Initialize() => Task.CompletedTask;

        public async Task Initialize(ApplicationDetailEntity applicationDetail)
        {
            await _listProductViewModel.Initialize(applicationDetail);
        }

    }
}

/*
 * Shows a page whose bindings come from the injected pesticide view model, and passes
 * initialization, with a command, on to that same model.
 */
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Xamarin.Forms;

namespace FoodSafety.Views
{
    public partial class PesticideView : ContentPage, IPesticideView
    {
        private readonly IPesticideViewModel _pesticideViewModel;

        public PesticideView(IPesticideViewModel pesticideViewModel)
        {
            InitializeComponent();
            // The same instance serves as binding context and as the target of the Initialize call
            // below.
            BindingContext = _pesticideViewModel = pesticideViewModel;
            BindablePage = this;
        }

        public Page BindablePage { get; }
        /// <summary>
        /// Completes at once without touching the view model; only the overload taking a command
        /// initializes it.
        /// </summary>
        public Task Initialize() => Task.CompletedTask;

        public async Task Initialize(AsyncRelayCommand updateSelectedPesticideCommand)
        {
            await _pesticideViewModel.Initialize(updateSelectedPesticideCommand);
        }
    }
}

/*
 * A page that binds its XAML to an injected view model and exposes itself as a Page; only the
 * overload taking a command does real setup, by passing that command to the view model's own
 * initialization.
 */
using System;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FoodSafety.Views
{
    public partial class PlagueOrDiseaseView : ContentPage, IPlagueOrDiseaseView
    {
        private readonly IPlagueOrDiseaseViewModel _plagueOrDiseaseViewModel;

        public PlagueOrDiseaseView(IPlagueOrDiseaseViewModel plagueOrDiseaseViewModel)
        {
            InitializeComponent();

            // One instance serves both the bindings and later Initialize calls, so both see the
            // same state.
            BindingContext = _plagueOrDiseaseViewModel = plagueOrDiseaseViewModel;

            BindablePage = this;
        }

        public Page BindablePage { get; }

        /// <summary>
        /// Completes at once with no work.
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        public async Task Initialize(AsyncRelayCommand updateSelectedPlagueOrDiseaseCommand)
        {
            await _plagueOrDiseaseViewModel.Initialize(updateSelectedPlagueOrDiseaseCommand);
        }
    }
}

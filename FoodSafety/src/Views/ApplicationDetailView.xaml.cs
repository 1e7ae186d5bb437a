/*
 * A Xamarin.Forms page for an application's details that binds to an injected view model and hands
 * it the detail id, so the view model does all the loading.
 */
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FoodSafety.Views
{
    public partial class ApplicationDetailView : ContentPage, IApplicationDetailView
    {
        #region Private Fields

        private readonly IApplicationDetailViewModel _applicationDetailViewModel;

        #endregion Private Fields

        #region Public Constructors

        public ApplicationDetailView(IApplicationDetailViewModel applicationDetailViewModel)
        {
            InitializeComponent();
            // The same instance is both stored and bound, so Initialize loads the object the XAML
            // shows.
            BindingContext = _applicationDetailViewModel = applicationDetailViewModel;
            // Exposes the page itself as its Page.
            BindablePage = this;
        }

        #endregion Public Constructors

        #region Public Methods

        public Page BindablePage { get; }

        public Task Initialize()
        {
            // Does nothing, because loading needs an id.
            return Task.CompletedTask;
        }

        public async Task Initialize(int applicationDetailId)
        {
            // Awaiting lets callers know when the view model has finished.
            await _applicationDetailViewModel.Initialize(applicationDetailId);
        }

        #endregion Public Methods
    }
}

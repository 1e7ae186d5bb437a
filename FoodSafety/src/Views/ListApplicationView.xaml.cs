/*
 * Page whose XAML bindings resolve against an injected view model; it exposes itself through its
 * interface, and its Initialize awaits the view model's own Initialize.
 */
using Xamarin.Forms;
using System.Threading.Tasks;
using FoodSafety.Views.Interfaces;
using System.Diagnostics.CodeAnalysis;
using FoodSafety.ViewModels.Interfaces;
using Xamarin.Forms.Xaml;

namespace FoodSafety.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListApplicationView : ContentPage, IListApplicationView
	{
        private readonly IListApplicationViewModel _listApplicationViewModel;

        public ListApplicationView(IListApplicationViewModel listApplicationViewModel)
        {
            InitializeComponent();
            // The chained assignment gives the XAML bindings and Initialize the same view model
            // instance.
            BindingContext = _listApplicationViewModel = listApplicationViewModel;

            // Lets callers holding only the interface get this page as a Xamarin.Forms Page.
            BindablePage = this;
		}

		public Page BindablePage { get; }

        public async Task Initialize()
        {
            await _listApplicationViewModel.Initialize();
        }
    }
}

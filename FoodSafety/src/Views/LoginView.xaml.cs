using System.Threading.Tasks;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FoodSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage, ILoginView
    {
        private readonly ILoginViewModel _loginViewModel;

        public LoginView(ILoginViewModel loginViewModel)
        {
            InitializeComponent();
            // The XAML bindings, including the language taps, resolve against this view model.
            BindingContext = _loginViewModel = loginViewModel;
            BindablePage = this;
        }

        public Page BindablePage { get; }

        /// <summary>
        /// Clears the fields and applies the language kept from the last run.
        /// </summary>
        public async Task Initialize()
        {
            await _loginViewModel.Initialize();
        }
    }
}

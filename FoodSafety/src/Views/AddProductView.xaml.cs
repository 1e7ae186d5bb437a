/*
 * Page that binds its XAML to the injected view model and passes a product on to that view model
 * for initialization; the parameterless Initialize does nothing.
 */
using System.Threading.Tasks;
using FoodSafety.Entities;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Xamarin.Forms;

namespace FoodSafety.Views
{
 
    public partial class AddProductView : IAddProductView
    {
        private readonly IAddProductViewModel _addProductViewModel;

        public AddProductView(IAddProductViewModel addProductViewModel)
        {
            InitializeComponent();
            // The same instance becomes both the binding context and the field, so
            // Initialize(product) prepares the object the bindings read.
            BindingContext = _addProductViewModel = addProductViewModel;
            BindablePage = this;
        }

        public Xamarin.Forms.Page BindablePage { get; }

        /// <summary>
        /// Returns at once without calling the view model.
        /// </summary>
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        public async Task Initialize(ProductEntity product)
        {
            await _addProductViewModel.Initialize(product);
        }
    }
}

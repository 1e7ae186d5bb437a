using FoodSafety.Entities;
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    /// <summary>
    /// Contract for the form that adds a product to an application or edits one.
    /// </summary>
    public interface IAddProductViewModel : IViewModel, IBaseViewModel
    {
        ProductEntity ProductDetail { get; set; }

        /// <summary>
        /// A product with AddToProductListOnSave set is added to the list on submit; any other is
        /// edited in place.
        /// </summary>
        Task Initialize(ProductEntity product);
    }
}

/*
 * Page contract whose extra Initialize receives the product entity to work on.
 */
using FoodSafety.Entities;
using System.Threading.Tasks;

namespace FoodSafety.Views.Interfaces
{
    public interface IAddProductView : IView
    {
        Task Initialize(ProductEntity product);
    }
}

/*
 * Page contract whose extra Initialize takes an application detail entry, as IListProductViewModel
 * does.
 */
using FoodSafety.Entities;
using System.Threading.Tasks;

namespace FoodSafety.Views.Interfaces
{
    public interface IListProductView : IView
    {
        Task Initialize(ApplicationDetailEntity applicationDetail);
    }
}

/*
 * Base contract for every view-model interface here, adding a parameterless asynchronous
 * Initialize.
 */
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface IViewModel : IBaseViewModel
    {
        Task Initialize();
    }
}

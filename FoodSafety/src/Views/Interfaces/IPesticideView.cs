/*
 * Page contract whose extra Initialize takes a command supplied by the caller, as
 * IPesticideViewModel does.
 */
using FoodSafety.Common;
using System.Threading.Tasks;

namespace FoodSafety.Views.Interfaces
{
    public interface IPesticideView : IView
    {
        Task Initialize(AsyncRelayCommand updateSelectedPesticideCommand);
    }
}

/*
 * Page contract whose extra Initialize takes a command supplied by the caller, as IRanchViewModel
 * does.
 */
using FoodSafety.Common;
using System.Threading.Tasks;

namespace FoodSafety.Views.Interfaces
{
    public interface IRanchView : IView
    {
        Task Initialize(AsyncRelayCommand updateSelectedRanchCommand);
    }
}

/*
 * Page contract whose extra Initialize takes a command supplied by the caller, as
 * ISampleLeafViewModel does.
 */
using FoodSafety.Common;
using System.Threading.Tasks;

namespace FoodSafety.Views.Interfaces
{
    public interface ISampleLeafView : IView
    {
        Task Initialize(AsyncRelayCommand updateSelectedSampleLeafCommand);
    }
}

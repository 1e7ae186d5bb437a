/*
 * Page contract whose extra Initialize takes a command supplied by the caller, as
 * IPlagueOrDiseaseViewModel does.
 */
using FoodSafety.Common;
using System.Threading.Tasks;

namespace FoodSafety.Views.Interfaces
{
    public interface IPlagueOrDiseaseView : IView
    {
        Task Initialize(AsyncRelayCommand updateSelectedPlagueOrDiseaseCommand);
    }
}

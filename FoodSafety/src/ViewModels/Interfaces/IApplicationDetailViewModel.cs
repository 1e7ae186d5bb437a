using FoodSafety.Common;
using FoodSafety.Entities;
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    /// <summary>
    /// Contract for the read-only page of one application, which can be cloned into a new one.
    /// </summary>
    public interface IApplicationDetailViewModel : IViewModel, IBaseViewModel
    {
        ApplicationDetailEntity ApplicationDetail { get; set; }
        AsyncRelayCommand CloneButtonCommand { get; }
        string CloneToolbarItemText { get; }

        Task Initialize(int applicationDetailId);
    }
}

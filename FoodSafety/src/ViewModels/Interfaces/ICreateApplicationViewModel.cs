using FoodSafety.Common;
using FoodSafety.Entities;
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    /// <summary>
    /// Contract for the form that creates an application, or a day without one.
    /// </summary>
    public interface ICreateApplicationViewModel : IViewModel, IBaseViewModel
    {
        ApplicationDetailEntity ApplicationDetail { get; set; }
        string SelectedRanch { get; set; }
        AsyncRelayCommand SelectRanchCommand { get; }
        AsyncRelayCommand SubmitCommand { get; }
        AsyncRelayCommand CancelCommand { get; }

        /// <summary>
        /// Null starts a new application; an id starts from that record's values.
        /// </summary>
        Task Initialize(int? applicationDetailId);
    }
}

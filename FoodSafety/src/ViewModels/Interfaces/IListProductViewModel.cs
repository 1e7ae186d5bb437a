/*
 * Contract for the view model of a page that lists the products of one application detail entry,
 * with commands to add, edit, delete, submit and cancel.
 */
using FoodSafety.Common;
using FoodSafety.Entities;
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface IListProductViewModel : IViewModel, IBaseViewModel
    {
        ApplicationDetailEntity ApplicationDetail { get; set; }
        AsyncRelayCommand AddProductCommand { get; }
        AsyncRelayCommand SubmitCommand { get; }
        AsyncRelayCommand CancelCommand { get; }
        AsyncRelayCommand EditProductCommand { get; }
        AsyncRelayCommand DeleteCommand { get; }

        string AddToolbarItemText { get; }
        string SubmitText { get; }
        string CancelText { get; }

        /// <summary>
        /// This has no setter, so the implementation derives it.
        /// </summary>
        bool IsProductAvailable { get; }

        /// <summary>
        /// Takes the entry to show, and implementers also supply the parameterless Initialize.
        /// </summary>
        Task Initialize(ApplicationDetailEntity applicationDetail);
    }
}

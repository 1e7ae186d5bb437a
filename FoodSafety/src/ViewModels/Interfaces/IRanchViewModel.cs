/*
 * Searchable picker over ranch-name strings that adds a settable SelectedRanch; Initialize again
 * receives a command from the caller.
 */
using FoodSafety.Common;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface IRanchViewModel : IViewModel, IBaseViewModel
    {
        ObservableCollection<string> RanchEntityList { get; set; }
        string SelectedRanch { get; set; }
        string RanchSearched { get; set; }
        string SearchRanchText { get; }
        AsyncRelayCommand SelectRanchCommand { get; }

        Task Initialize(AsyncRelayCommand updateSelectedRanchCommand);
    }
}

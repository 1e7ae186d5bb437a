/*
 * Contract for a searchable picker over plain strings, with a search text, the observable string
 * collection and a select command.
 */
using FoodSafety.Common;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface IPlagueOrDiseaseViewModel : IViewModel, IBaseViewModel
    {
        AsyncRelayCommand SelectPlagueCommand { get; }
        ObservableCollection<string> PlagueDisease { get; set; }
        string PlagueSearched { get; set; }
        string SearchPlagueOrDiseaseText { get; }

        /// <summary>
        /// The command given here comes from the caller, not from this view model.
        /// </summary>
        Task Initialize(AsyncRelayCommand updateSelectedPlagueOrDiseaseCommand);
    }
}

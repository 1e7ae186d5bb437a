/*
 * Contract for a searchable pesticide picker. PesticideSearched holds the search text, Pesticides
 * holds the PesticideEntity items and SelectedPesticide holds the chosen value as a string.
 */
using FoodSafety.Common;
using FoodSafety.Entities;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface IPesticideViewModel : IViewModel, IBaseViewModel
    {
        ObservableCollection<PesticideEntity> Pesticides { get; set; }
        string SelectedPesticide { get; set; }
        string PesticideSearched { get; set; }
        string SearchPestText { get; }
        AsyncRelayCommand SelectPesticideCommand { get; }

        /// <summary>
        /// The caller passes in a command of its own when it sets the picker up.
        /// </summary>
        Task Initialize(AsyncRelayCommand updateSelectedPesticideCommand);
    }
}

/*
 * Searchable picker over sample-leaf strings with no selected-value property; its Initialize
 * receives a command supplied by the caller.
 */
using FoodSafety.Common;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface ISampleLeafViewModel : IViewModel, IBaseViewModel
    {
        AsyncRelayCommand SelectSampleLeafCommand { get; }
        ObservableCollection<string> SampleLeaf { get; set; }
        string SearchSampleLeafText { get; }
        string SampleLeafSearched { get; set; }


        Task Initialize(AsyncRelayCommand updateSelectedSampleLeafCommand);
    }
}

/*
 * Contract for a popup view model that offers a list of method-type strings with OK and cancel
 * texts and commands, set up from an inspection plus its list.
 */
using FoodSafety.Common;
using FoodSafety.Entities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface IInspectionPopupViewModel : IViewModel, IBaseViewModel
    {
        /// <summary>
        /// The strings are held in an ObservableCollection, so a bound view sees items being added
        /// or removed.
        /// </summary>
        ObservableCollection<string> MethodTypeList { get; set; }
        string CancelText { get; }
        string OkText { get; }
        string SelectInspectionMethodText { get; }
        AsyncRelayCommand CancelCommand { get; }
        AsyncRelayCommand SelectTypeCommand { get; }

        Task Initialize(InspectionEntity inspection, List<InspectionEntity> inspectionList);
    }
}

/*
 * Contract for the view model of the inspection list page. It holds an observable collection of
 * inspections, the toolbar texts, the last sync time as a string, and commands to create, open and
 * sync inspections and to log out.
 */
using FoodSafety.Common;
using FoodSafety.Entities;
using Plugin.Connectivity;
using System.Collections.ObjectModel;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface IListInspectionViewModel : IViewModel, IBaseViewModel
    {
        ObservableCollection<InspectionEntity> InspectionList { get; set; }
        AsyncRelayCommand CreateInspectionCommand { get; }
        AsyncRelayCommand LogoutCommand { get; }
        AsyncRelayCommand SyncCommand { get; }
        AsyncRelayCommand InspectionDetailCommand { get; }

        string SyncToolbarItemText { get; }
        string CreateInspectionToolbarItemText { get; }
        string LogOutToolbarItemText { get; }

        string LastSyncTime { get; set; }

    }
}

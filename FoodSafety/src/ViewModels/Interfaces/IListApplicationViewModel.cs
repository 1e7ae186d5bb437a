/*
 * Contract for the view model of a list page that shows application detail entries. Its toolbar
 * texts and commands cover creating, syncing, logging out, PDF reporting and opening the
 * inspection list. It declares no Initialize of its own.
 */
using FoodSafety.Common;
using FoodSafety.Entities;
using System.Collections.ObjectModel;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface IListApplicationViewModel : IViewModel, IBaseViewModel
    {
        AsyncRelayCommand LogoutCommand { get; }
        AsyncRelayCommand CreateApplicationCommand { get; }

        string DsaRanchText { get; }

        string CreateApplicationToolbarItemText { get; }
        string LogOutToolbarItemText { get; }
        string PDFReportText { get; }
        string SyncToolbarItemText { get; }
        string ListOfInspectionToolbarItemText { get; }
        AsyncRelayCommand PDFReportCommand { get; }
        AsyncRelayCommand SyncCommand { get; }
        AsyncRelayCommand ListOfInspectionCommand { get; }
        AsyncRelayCommand ApplicationDetailCommand { get; }

        /// <summary>
        /// LastSyncTime is a settable string, not a DateTime, so any formatting happens before it
        /// is assigned.
        /// </summary>
        string LastSyncTime { get; set; }
        ObservableCollection<ApplicationDetailEntity> ApplicationDetailList { get; set; }

        /// <summary>
        /// This flag has a setter, so whether the inspection-list toolbar item shows can be changed
        /// from outside the view model.
        /// </summary>
        bool IsInspectionToolbarItemVisible { get; set; }

    }
}

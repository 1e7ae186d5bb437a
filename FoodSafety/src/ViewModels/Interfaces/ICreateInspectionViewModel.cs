/*
 * Contract for the view model behind the inspection-entry page. It exposes read-only label texts,
 * selections that can be changed, commands for each user action, the inspection being edited and a
 * list of inspections. The caller supplies the inspection, its list and a page title through the
 * three-argument Initialize.
 */
using FoodSafety.Common;
using FoodSafety.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface ICreateInspectionViewModel : IViewModel, IBaseViewModel
    {
        string RanchText { get; }
        string ValveText { get; }
        string HoopText { get; }
        string SamplePointText { get; }
        string SampledLeafText { get; }
        string PlagaText { get; }
        string QuantityText { get; }
        string SampleCountText { get; }
        string TakePhotoText { get; }
        string CancelText { get; }
        string SubmitText { get; }
        string InspectionDateText { get; }

        /// <summary>
        /// Unlike the label texts, these selections have setters, so a binding or a caller can
        /// assign them.
        /// </summary>
        string SelectedSampleLeaf { get; set; }
        string SelectedPlagueOrDisease { get; set; }
        string SelectedRanch { get; set; }

        AsyncRelayCommand ScanBarcodeCommand { get; }
        AsyncRelayCommand SelectRanchCommand { get; }
        AsyncRelayCommand SubmitCommand { get; }
        AsyncRelayCommand SelectPlagueOrDiseaseCommand { get; }
        AsyncRelayCommand SelectSampleLeafCommand { get; }
        AsyncRelayCommand CancelCommand { get; }
        AsyncRelayCommand TakePhotoCommand { get; }
        AsyncRelayCommand PreviousInspectionCommand { get; }
        AsyncRelayCommand NextInspectionCommand { get; }

        string LeftToolbarItemText { get; }
        string RightToolbarItemText { get; }
        string AltRanchText { get; }
        string CommentText { get; }
        string DSARanchText { get; }

        /// <summary>
        /// Both the current inspection and the list are settable, and the three-argument Initialize
        /// also receives each of them.
        /// </summary>
        InspectionEntity InspectionDetail { get; set; }
        List<InspectionEntity> InspectionList { get; set; }

        /// <summary>
        /// Overloads the parameterless Initialize inherited from IViewModel, so an implementing
        /// class must supply both.
        /// </summary>
        Task Initialize(InspectionEntity inspection, List<InspectionEntity> inspectionList, string pageTitle);
    }
}

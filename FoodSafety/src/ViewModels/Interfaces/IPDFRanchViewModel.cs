/*
 * Contract for a searchable ranch picker built on PDFRanchEntity items. RanchSearched holds the
 * search text, and commands cover selecting a ranch, submitting and cancelling.
 */
using FoodSafety.Common;
using FoodSafety.Entities;
using System.Collections.ObjectModel;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface IPDFRanchViewModel : IViewModel, IBaseViewModel
    {
        ObservableCollection<PDFRanchEntity> RanchEntityList { get; set; }
        string RanchSearched { get; set; }
        string SearchRanchText { get; }
        AsyncRelayCommand SubmitCommand { get; }
        AsyncRelayCommand CancelCommand { get; }
        AsyncRelayCommand SelectPdfRanchCommand { get; }
        string CancelText { get; }
        string SubmitText { get; }
    }
}

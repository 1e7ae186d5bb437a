/*
 * Page contract whose extra Initialize takes the same inspection-and-list pair as
 * IInspectionPopupViewModel.Initialize.
 */
using FoodSafety.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FoodSafety.Views.Interfaces
{
    public interface IInspectionPopupView : IView
    {
        Task Initialize(InspectionEntity inspection, List<InspectionEntity> inspectionList);
    }
}

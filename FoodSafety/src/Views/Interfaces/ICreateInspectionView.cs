/*
 * Page contract whose extra Initialize has the same parameters as
 * ICreateInspectionViewModel.Initialize: the inspection, its list and the page title.
 */
using FoodSafety.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FoodSafety.Views.Interfaces
{
    public interface ICreateInspectionView : IView
    {
        Task Initialize(InspectionEntity inspection, List<InspectionEntity> inspectionList, string pageTitle);
    }
}

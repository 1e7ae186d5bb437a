namespace FoodSafety.Views.Interfaces
{
    /// <summary>
    /// The list of inspections.
    /// </summary>
    public interface IListInspectionView : IView
    {
    }
}

namespace FoodSafety.Views.Interfaces
{
    /// <summary>
    /// The PDF report request.
    /// </summary>
    public interface IPDFReportView : IView
    {
    }
}

namespace FoodSafety.Views.Interfaces
{
    /// <summary>
    /// The ranch choice for a PDF report.
    /// </summary>
    public interface IPDFRanchView : IView
    {
    }
}

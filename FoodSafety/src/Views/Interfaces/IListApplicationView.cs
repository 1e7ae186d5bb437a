namespace FoodSafety.Views.Interfaces
{
    /// <summary>
    /// The list of pesticide applications.
    /// </summary>
    public interface IListApplicationView : IView
    {
    }
}

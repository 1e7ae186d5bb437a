namespace FoodSafety.Views.Interfaces
{
    /// <summary>
    /// The login page.
    /// </summary>
    public interface ILoginView : IView
    {
    }
}

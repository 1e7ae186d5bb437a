namespace FoodSafety.Droid
{
    /// <summary>
    /// The app's view presenter, registered as a singleton in Setup so code can reach the live
    /// presenter.
    /// </summary>
    public interface ICustomPresenter
    {
    }
}

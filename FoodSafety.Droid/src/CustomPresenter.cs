using Cirrious.MvvmCross.Droid.Views;

namespace FoodSafety.Droid
{
    /// <summary>
    /// Shows each view model in its activity (XView for XViewModel) and finishes that activity when
    /// the view model closes, as the MvvmCross Android presenter does.
    /// </summary>
    public class CustomPresenter : MvxAndroidViewPresenter, ICustomPresenter
    {
    }
}

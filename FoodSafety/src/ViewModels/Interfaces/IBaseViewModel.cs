namespace FoodSafety.ViewModels.Interfaces
{
    /// <summary>
    /// What every page binds on its view model.
    /// </summary>
    public interface IBaseViewModel
    {
        string PageTitle { get; set; }
        bool IsBusy { get; }
    }
}

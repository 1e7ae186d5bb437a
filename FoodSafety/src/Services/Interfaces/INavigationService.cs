using System.Threading.Tasks;
using FoodSafety.Views.Interfaces;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// Page navigation on the application's root navigation page.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// The application whose main page is navigated.
        /// </summary>
        App AppRoot { set; }

        /// <summary>
        /// Makes the view the root page, dropping the pages shown before.
        /// </summary>
        void SetRoot(IView view);

        /// <summary>
        /// Pushes the view on the root's navigation stack, or as a modal page.
        /// </summary>
        Task NavigateFromRootPage(IView view, bool asModal = false);

        /// <summary>
        /// Pops the top page, or the top modal page.
        /// </summary>
        Task GoBack(bool isModal = false);

        /// <summary>
        /// Pops every page above the root.
        /// </summary>
        Task PopToRoot(bool animated);
    }
}

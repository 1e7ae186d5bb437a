/*
 * Drives page navigation on the application's MainPage. SetRoot wraps a view in a NavigationPage,
 * which gives later push and pop calls a stack to work on; AppRoot must be assigned first. GoBack
 * and PopToRoot do nothing when AppRoot or MainPage is missing.
 */
using System.Threading.Tasks;
using FoodSafety.Services.Interfaces;
using FoodSafety.Views.Interfaces;
using Xamarin.Forms;

namespace FoodSafety.Services
{
    /// <inheritdoc cref="INavigationService" />
    public class NavigationService : INavigationService
    {
        /// <inheritdoc />
        public App AppRoot { private get; set; }

        /// <inheritdoc />
        public void SetRoot(IView view)
        {
            // Views that are not Xamarin.Forms pages are ignored, and the current root stays.
            if (!(view is Page page))
            {
                return;
            }

            AppRoot.MainPage = new NavigationPage(page);
        }

        /// <inheritdoc />
        public Task NavigateFromRootPage(IView view, bool asModal = false)
        {
            if (!asModal)
            {
                // Returns null rather than a task when AppRoot, MainPage or Navigation is null. A
                // view that is not a Page is passed on as null.
                return AppRoot?.MainPage?.Navigation?.PushAsync(view as Page);
            }
            return AppRoot?.MainPage?.Navigation?.PushModalAsync(view as Page);
        }

        /// <inheritdoc />
        public async Task GoBack(bool isModal)
        {
            if (isModal)
            {
                Task<Page> popModalTask = AppRoot?.MainPage?.Navigation?.PopModalAsync();
                if (popModalTask != null)
                {
                    await popModalTask;
                }
            }
            else
            {
                Task<Page> popTask = AppRoot?.MainPage?.Navigation?.PopAsync();
                if (popTask != null)
                {
                    await popTask;
                }
            }
        }

        /// <inheritdoc />
        public async Task PopToRoot(bool animated)
        {
            Task popToRootTask = AppRoot?.MainPage?.Navigation?.PopToRootAsync(animated);
            if (popToRootTask != null)
            {
                await popToRootTask;
            }
        }
    }
}

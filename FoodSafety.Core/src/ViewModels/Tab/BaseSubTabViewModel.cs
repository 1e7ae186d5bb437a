/*
 * Abstract base for the tab view models; adds nothing beyond BaseViewModel.
 */
namespace FoodSafety.Core.ViewModels.Tab
{
	public abstract class BaseSubTabViewModel : BaseViewModel
	{
		protected BaseSubTabViewModel()
		{
		}
	}
}

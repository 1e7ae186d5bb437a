/*
 * Declares one call that shows a company selector for the main view model.
 */
using FoodSafety.Core.ViewModels;

namespace FoodSafety.Core.Services
{
	public interface ICompanySelector
	{
	    void Show(MainViewModel mainViewModel);
	}
}

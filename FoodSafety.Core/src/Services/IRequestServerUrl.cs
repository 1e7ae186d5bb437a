/*
 * Declares showing a server URL prompt for the login view model and enabling its positive button.
 */
using FoodSafety.Core.ViewModels;

namespace FoodSafety.Core.Services
{
    public interface IRequestServerUrl
	{
	    void Show(LoginViewModel loginViewModel);
		void EnablePositiveButton ();
    }
}

/*
 * Declares showing an indicator with a title and message, and hiding it.
 */
namespace FoodSafety.Core.Services
{
	public interface IIndicatorService
	{
		void ShowIndicator (string title, string message);
		void HideIndicator ();
	}
}

/*
 * Page contract whose extra Initialize requires a non-null application detail id.
 */
using System.Threading.Tasks;

namespace FoodSafety.Views.Interfaces
{
    public interface IApplicationDetailView : IView
    {
        Task Initialize(int applicationDetailId);
    }
}

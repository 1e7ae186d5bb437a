/*
 * Page contract whose Initialize takes a nullable id, so callers may pass null.
 */
using System.Threading.Tasks;

namespace FoodSafety.Views.Interfaces
{
    public interface ICreateApplicationView : IView
    {
        Task Initialize(int? applicationDetailId);
    }
}

/*
 * Declares one call that shows a target selector for a given task.
 */
using FoodSafety.Core.Models;

namespace FoodSafety.Core.Services
{
    public interface IInvalidateTargetSelector
    {
        void Show(Task task);
    }
}

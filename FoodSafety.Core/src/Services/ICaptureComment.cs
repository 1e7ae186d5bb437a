/*
 * Declares requests to capture a comment for a field, with an edit flag, or for a task.
 */
using FoodSafety.Core.Models;
namespace FoodSafety.Core.Services
{
    public interface ICaptureComment
    {
        void RequireCaptureField(TaskField field, bool allowEdit);
        void RequireCaptureTask(Task task);
    }
}

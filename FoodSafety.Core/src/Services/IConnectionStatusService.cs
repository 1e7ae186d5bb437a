/*
 * Declares one synchronous boolean connection-status query.
 */
namespace FoodSafety.Core.Services
{
    public interface IConnectionStatusService
    {
        bool IsOnline();
    }
}

using System.Threading.Tasks;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// The background sync of every user stored on the device.
    /// </summary>
    public interface IUserDataSyncService
    {
        Task SyncAllUsersData();
    }
}

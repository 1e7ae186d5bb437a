using System.Threading.Tasks;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// The steps around a sync of a user database.
    /// </summary>
    public interface ISyncService
    {
        /// <summary>
        /// Marks every application row as synced.
        /// </summary>
        void UpdateSyncedStatus(string userDatabasePath);

        /// <summary>
        /// Moves unsynced application rows outside the current pool week to FSA_EXCEPTIONS when the
        /// configuration asks for it; true when any row was moved.
        /// </summary>
        Task<bool> DeleteRecordsOutOfPoolWeek(string userDatabasePath);
    }
}

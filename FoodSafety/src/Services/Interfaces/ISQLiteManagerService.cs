namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// Creates the SQLite files on the device and returns their paths.
    /// </summary>
    public interface ISQLiteManagerService
    {
        /// <summary>
        /// The database shared by every user of the device.
        /// </summary>
        string CreateCommonDatabase();

        /// <summary>
        /// The user's own database; blank when it cannot be created.
        /// </summary>
        string CreateUserDatabase(string userName);
    }
}

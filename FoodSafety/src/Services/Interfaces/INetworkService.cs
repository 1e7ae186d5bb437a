namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// The device's network connection.
    /// </summary>
    public interface INetworkService
    {
        bool IsNetworkConnected { get; }
        /// <summary>
        /// The active connection types, comma separated.
        /// </summary>
        string ActiveConnectionTypes { get; }
        /// <summary>
        /// The cellular network type when that is the only connection, else empty.
        /// </summary>
        string GetNetworkType();
    }
}

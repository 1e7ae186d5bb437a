namespace FoodSafety.Droid.Utility
{
    /// <summary>
    /// The network the device is on, as NetworkStatusMonitor reads it. Unknown is also what a
    /// device without any active network gives.
    /// </summary>
    public enum NetworkState
    {
        Unknown,
        Disconnected,
        WiFi,
        Mobile
    }
}

using FoodSafety.Core.Services;
using FoodSafety.Droid.Utility;

namespace FoodSafety.Droid.Services
{
    /// <summary>
    /// Online while the device is on a Wi-Fi or mobile network. Whether the server answers is not
    /// checked here.
    /// </summary>
    public class ConnectionStatusService : IConnectionStatusService
    {
        readonly NetworkStatusMonitor networkStatusMonitor = new NetworkStatusMonitor();

        public bool IsOnline()
        {
            var state = networkStatusMonitor.State;
            return state == NetworkState.WiFi || state == NetworkState.Mobile;
        }
    }
}

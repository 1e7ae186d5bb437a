/*
 * Reports network state from the connectivity plugin's current instance, which is captured once at
 * construction. Connection types are joined with commas, e.g. WiFi and Cellular give
 * "WiFi,Cellular". A detailed network type is requested from the device service only when cellular
 * is the sole connection.
 */
using FoodSafety.Services.Interfaces;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System.Linq;

namespace FoodSafety.Services
{
    /// <inheritdoc cref="INetworkService" />
    public class NetworkService : INetworkService
    {
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IConnectivity _currentDevice;

        /// <summary>
        /// Initializes the NetworkService Class.
        /// </summary>
        /// <param name="deviceInfoService">The DeviceInfoService Instance.</param>
        public NetworkService(IDeviceInfoService deviceInfoService)
        {
            _deviceInfoService = deviceInfoService;
            _currentDevice = CrossConnectivity.Current;
        }

        /// <inheritdoc />
        public bool IsNetworkConnected => _currentDevice.IsConnected;

        /// <inheritdoc />
        public string ActiveConnectionTypes => string.Join(",", _currentDevice.ConnectionTypes.Select(x => x.ToString()));

        /// <inheritdoc />
        public string GetNetworkType()
        {
            // WiFi plus Cellular fails the single-type test, so mixed connections report an empty
            // string, as does being offline.
            if (_currentDevice.IsConnected && _currentDevice.ConnectionTypes.Count() == 1 && _currentDevice.ConnectionTypes.FirstOrDefault() == ConnectionType.Cellular)
            {
                return _deviceInfoService.GetNetworkType();
            }

            return string.Empty;
        }
    }
}

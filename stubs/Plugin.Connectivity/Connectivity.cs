// Stand-in for Xam.Plugin.Connectivity (the phone's network state). The device is connected over
// WiFi unless a caller says otherwise (IsConnected = false, or other connection types).
using System.Collections.Generic;
using System.Linq;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation : IConnectivity
    {
        private IEnumerable<ConnectionType> _connectionTypes = new[] { ConnectionType.WiFi };

        public bool IsConnected { get; set; } = true;

        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get => IsConnected ? _connectionTypes : Enumerable.Empty<ConnectionType>();
            set => _connectionTypes = value.ToArray();
        }
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public enum ConnectionType
    {
        Cellular,
        WiFi,
        Desktop,
        Wimax,
        Other,
        Bluetooth
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }
        IEnumerable<ConnectionType> ConnectionTypes { get; }
    }
}

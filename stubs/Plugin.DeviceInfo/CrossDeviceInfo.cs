// Stand-in for Plugin.DeviceInfo (the phone's identity): the id and app version of this machine.
using System;
using System.IO;
using System.Reflection;

namespace Plugin.DeviceInfo
{
    public interface IDeviceInfo
    {
        string Id { get; }
        string AppVersion { get; }
    }

    public static class CrossDeviceInfo
    {
        static readonly Lazy<IDeviceInfo> current = new Lazy<IDeviceInfo>(() => new MachineDeviceInfo());

        public static IDeviceInfo Current => current.Value;

        class MachineDeviceInfo : IDeviceInfo
        {
            public string Id { get; } = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;

            /// <summary>
            /// The version is taken from the entry assembly, or is 1.0 when there is none; the real
            /// plugin reads the installed app package.
            /// </summary>
            public string AppVersion { get; } = (Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0)).ToString();
        }
    }
}

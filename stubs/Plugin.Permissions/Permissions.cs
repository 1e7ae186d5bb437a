// Stand-in for Plugin.Permissions (the phone's runtime permissions). Every permission is granted
// unless a caller set another status with SetStatus; a request answers with the status set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation : IPermissions
    {
        private readonly Dictionary<Permission, PermissionStatus> _statuses = new Dictionary<Permission, PermissionStatus>();

        public void SetStatus(Permission permission, PermissionStatus status)
        {
            lock (_statuses)
                _statuses[permission] = status;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(StatusOf(permission));

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            Console.WriteLine("[Permissions] asked for " + string.Join(", ", permissions));
            // The user is never prompted. Each distinct permission reports its set status, or
            // Granted when none was set, whereas the real plugin asks the user.
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, StatusOf));
        }

        public bool OpenAppSettings()
        {
            Console.WriteLine("[Permissions] app settings opened");
            // Nothing is opened and true is always returned; the real plugin opens the phone's
            // settings screen for the app.
            return true;
        }

        private PermissionStatus StatusOf(Permission permission)
        {
            lock (_statuses)
                return _statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Granted;
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }
}

// Stand-in for Plugin.Permissions (NuGet does not serve it here). It answers as an Android device does:
// Unknown at first; a request asks the user on the screen; after one denial the rationale is true; after a
// second denial Android stops asking, so a request returns Denied at once and the rationale is false.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Stubs;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// Only Unknown and Storage exist here; the plugin's Permission enum names many more, such as
    /// Camera and Location, and its PermissionStatus also has Disabled and Restricted.
    /// </summary>
    public enum Permission { Unknown, Storage }

    public enum PermissionStatus { Denied, Granted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new DevicePermissions();
    }

    internal class DevicePermissions : IPermissions
    {
        readonly Dictionary<Permission, PermissionStatus> statuses = new Dictionary<Permission, PermissionStatus>();
        readonly Dictionary<Permission, int> denials = new Dictionary<Permission, int>();

        internal void Reset()
        {
            statuses.Clear();
            denials.Clear();
        }

        int Denials(Permission permission) => denials.TryGetValue(permission, out var count) ? count : 0;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(Denials(permission) == 1);

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                var status = await CheckPermissionStatusAsync(permission);
                if (status != PermissionStatus.Granted && Denials(permission) < 2)
                {
                    var allowed = await Screen.Ask($"Allow TelraVex to access {permission}?", "Allow", "Deny") == "Allow";
                    status = allowed ? PermissionStatus.Granted : PermissionStatus.Denied;
                    statuses[permission] = status;
                    if (!allowed)
                    {
                        denials[permission] = Denials(permission) + 1;
                    }
                }
                results[permission] = status;
            }
            return results;
        }

        public bool OpenAppSettings()
        {
            Screen.Notify("The app settings of TelraVex are open");
            return true;
        }
    }
}

// Stand-in for Xamarin.Essentials: the served package throws NotImplementedInReferenceAssemblyException for
// Connectivity off a device, so this holds the device's network; the screen's offline and online change it.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        internal static void Set(NetworkAccess access)
        {
            if (access != NetworkAccess)
            {
                NetworkAccess = access;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
            }
        }
    }

    public static class Platform
    {
        /// <summary>On a device this keeps the activity for Essentials' calls; nothing here needs it.</summary>
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
        }
    }
}

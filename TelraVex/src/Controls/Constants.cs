/*
 * Holds shared UI strings and picks an ad unit id from the platform the app is running on.
 */
using Xamarin.Forms;

namespace TelraVex.Controls
{
    public static class Constants
    {
        public const string DISPLAYALERT_DO_YOU_WANT_DISCARD_CHANGES = "Do you want discard changes?";

        /// <summary>
        /// Evaluated on each read; any platform other than Android or iOS throws
        /// InvalidOperationException instead of returning a value.
        /// </summary>
        public static string GetPlatformAdsId
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case "Android":
                        return "ca-app-pub-0000000000000000/0000000000";

                    case "iOS":
                        return "ca-app-pub-3940256099942544/2934735716";
                }

                throw new System.InvalidOperationException("Invalid platform");
            }
        }

        /// <summary>
        /// These are static fields, not constants, so they can be reassigned at run time.
        /// </summary>
        public static string SmartBanner = "SmartBanner";
        public static string MediumRectangle = "MediumRectangle";
        public static string Leaderboard = "Leaderboard";
    }
}

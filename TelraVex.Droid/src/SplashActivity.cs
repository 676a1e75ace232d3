/*
 * Launcher activity shown with the splash theme; it waits half a second, then starts MainActivity,
 * and NoHistory keeps it off the back stack.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using System.Threading;

namespace TelraVex.Droid
{
    [Activity(Theme = "@style/Theme.splash", MainLauncher = true, NoHistory = true, Icon = "@drawable/MYICON")]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Thread.Sleep(500);
            StartActivity(typeof(MainActivity));
        }
    }
}

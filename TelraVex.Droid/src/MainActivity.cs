/*
 * Hosts the Forms app on Android: each creation stores the activity as Current, initializes the
 * popup plugin, Essentials and Forms with it, and then loads a new App.
 */
using Android.App;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace TelraVex.Droid
{
    /// <summary>
    /// Started by SplashActivity; Current is the context that OpenFiles uses.
    /// </summary>
    [Activity(Label = "TelraVex", Icon = "@drawable/MYICON", Theme = "@style/MainTheme")]
    public class MainActivity : FormsAppCompatActivity
    {
        public static MainActivity Current { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Current = this;

            Rg.Plugins.Popup.Popup.Init(this);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // App is created only after Forms.Init, since its constructor builds pages that need
            // Forms ready.
            LoadApplication(new App());
        }
    }
}

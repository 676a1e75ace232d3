/*
 * Supplies the Android native view for the shared AdMobView control by building a Google Mobile
 * Ads AdView whose size follows the element's ViewType, then starting an ad load on it. For smart
 * banners it also sets the element's HeightRequest to the banner height in dp for the current
 * screen. CreateAdView caches the view in _adView, so later calls return the same instance.
 */
using Android.Gms.Ads;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using TelraVex.Droid.Renderers;
using TelraVex.Controls;

[assembly: ExportRenderer(typeof(AdMobView), typeof(AdMobViewRenderer))]
namespace TelraVex.Droid.Renderers
{
    public class AdMobViewRenderer : ViewRenderer<AdMobView, AdView>
    {

        /// <summary>
        /// Cached native view; once set, CreateAdView returns it without building or loading
        /// another ad.
        /// </summary>
        private AdView _adView;

        public AdMobViewRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<AdMobView> e)
        {
            base.OnElementChanged(e);
            // The native control is built once, only when none exists and a new element is
            // attached, because CreateAdView reads the element's ViewType and AdUnitId.
            if (Control == null && e.NewElement != null)
            {
                SetNativeControl(CreateAdView());
            }

            if (e.NewElement != null && Element.ViewType == Constants.SmartBanner)
            {
                // Smart banners size themselves to the device, so the Forms element's height is
                // set from the screen height to reserve matching room in the layout.
                e.NewElement.HeightRequest = GetSmartBannerDpHeight();
            }
        }

        private int GetSmartBannerDpHeight()
        {
            // Converts screen height from pixels to dp; for example 1920 px at density 3 gives 640
            // dp, which falls in the over 400 and up to 720 band and yields 50.
            float screenHeightDp = Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;
            if (screenHeightDp <= 400)
            {
                return 32; // Dp of Banner(Smart Banner) for device whose height is less than or equal to 400dp
            }
            else if (screenHeightDp > 400 && screenHeightDp <= 720)
            {
                return 50; // Dp of Banner(Smart Banner) for device whose height is greater than 400 and less than or equal to 720
            }
            else
            {
                return 90; // Dp of Banner(Smart Banner) for device whose height is greater than 720
            }

        }

        private AdView CreateAdView()
        {
            if (_adView != null)
            {
                return _adView;
            }

            if (Element.ViewType == Constants.SmartBanner)
            {
                _adView = new AdView(Context)
                {
                    AdUnitId = Element.AdUnitId,
                    AdSize = AdSize.SmartBanner
                };
            }
            else if (Element.ViewType == Constants.Leaderboard)
            {
                _adView = new AdView(Context)
                {
                    AdUnitId = Element.AdUnitId,
                    AdSize = AdSize.Leaderboard
                };
            }
            else if (Element.ViewType == Constants.MediumRectangle)
            {
                _adView = new AdView(Context)
                {
                    AdUnitId = Element.AdUnitId,
                    AdSize = AdSize.MediumRectangle
                };
            }

            _adView.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.WrapContent);

            // Loading begins as soon as the view is created, using a default request with no extra
            // targeting.
            _adView.LoadAd(new AdRequest.Builder().Build());

            return _adView;
        }
    }
}

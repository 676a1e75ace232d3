// Stand-in for Google Mobile Ads (an ad service, not rebuilt): an AdView keeps its size and unit id, and a
// loaded banner is shown by the screen as one line.
using Android.Content;

namespace Android.Gms.Ads
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        public static readonly AdSize Leaderboard = new AdSize("Leaderboard");
        public static readonly AdSize MediumRectangle = new AdSize("MediumRectangle");

        readonly string name;

        AdSize(string name) => this.name = name;

        public override string ToString() => name;
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdView : Android.Views.ViewGroup
    {
        public AdView(Context context) : base(context)
        {
        }

        public string AdUnitId { get; set; }
        public AdSize AdSize { get; set; }
        public bool IsLoaded { get; private set; }

        public void LoadAd(AdRequest request) => IsLoaded = true;
    }
}

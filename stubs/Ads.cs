// Stand-in for Google Mobile Ads (Android.Gms.Ads): no ad network is reached; a load is only printed.
namespace Android.Gms.Ads
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdView
    {
        public AdView(Android.Content.Context context) { }

        public void LoadAd(AdRequest request) => Stubs.Host.Print("ad: banner loaded");
    }

    public class InterstitialAd
    {
        public InterstitialAd(Android.Content.Context context) { }

        public string AdUnitId { get; set; }

        public void LoadAd(AdRequest request) => Stubs.Host.Print($"ad: interstitial {AdUnitId} loaded");
    }
}

// Stand-in for Google Mobile Ads. An ad is loaded once LoadAd is called; Show uses it up. A shown
// rewarded ad pays its reward at once; a shown interstitial is printed.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; } = "coins";
        public double Amount { get; set; } = 1;
    }

    public class InterstitialAd
    {
        readonly string unit;
        bool loaded;

        public InterstitialAd(string unit)
        {
            this.unit = unit;
        }

        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (loaded)
                Console.WriteLine("Interstitial ad shown: " + unit);
            loaded = false;
        }
    }

    public class RewardedAd
    {
        bool loaded;

        public RewardedAd(string unit)
        {
        }

        public event EventHandler<Reward> OnUserEarnedReward;

        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            OnUserEarnedReward?.Invoke(this, new Reward());
        }
    }
}

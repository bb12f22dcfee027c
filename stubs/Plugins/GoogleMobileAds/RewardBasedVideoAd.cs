// Stand-in for Google Mobile Ads (AdMob) rewarded video, GoogleMobileAds.Api. No network: every LoadAd loads an ad
// (OnAdLoaded on the next frame) and Show plays it to the end, raising OnAdRewarded on the next frame. Loading never
// fails, so OnAdFailedToLoad is never raised.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        private bool loaded;

        private RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance { get { return instance; } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Later(() =>
            {
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Later(() => { if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "coins", Amount = 10 }); });
        }

        private static void Later(Action action)
        {
            lock (Engine.MainThread) Engine.MainThread.Enqueue(action);
        }
    }
}

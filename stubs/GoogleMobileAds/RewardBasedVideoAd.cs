// Stand-in for the Google Mobile Ads SDK's rewarded video (GoogleMobileAds.Api): a video loads,
// and when shown it rewards and closes; it must be loaded again after that. Answers come through
// Engine.Post, on the frame thread.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public sealed class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public sealed class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        static RewardBasedVideoAd() { Engine.Resetting += () => instance = null; }
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Engine.Post(() =>
            {
                if (string.IsNullOrEmpty(adUnitId))
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                else { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
            });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            // Always rewards 1 "coins", even before the video could be watched; the real ad gives
            // the type and amount set for the ad unit, only when the video is watched, and raises
            // its opening and started events first.
            Engine.Post(() => OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 }));
            Engine.Post(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}

/*
 * Loads and shows rewarded video ads through the Google Mobile Ads singleton, keeping a static
 * ready flag that callers check before showing one. Start wires up the ad events and requests the
 * first ad. Opening an ad clears the flag and immediately requests the next one, and the started
 * and rewarded events send report mails.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class GoogleAds : MonoBehaviour {
    public static GoogleAds s = null;
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Set when an ad finishes loading and cleared as soon as one opens; a failed load leaves it
    /// unchanged, and nothing requests another ad after a failure.
    /// </summary>
    public static bool adReady;

    void Awake() {
        s = this;
    }

    public void Start() {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += AdLoaded;
        rewardBasedVideo.OnAdFailedToLoad += AdFailedToLoad;
        rewardBasedVideo.OnAdOpening += AdOpening;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += AdRewarded;
        rewardBasedVideo.OnAdClosed += AdClosed;
        rewardBasedVideo.OnAdLeavingApplication += AdLeavingApplication;
        RequestRewardBasedVideo();
    }

    private AdRequest CreateAdRequest() {
        return new AdRequest.Builder()
            .AddKeyword("game")
            .SetGender(Gender.Male)
            .SetBirthday(new DateTime(1985, 1, 1))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }

    public void RequestRewardBasedVideo() {
        string adUnitId = "YOUR_AD_UNIT_ID";
        rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
    }

    public void TryToShowVideo() {
        // Shows nothing when the player has removed ads or no ad has loaded yet.
        if (!Player.adsRemoved && adReady) {
            ShowRewardBasedVideo();
        }
    }

    public void ShowRewardBasedVideo() {
        // Checks the SDK's own loaded state as well, and only logs when the ad is not ready.
        if (rewardBasedVideo.IsLoaded()) {
            rewardBasedVideo.Show();
        } else {
            print("Reward based video ad is not ready yet");
        }
    }

    public void AdLoaded(object sender, EventArgs args) {
        adReady = true;
    }
    public void AdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
    }
    public void AdOpening(object sender, EventArgs args) {
        adReady = false;
        RequestRewardBasedVideo();
    }
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args) {
        Mail.mail("Ad started to run", "(Video) ad started");
    }
    public void AdClosed(object sender, EventArgs args) {
    }
    public void AdRewarded(object sender, Reward args) {
        Mail.mail("AdReward", string.Empty);
    }
    public void AdLeavingApplication(object sender, EventArgs args) {
    }
}

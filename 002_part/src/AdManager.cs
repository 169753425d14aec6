using UnityEngine;
using Garnodor.Analytics;
using AdNetwork;

public class AdManager : MonoBehaviour {
    public static AdManager instance;
    RewardedVideo rewardedVideo = new RewardedVideo();
    float lastInterstitialTime;

    public bool canShowInterstitial {
        get { return Time.time - lastInterstitialTime >= ConfigManager.instance.config.interstitialMinInterval; }
    }

    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(this);
        }
        else {
            Destroy(this);
            return;
        }
        instance = this;
    }

    void Start() {
        rewardedVideo.Load();
    }

    public void RequestBanner() {
        Ads.ShowBanner();
        Analytics.LogAdDisplayed(AdType.Banner, "level_end");
    }

    public void DestroyBanner() {
        Ads.HideBanner();
    }

    public bool isRewardBasedVideoLoaded() {
        return rewardedVideo.IsLoaded;
    }

    // The level-failed group's continue button.
    public void ShowRewardBasedVideo() {
        Time.timeScale = 0;
        Analytics.LogAdDisplayed(AdType.RewardedVideo, "continue");
        rewardedVideo.Show(rewarded => {
            rewardedVideo.Load();
            GameController.instance.OnContinueAdWatched(rewarded);
        });
    }

    public void ShowInterstitial() {
        lastInterstitialTime = Time.time;
        Ads.ShowInterstitial();
        Analytics.LogAdDisplayed(AdType.Interstitial, "level_change");
    }
}

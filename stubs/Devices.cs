// Stand-ins for what the phone and outside services do, not rebuilt here: the device's vibrator (the call
// is logged) and the ad network (ads are logged as shown; a rewarded video plays for a second of frames,
// even while the game is paused, and closes as watched to the end).
using System;
using UnityEngine;

public static class Vibration {
    public static void Vibrate(long milliseconds) { Debug.Log("[vibration] " + milliseconds + " ms"); }
}

namespace AdNetwork {
    public static class Ads {
        public static void ShowBanner() { Debug.Log("[ads] banner shown"); }
        public static void HideBanner() { Debug.Log("[ads] banner hidden"); }
        public static void ShowInterstitial() { Debug.Log("[ads] interstitial shown"); }
    }

    public class RewardedVideo {
        public bool IsLoaded { get; private set; }

        public void Load() { IsLoaded = true; }

        public void Show(Action<bool> onClosed) {
            IsLoaded = false;
            Debug.Log("[ads] rewarded video playing");
            var player = new GameObject("AdNetworkVideo");
            UnityEngine.Object.DontDestroyOnLoad(player);
            player.AddComponent<VideoPlayer>().onClosed = onClosed;
        }

        class VideoPlayer : MonoBehaviour {
            internal Action<bool> onClosed;
            int framesLeft = 60;

            void Update() {
                if (--framesLeft > 0) return;
                Debug.Log("[ads] rewarded video closed, watched to the end");
                Destroy(gameObject);
                onClosed(true);
            }
        }
    }
}

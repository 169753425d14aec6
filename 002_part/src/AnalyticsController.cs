using System.Collections.Generic;
using UnityEngine;
using Garnodor.Analytics;

public class AnalyticsController : MonoBehaviour {
    public static AnalyticsController instance;

    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(this);
        }
        else {
            Destroy(this);
            return;
        }
        instance = this;
        // CharacterController reads the group of "CharacterSpeed": 1 or 2.
        Analytics.Builder.SetAbTests(new List<ABTest> { new ABTest(1f, "CharacterSpeed", 2) }).Build();
    }

    public void LogGameStarted(int level) {
        Analytics.LogLevelStarted(level.ToString());
    }

    public void LogGameFailed(int level, float progress) {
        Analytics.LogLevelFailed(level.ToString(), new Dictionary<string, object> { { "progress", progress } });
    }

    public void LogGameContinued(int level, float progress) {
        Analytics.LogLevelResumed(level.ToString(), new Dictionary<string, object> { { "progress", progress } });
    }

    // The SDK writes no bools, so the flag goes as 0 or 1.
    public void LogLevelPassed(int level, bool usedContinue) {
        Analytics.LogLevelSucceeded(level.ToString(), new Dictionary<string, object> { { "used_continue", usedContinue ? 1 : 0 } });
    }
}

/*
 * Checks the analytics SDK: which events Init logs, how A/B groups follow the stored rolls, which
 * keys LogEvent drops, how user properties persist, and how batches reach a LocalServer collector,
 * with retry, backoff and the queue saved at quit. World.Launch resets the SDK's static fields but
 * keeps the test's data folder, so PlayerPrefs written in one launch are read by the next.
 * InitSdk's DEBUG level makes each event appear as a JSON log line, which Events drains.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Garnodor.Analytics;
using UnityEngine;
using Xunit;

public class AnalyticsTests : World {
    /// <summary>
    /// FreePort leaves nothing listening on the port, so every upload to this URL fails.
    /// </summary>
    static string Closed() { return "http://127.0.0.1:" + FreePort() + "/eventv"; }
    static string[] Types(IEnumerable<JsonElement> events) { return events.Select(e => e.GetProperty("type").GetString()).ToArray(); }

    [Fact]
    public void InitLogsInstallOncePerStoredPrefsAndSessionStartEveryTime() {
        Launch(Closed());
        InitSdk();
        Assert.Equal(new[] { "install", "session_start" }, Types(Events()));
        Launch(Closed());
        InitSdk();
        Assert.Equal(new[] { "session_start" }, Types(Events()));
        PlayerPrefs.DeleteAll();
        Launch(Closed());
        InitSdk();
        Assert.Equal(new[] { "install", "session_start" }, Types(Events()));
    }

    [Fact]
    public void AbGroupComesFromTheStoredRoll() {
        Launch(Closed());
        // 0.3 is under the 0.5 share, and the test expects group 2 for in; 0.7 is over it and
        // gives 0 for out; a name with no configured test gives -1.
        PlayerPrefs.SetFloat("abr_in", 0.3f);
        PlayerPrefs.SetFloat("abr_out", 0.7f);
        InitSdk(new ABTest(0.5f, "in", 2), new ABTest(0.5f, "out", 2));
        Assert.Equal(2, Analytics.GetGroupForABTest("in"));
        Assert.Equal(0, Analytics.GetGroupForABTest("out"));
        Assert.Equal(-1, Analytics.GetGroupForABTest("unknown"));
        Assert.Equal(2, Events().Last().GetProperty("ab_in").GetInt32());
    }

    [Fact]
    public void LogEventDropsReservedAndAbKeys() {
        Launch(Closed());
        InitSdk(new ABTest(1, "t", 1));
        // Drains install and session_start so that Single sees only the shop event.
        Events();
        // The caller's type, udid and ab_t values are dropped, so the event keeps the SDK's own,
        // here group 1 of test t.
        Analytics.LogEvent("shop", new Dictionary<string, object> { { "type", "x" }, { "udid", "x" }, { "ab_t", 9 }, { "item", "hat" }, { "price", 2.5 } });
        JsonElement e = Events().Single();
        Assert.Equal("shop", e.GetProperty("type").GetString());
        Assert.NotEqual("x", e.GetProperty("udid").GetString());
        Assert.Equal(1, e.GetProperty("ab_t").GetInt32());
        Assert.Equal("hat", e.GetProperty("item").GetString());
        Assert.Equal(2.5, e.GetProperty("price").GetDouble());
        Assert.True(Logged("PROHIBITED ANALYTICS KEY: ab_t"));
    }

    [Fact]
    public void UserPropertiesOfEachStoredTypeComeBackAfterARestart() {
        Launch(Closed());
        InitSdk();
        // One property per stored type, among them a long beyond the int range; the first event
        // after the restart must carry each one, and the enum by its name.
        Analytics.SetUserProperty("i", 7);
        Analytics.SetUserProperty("l", 1L << 40);
        Analytics.SetUserProperty("f", 1.5f);
        Analytics.SetUserProperty("d", 2.25);
        Analytics.SetUserProperty("m", 3.5m);
        Analytics.SetUserProperty("s", "gold");
        Analytics.SetUserProperty("e", LogLevel.INFO);
        Launch(Closed());
        InitSdk();
        JsonElement e = Events().Last();
        Assert.Equal(7, e.GetProperty("i").GetInt32());
        Assert.Equal(1L << 40, e.GetProperty("l").GetInt64());
        Assert.Equal(1.5, e.GetProperty("f").GetDouble());
        Assert.Equal(2.25, e.GetProperty("d").GetDouble());
        Assert.Equal(3.5, e.GetProperty("m").GetDouble());
        Assert.Equal("gold", e.GetProperty("s").GetString());
        Assert.Equal("INFO", e.GetProperty("e").GetString());
    }

    [Fact]
    public void UploadReachesTheCollectorOnceInOrder() {
        int port = FreePort();
        using var collector = new LocalServer(port);
        Launch("http://127.0.0.1:" + port + "/eventv");
        InitSdk(new ABTest(1, "t", 1));
        Analytics.SetUserProperty("coins", 5);
        Analytics.LogEvent("tap");
        // The 1 ms sleeps let the post complete between frames, and the batch must not arrive
        // before 3 seconds of game time.
        RunUntil(() => collector.Batches.Count > 0, 1000, 1);
        Assert.True(Time.time >= 3);
        // 400 more frames must not post these events a second time.
        PlayerLoop.Run(400);
        JsonElement[] batch = collector.Batches.Single();
        Assert.Equal(new[] { "install", "session_start", "tap" }, Types(batch));
        Assert.All(batch, e => Assert.Equal(1, e.GetProperty("ab_t").GetInt32()));
        Assert.Equal(5, batch[2].GetProperty("coins").GetInt32());
        Assert.Equal(AndroidJNI.SdkLevel, batch[2].GetProperty("os_version").GetInt32());
    }

    [Fact]
    public void FailedUploadGoesBackBehindNewEventsAndBacksOff() {
        int port = FreePort();
        Launch("http://127.0.0.1:" + port + "/eventv");
        InitSdk();
        var starts = new List<float>();
        // Game time at which each upload attempt starts, for measuring the gaps between attempts.
        Application.logMessageReceived += (text, stack, type) => { if (text.StartsWith("APIRequest")) starts.Add(Time.time); };
        RunUntil(() => starts.Count == 1);
        Analytics.LogEvent("meanwhile");
        RunUntil(() => Logs.Count(l => l.text.StartsWith("API ERROR")) == 2, 1000, 1);
        using var collector = new LocalServer(port);
        RunUntil(() => collector.Batches.Count == 1, 1000, 1);
        Analytics.LogEvent("after");
        RunUntil(() => collector.Batches.Count == 2, 1000, 1);
        // The retried events go behind meanwhile, which was logged while the first attempt was
        // failing.
        Assert.Equal(new[] { "meanwhile", "install", "session_start" }, Types(collector.Batches.First()));
        // The gap grows from about 4 to about 5 seconds after each failure and falls to about 3
        // after the success; each range allows under a second for frame steps.
        Assert.InRange(starts[1] - starts[0], 4, 4.9f);
        Assert.InRange(starts[2] - starts[1], 5, 5.9f);
        Assert.InRange(starts[3] - starts[2], 3, 3.9f);
    }

    [Fact]
    public void QueueSavedAtQuitIsPostedAfterTheNextInit() {
        int port = FreePort();
        Launch("http://127.0.0.1:" + port + "/eventv");
        InitSdk();
        Analytics.LogEvent("offline");
        PlayerLoop.Quit();
        using var collector = new LocalServer(port);
        Launch("http://127.0.0.1:" + port + "/eventv");
        InitSdk();
        RunUntil(() => collector.Batches.Count > 0, 1000, 1);
        // The event saved at quit is posted in one batch, followed by the new launch's
        // session_start, and no second install is logged.
        Assert.Equal(new[] { "install", "session_start", "offline", "session_start" }, Types(collector.Batches.Single()));
    }
}

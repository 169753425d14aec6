/*
 * Sets up each test's phone and drives it. The constructor points PERSISTENT_DATA_PATH at a fresh
 * temporary folder and subscribes to the log event. Launch restores the analytics SDK's static
 * fields and boots the given scenes, and RunUntil advances frames until a condition holds, while
 * Events and Logged read the collected messages. LocalServer plays the collector and the config
 * server over HTTP. Parallel tests are turned off because the SDK, PlayerPrefs, the environment
 * variable and the log event are process-wide state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Web;
using Garnodor.Analytics;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A phone with its own data folder; Launch starts the app afresh as a new process would.
public class World : IDisposable {
    public readonly string Data = Directory.CreateTempSubdirectory("garnodor").FullName;
    public readonly List<(LogType type, string text)> Logs = new List<(LogType, string)>();

    /// <summary>
    /// Raising the pool's minimum lets up to 16 pool threads start at once, rather than at the
    /// pool's gradual growth rate, while frames run.
    /// </summary>
    static World() { ThreadPool.SetMinThreads(16, 16); }

    public World() {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
        // Scenes.configUrl is static, so a URL set by an earlier test would otherwise carry over.
        Scenes.configUrl = null;
        Application.logMessageReceived += OnLog;
    }

    /// <summary>
    /// Locked because messages can arrive from other threads while a test reads the list.
    /// </summary>
    void OnLog(string text, string stack, LogType type) { lock (Logs) Logs.Add((type, text)); }

    // The SDK's static state as a new process starts with it: a fresh object of the same type each time.
    static readonly FieldInfo[] sdkStatics = typeof(Analytics).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Where(f => !f.IsLiteral && !f.IsInitOnly).ToArray();
    static readonly object[] sdkInitial = sdkStatics.Select(f => f.GetValue(null)).ToArray();

    public void Launch(string collector, params Action[] scenes) {
        for (int i = 0; i < sdkStatics.Length; i++) {
            object v = sdkInitial[i];
            // Null and value-type values are put back as captured; any other object is replaced by
            // a new one from its parameterless constructor, so a collection starts empty rather
            // than keeping the last launch's contents.
            sdkStatics[i].SetValue(null, v == null || v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType()));
        }
        Analytics.Builder.SetApiEndpoint(collector);
        // A launch with no scenes boots one empty scene.
        PlayerLoop.Boot(scenes.Length > 0 ? scenes : new Action[] { () => { } });
    }

    public void InitSdk(params ABTest[] tests) {
        Analytics.Builder.SetLogLevel(LogLevel.DEBUG).SetAbTests(tests.ToList()).Build();
    }

    // The events the SDK logged as JSON (DEBUG) since the last call.
    public List<JsonElement> Events() {
        lock (Logs) {
            var events = Logs.Where(l => l.text.StartsWith("{")).Select(l => JsonDocument.Parse(l.text).RootElement).ToList();
            // Removing the parsed lines makes the next call return only newer events.
            Logs.RemoveAll(l => l.text.StartsWith("{"));
            return events;
        }
    }

    public bool Logged(string text) { lock (Logs) return Logs.Any(l => l.text.Contains(text)); }

    // Runs frames until the condition holds; waitMs lets answers over HTTP arrive between frames.
    public void RunUntil(Func<bool> condition, int maxFrames = 5000, int waitMs = 0) {
        for (int i = 0; i < maxFrames && !condition(); i++) {
            PlayerLoop.Frame();
            if (waitMs > 0) Thread.Sleep(waitMs);
        }
        // Checks once more after the last frame, so a condition reached on that frame still
        // passes.
        Assert.True(condition(), "not reached in " + maxFrames + " frames");
    }

    /// <summary>
    /// The log event is static, so without this, later tests' messages would also land in this
    /// list.
    /// </summary>
    public void Dispose() { Application.logMessageReceived -= OnLog; }

    public static int FreePort() {
        // Port 0 lets the system pick a free port, which is released at once so that a collector
        // URL or a LocalServer can use it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}

// A collector and config server on 127.0.0.1: batches posted in "datas" are kept; GET answers Served.
public sealed class LocalServer : IDisposable {
    public readonly ConcurrentQueue<JsonElement[]> Batches = new ConcurrentQueue<JsonElement[]>();
    public string Served = "";
    readonly HttpListener listener = new HttpListener();

    public LocalServer(int port) {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() => {
            while (listener.IsListening) {
                HttpListenerContext c;
                try { c = listener.GetContext(); } catch (HttpListenerException) { return; }
                if (c.Request.HttpMethod == "POST") {
                    string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                    // A POST body is read as a form whose datas field must hold a JSON array of
                    // events, kept as one batch; any other method gets Served as the body.
                    Batches.Enqueue(JsonDocument.Parse(HttpUtility.ParseQueryString(body)["datas"]).RootElement.EnumerateArray().ToArray());
                } else {
                    c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(Served));
                }
                c.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    public void Dispose() { listener.Close(); }
}

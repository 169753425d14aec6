// Stand-in for Unity's player: it loads the scenes that host/ builds and runs frames at a fixed time step,
// calling the scripts' messages in Unity's order (Start before the first Update, physics, Update, Invoke,
// coroutines, OnGUI), and sends OnApplicationPause / OnApplicationQuit. Not part of Unity's API:
// only host/ and the tests call it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine {
    public static class PlayerLoop {
        public static float timeStep = 1 / 60f;
        // When set, frames are paced to the wall clock, as on a phone.
        public static bool realTime;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        internal static int frameCount;
        internal static Action[] scenes = new Action[0];
        static int pendingScene = -1;
        static Vector2? click;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double nextFrameAt;

        public static IReadOnlyList<string> Drawn { get { return GUI.drawn; } }

        // Starts the player afresh (nothing kept from an earlier run but files) and loads scene 0.
        public static void Boot(params Action[] sceneBuilders) {
            foreach (GameObject o in objects.ToArray()) o.DestroyTree();
            objects.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            frameCount = 0;
            pendingScene = -1;
            PlayerPrefs.Forget();
            Physics.contacts.Clear();
            scenes = sceneBuilders;
            nextFrameAt = clock.Elapsed.TotalSeconds;
            Load(0);
        }

        // Objects made inside a prefab builder are assets: never awake, only copied by Instantiate.
        public static GameObject Prefab(GameObject root) {
            root.asset = true;
            foreach (Transform child in root.transform.children) Prefab(child.gameObject);
            return root;
        }

        internal static void LoadLater(int index) { pendingScene = index; }

        static void Load(int index) {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) o.DestroyTree();
            objects.RemoveAll(o => o.destroyed);
            SceneManagement.SceneManager.activeIndex = index;
            loading = true;
            try {
                scenes[index]();
            } finally {
                loading = false;
            }
            foreach (GameObject o in objects.ToArray()) o.Wake();
        }

        internal static bool Live(GameObject o) { return !o.destroyed && !o.asset && o.activeInHierarchy; }

        static void ForEachScript(Action<MonoBehaviour> action) {
            foreach (var b in objects.Where(Live).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()) {
                if (b.awoken && b.enabled && !b.destroyed && Live(b.gameObject)) action(b);
            }
        }

        public static void Drag(Vector2 delta) { Input.touches = new[] { new Touch { deltaPosition = delta } }; }
        public static void Click(float x, float y) { click = new Vector2(x, y); }

        public static void Frame() {
            frameCount++;
            Time.deltaTime = timeStep * Time.timeScale;
            Time.time += Time.deltaTime;
            ForEachScript(b => { if (!b.started) { b.started = true; b.Send("Start"); } });
            Physics.Step();
            ForEachScript(b => { if (b.started) b.Send("Update"); });
            ForEachScript(b => b.RunInvokes());
            ForEachScript(b => b.RunCoroutines());
            GUI.drawn.Clear();
            GUI.click = click;
            ForEachScript(b => b.Send("OnGUI"));
            click = null;
            Input.touches = new Touch[0];
            if (pendingScene >= 0) {
                int index = pendingScene;
                pendingScene = -1;
                Load(index);
            }
            objects.RemoveAll(o => o.destroyed);
            if (realTime) {
                nextFrameAt = Math.Max(nextFrameAt + timeStep, clock.Elapsed.TotalSeconds - 1);
                double wait = nextFrameAt - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Frame(); }

        public static void Pause(bool paused) { ForEachScript(b => b.Send("OnApplicationPause", paused)); }
        public static void Quit() { ForEachScript(b => b.Send("OnApplicationQuit")); }
    }
}

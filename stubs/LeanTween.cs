// Stand-in for the LeanTween tween library (not served by any registry): the calls the project makes,
// tweening for real over frames with the named easing curves, driven by a hidden object's Update as
// the library does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, clamp, easeOutSine, easeInOutSine, easeInOutQuad, easeInOutExpo }

public class LTDescr {
    internal GameObject target;
    internal Action<float> apply;
    internal float duration, passed;
    internal int legs = 1, legsDone;
    internal bool done;
    LeanTweenType ease = LeanTweenType.linear;
    Action onComplete;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setLoopPingPong() { legs = -1; return this; }
    public LTDescr setLoopPingPong(int loops) { legs = 2 * Math.Max(loops, 1); return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }

    internal void Update() {
        passed += Time.deltaTime;
        float ratio = duration <= 0 ? 1 : Mathf.Clamp01(passed / duration);
        apply(Ease(legsDone % 2 == 0 ? ratio : 1 - ratio));
        if (ratio < 1) return;
        legsDone++;
        passed -= duration;
        if (legs >= 0 && legsDone >= legs) {
            done = true;
            onComplete?.Invoke();
        }
    }

    float Ease(float t) {
        switch (ease) {
            case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case LeanTweenType.easeInOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2;
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2;
            case LeanTweenType.easeInOutExpo:
                if (t <= 0 || t >= 1) return t;
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, 10 - 20 * t)) / 2;
            default: return t;
        }
    }
}

public static class LeanTween {
    static List<LTDescr> tweens = new List<LTDescr>();
    static GameObject driver;

    class Driver : MonoBehaviour {
        void Update() {
            foreach (LTDescr tween in tweens.ToArray()) {
                if (!tween.done && tween.target) tween.Update();
            }
            tweens.RemoveAll(t => t.done || !t.target);
        }
    }

    static LTDescr Add(GameObject target, float time, Action<float> apply) {
        if (!driver) {
            tweens.Clear();
            driver = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(driver);
            driver.AddComponent<Driver>();
        }
        var tween = new LTDescr { target = target, duration = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    static LTDescr To(GameObject target, float time, Vector3 from, Vector3 to, Action<Vector3> set) {
        return Add(target, time, t => set(Vector3.LerpUnclamped(from, to, t)));
    }

    static LTDescr To(GameObject target, float time, float from, float to, Action<float> set) {
        return Add(target, time, t => set(from + (to - from) * t));
    }

    static LTDescr LocalAxis(GameObject go, int axis, float to, float time) {
        return To(go, time, go.transform.localPosition[axis], to, v => { Vector3 p = go.transform.localPosition; p[axis] = v; go.transform.localPosition = p; });
    }

    public static LTDescr move(GameObject go, Vector3 to, float time) { return To(go, time, go.transform.position, to, v => go.transform.position = v); }
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) { return To(go, time, go.transform.localPosition, to, v => go.transform.localPosition = v); }
    public static LTDescr moveLocalX(GameObject go, float to, float time) { return LocalAxis(go, 0, to, time); }
    public static LTDescr moveLocalY(GameObject go, float to, float time) { return LocalAxis(go, 1, to, time); }
    public static LTDescr moveLocalZ(GameObject go, float to, float time) { return LocalAxis(go, 2, to, time); }
    public static LTDescr rotate(GameObject go, Vector3 to, float time) { return To(go, time, ShortWay(go.transform.eulerAngles, to), to, v => go.transform.eulerAngles = v); }
    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) { return To(go, time, ShortWay(go.transform.localEulerAngles, to), to, v => go.transform.localEulerAngles = v); }

    // A rotation turns the short way: each start angle moves by whole turns to within 180 degrees of the target.
    static Vector3 ShortWay(Vector3 from, Vector3 to) {
        for (int i = 0; i < 3; i++) from[i] = to[i] + ((from[i] - to[i] + 180) % 360 + 360) % 360 - 180;
        return from;
    }
    public static LTDescr scale(GameObject go, Vector3 to, float time) { return To(go, time, go.transform.localScale, to, v => go.transform.localScale = v); }

    public static LTDescr moveX(RectTransform rt, float to, float time) {
        return To(rt.gameObject, time, rt.anchoredPosition.x, to, v => rt.anchoredPosition = new Vector2(v, rt.anchoredPosition.y));
    }

    public static LTDescr alpha(RectTransform rt, float to, float time) {
        Graphic g = rt.GetComponent<Graphic>();
        return To(rt.gameObject, time, g.color.a, to, v => g.color.a = v);
    }

    public static void cancel(GameObject go) {
        foreach (LTDescr tween in tweens.Where(t => t.target == go)) tween.done = true;
    }
}

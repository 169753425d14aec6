/*
 * Ping-pongs the scale between its start and `to` over duration, forever.
 */
using UnityEngine;

public class HarmonicScale : MonoBehaviour {

    public LeanTweenType curve;
    public Vector3 to;
    public float duration;

    void Start() {
        LeanTween.scale(gameObject, to, duration).setEase(curve).setLoopPingPong();
    }
}

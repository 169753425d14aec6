/*
 * Ping-pongs the world rotation between its start and the Euler angles `to`, forever.
 */
using UnityEngine;

public class HarmonicRotation : MonoBehaviour {
    public LeanTweenType curve;
    public Vector3 to;
    public float duration;
    void Start() {
        LeanTween.rotate(gameObject, to, duration).setEase(curve).setLoopPingPong();
    }
}

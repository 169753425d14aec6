/*
 * Ping-pongs the local position between its start and `to` over duration, forever, with the chosen
 * ease.
 */
using UnityEngine;

public class HarmonicMovement : MonoBehaviour {
    public LeanTweenType curve;
    public Vector3 to;
    public float duration;
    void Start()
    {
        LeanTween.moveLocal(gameObject, to, duration).setEase(curve).setLoopPingPong();
    }
}

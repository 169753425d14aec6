/*
 * Snaps the local x or z coordinate to `from`, then ping-pongs it to `to` over duration forever.
 */
using UnityEngine;

public class HarmonicMovementWithDirection : MonoBehaviour {
    public enum MovementDirection { Horizontal, Vertical}
    public MovementDirection direction;
    public float from;
    public float to;
    public LeanTweenType curve;
    public float duration;
    void Start() {
        // Horizontal drives local x.
        if (direction == MovementDirection.Horizontal) {
            Vector3 newPos = transform.localPosition;
            newPos.x = from;
            transform.localPosition = newPos;
            LeanTween.moveLocalX(gameObject, to, duration).setEase(curve).setLoopPingPong();
        } else if(direction == MovementDirection.Vertical) {
            Vector3 newPos = transform.localPosition;
            newPos.z = from;
            transform.localPosition = newPos;
            LeanTween.moveLocalZ(gameObject, to, duration).setEase(curve).setLoopPingPong();
        }
    }
}

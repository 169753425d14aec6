using UnityEngine;

public class CameraController : MonoBehaviour {
    public static CameraController instance;
    public float zoomFactor = 0.6f;
    public float zoomSpeed = 3;
    public float shakeAmount = 0.3f;
    public float shakeDuration = 0.3f;
    Transform target;
    Vector3 startOffset;
    Vector3 offset;
    Vector3 wantedOffset;
    float shakeTimeLeft;

    void Awake() {
        instance = this;
    }

    public void SetTarget(Transform newTarget) {
        target = newTarget;
        startOffset = transform.position - target.position;
        offset = startOffset;
        wantedOffset = startOffset;
    }

    void Update() {
        if (!target) {
            return;
        }
        offset = Vector3.Lerp(offset, wantedOffset, zoomSpeed * Time.deltaTime);
        Vector3 shake = Vector3.zero;
        if (shakeTimeLeft > 0) {
            shakeTimeLeft -= Time.deltaTime;
            shake = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * shakeAmount;
        }
        transform.position = target.position + offset + shake;
    }

    public void Shake() {
        shakeTimeLeft = shakeDuration;
    }

    public void Zoom() {
        wantedOffset = startOffset * zoomFactor;
    }

    public void UnZoom() {
        wantedOffset = startOffset;
    }
}

/*
 * Turns first-touch movement into drag deltas scaled by sensitivityMultiplier divided by screen
 * height. It passes them to OnDragInputReceived subscribers only while inputs are enabled, which
 * the game controller toggles.
 */
using UnityEngine;

public class InputController : MonoBehaviour {
    public static InputController instance;
    public float sensitivityMultiplier;
    float sensitivity;
    Vector2 lastPosition;
    bool isDragging;

    public System.Action<Vector2> OnDragInputReceived;
    public Vector3 boundries;
    bool allowInputs;
    void Awake() {
        instance = this;
    }
    void Start() {
        // Multiplier 10 on a 1920-pixel screen gives about 0.0052 per pixel, so a full-height drag
        // sums to 10 at any resolution.
        sensitivity = sensitivityMultiplier / Screen.height;
    }

    // Update is called once per frame
    void Update() {
        GetMobileInputs();
    }
    void GetStandaloneInputs() {
        // The press position is recorded even while disabled, so the first enabled drag measures
        // from it.
        if (Input.GetMouseButtonDown(0)) {
            lastPosition = Input.mousePosition;
            isDragging = true;
        }

        if (allowInputs) {
            if (Input.GetMouseButton(0)) {
                if (isDragging) {
                    Vector2 newPosition = Input.mousePosition;
                    Vector2 dragDirection = newPosition - lastPosition;
                    lastPosition = newPosition;
                    DragInputReceived(dragDirection);
                }
            }
            if (Input.GetMouseButtonUp(0)) {
                isDragging = false;
            }
        }
    }
    void GetMobileInputs() {
        if (Input.touchCount > 0) {
            // Only the first touch counts; deltaPosition is its movement since the last frame.
            Touch touch = Input.touches[0];
            DragInputReceived(touch.deltaPosition);
        }
    }
    void DragInputReceived(Vector2 dragAmount) {
        // Input arriving while disabled is dropped, not queued.
        if (allowInputs) {
            Vector2 dragDirection = dragAmount * sensitivity;
            OnDragInputReceived?.Invoke(dragDirection);
        }
    }

    public void EnableInputs() {
        allowInputs = true;
    }
    public void DisableInputs() {
        allowInputs = false;
    }

}

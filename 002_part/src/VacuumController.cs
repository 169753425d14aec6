using UnityEngine;

public class VacuumController : MonoBehaviour {
    public bool vacuumEnabled;
    public float vacuumPower = 10;
    public Transform vacuumPoint;
    public ComboCircleController comboCircle;
    public float shownY = 2.5f;
    public float hiddenY = 12;
    public float comboDuration = 1.5f;
    public int itemsCollected;
    int combo;
    float comboTimeLeft;
    float dragOffsetZ;

    void Start() {
        InputController.instance.OnDragInputReceived += OnDrag;
    }

    void Update() {
        if (combo > 0) {
            comboTimeLeft -= Time.deltaTime;
            comboCircle.SetCombo(comboTimeLeft / comboDuration);
            if (comboTimeLeft <= 0) {
                combo = 0;
                comboCircle.Hide();
            }
        }
    }

    void OnDrag(Vector2 drag) {
        if (!vacuumEnabled) {
            return;
        }
        Vector3 boundries = InputController.instance.boundries;
        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(pos.x + drag.x, -boundries.x, boundries.x);
        float newOffsetZ = Mathf.Clamp(dragOffsetZ + drag.y, -boundries.z, boundries.z);
        pos.z += newOffsetZ - dragOffsetZ;
        dragOffsetZ = newOffsetZ;
        transform.position = pos;
    }

    public void Move(Vector3 movement) {
        transform.position += movement;
    }

    public void Show() {
        LeanTween.moveLocalY(gameObject, shownY, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
            vacuumEnabled = true;
        });
    }

    public void Hide() {
        vacuumEnabled = false;
        LeanTween.moveLocalY(gameObject, hiddenY, 0.5f).setEase(LeanTweenType.easeInOutSine);
    }

    public void Reset(float z) {
        Vector3 pos = transform.position;
        pos.z = z;
        transform.position = pos;
        dragOffsetZ = 0;
    }

    public void OnItemCollected() {
        itemsCollected++;
        if (combo == 0) {
            comboCircle.Show();
        }
        combo++;
        comboTimeLeft = comboDuration;
        comboCircle.SetCombo(1);
    }

    private void OnTriggerEnter(Collider other) {
        if (vacuumEnabled && other.CompareTag("Collectable")) {
            other.GetComponent<CollectableController>().AttractTo(vacuumPoint, vacuumPower);
        }
    }
}

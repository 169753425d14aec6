/*
 * Keeps this object 2.28 units below the vacuum. Each physics step, it pushes every collectable in
 * its trigger that is not yet attracted toward the vacuum point.
 */
using UnityEngine;

public class MagnetController : MonoBehaviour {
    public float powerMultiplier = 0.05f;

    void Update() {
        transform.position = GameController.instance.vacuum.transform.position + Vector3.down * 2.28f;
    }

    private void OnTriggerStay(Collider other) {
        if (other.CompareTag("Collectable")) {
            CollectableController collectable = other.GetComponent<CollectableController>();
            if (!collectable.attracted) {
                // vacuumPower 100 times 0.05 gives 5; at a 0.02 s physics step that is a 0.1
                // velocity change per step.
                float power = GameController.instance.vacuum.vacuumPower * powerMultiplier;
                Vector3 vacuumPos = GameController.instance.vacuum.vacuumPoint.position;
                // The push aims at the vacuum point dropped to y 0, not at its real height.
                vacuumPos.y = 0;
                Vector3 dir = (vacuumPos - other.transform.position).normalized * power * Time.deltaTime;
                collectable.rb.AddForce(dir, ForceMode.VelocityChange);
            }
        }
    }
}

/*
 * Controls one collectable item. It sits on layer 8 so the character's sphere casts see it, and it
 * can follow an attract target with jittered smoothing. On reaching the destroy collider it
 * shrinks away and reports the collection to the game controller. Leaving the vacuum collider cuts
 * its velocity to a twentieth.
 */
using UnityEngine;

public class CollectableController : MonoBehaviour {
    public float horizontalSmooth = 5;
    public float ySmooth = 5;
    public float horizontalRandomAmount = 1;
    public float destroyDelay = 1;
    
    Transform attractedTarget;
    float attractPower;
    public bool attracted;
    Collider col;
    public Rigidbody rb;
    void Start() {
        col = GetComponent<Collider>();
        rb = GetComponent<Rigidbody>();
        // Layer 8 is the layer IsThereAnyObjectForward masks on.
        gameObject.layer = 8;
    }
    /// <summary>
    /// Setting attracted also stops MagnetController from pushing this item.
    /// </summary>
    public void AttractTo(Transform target, float power) {
        attractedTarget = target;
        attracted = true;
    }
    void Update() {
        FollowAttractedTarget();
    }
    /// <summary>
    /// Each frame moves a fraction smooth times deltaTime of the remaining gap, about 8% at 60 fps
    /// with smooth 5. The x and z targets are jittered by up to horizontalRandomAmount each frame,
    /// so the item wobbles; y has no jitter.
    /// </summary>
    void FollowAttractedTarget() {
        if (!attractedTarget) {
            return;
        }
        Vector3 newPos = transform.position;
        newPos.y = Mathf.Lerp(newPos.y, attractedTarget.position.y, ySmooth * Time.deltaTime);
        float randomOffsetX = Random.Range(-horizontalRandomAmount, horizontalRandomAmount);
        float randomOffsetZ = Random.Range(-horizontalRandomAmount, horizontalRandomAmount);
        newPos.x = Mathf.Lerp(newPos.x, attractedTarget.position.x + randomOffsetX, horizontalSmooth * Time.deltaTime);
        newPos.z = Mathf.Lerp(newPos.z, attractedTarget.position.z + randomOffsetZ, horizontalSmooth * Time.deltaTime);
        transform.position = newPos;
    }


    public void DestoryCollectable() {
        gameObject.SetActive(false); 
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("DestroyCollider")) {
            // Kinematic and collider off stop physics and repeat triggers during the 0.15 s
            // shrink.
            rb.isKinematic = true;
            col.enabled = false;
            LeanTween.cancel(gameObject);
            // Deactivation and the collected callback run once, when the shrink completes.
            LeanTween.scale(gameObject, Vector3.zero, 0.15f).setOnComplete(()=> {
                gameObject.SetActive(false);
                GameController.instance.OnItemCollected();
            });
            LeanTween.move(gameObject, other.transform.position, 0.15f);
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("VacuumCollider")) {
            // For example, velocity (0,0,10) becomes (0,0,0.5).
            Vector3 newVelocity = rb.velocity / 20;
            rb.velocity = newVelocity;
        }
    }
}

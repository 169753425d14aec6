/*
 * Drives the player character forward along z while moving, pushes the vacuum by the same forward
 * step, and reports progress toward the finish point to the progress bar. StartMoving and
 * StopMoving switch the movement on and off. While moving, a repeating check casts spheres ahead;
 * once none hit layer 8, it triples speed and animation and straightens the heading. Sideways
 * drift comes from tweened heading changes that start when the character leaves the minX..maxX
 * band and then reschedule themselves at random intervals. Trigger contacts report failure or
 * success to the game controller, which then calls Fail, Celebrate or ResetAndContinue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Garnodor.Analytics;

public class CharacterController : MonoBehaviour {
    /// <summary>
    /// Start may overwrite this from the A/B test group, and baseSpeed keeps that value so
    /// StopMoving can undo the tripling.
    /// </summary>
    public float moveSpeed;
    float baseSpeed;
    bool isMoving;

    public VacuumController vacuum;
    public Animator animator;
    public Vector3 finishPoint;
    public float progress;

    Collider col;

    public ParticleSystem confetti;

    public float minX;
    public float maxX;
    public float maxWalkAngle;
    public float minChangeInterval;
    public float maxChangeInterval;
    public Transform meshChild;
    Coroutine drunkRoutine;
    void Start() {
        SetAnim("Idle");
        col = GetComponent<Collider>();
        // Groups 1 and 2 replace the inspector speed with 4.5 and 5; any other group keeps the
        // inspector value.
        int group = Analytics.GetGroupForABTest("CharacterSpeed");
        if (group == 1) {
            moveSpeed = 4.5f;
        }
        else if (group == 2) {
            moveSpeed = 5;
        }
        baseSpeed = moveSpeed;
    }

    void Update() {
        if (isMoving) {
            // The step is per frame: for example, speed 5 at 60 fps moves about 0.083 units.
            Vector3 movement = transform.forward * moveSpeed * Time.deltaTime;
            transform.Translate(movement);
            // Only the z part of the step goes to the vacuum, so it follows the character forward
            // but not sideways.
            vacuum.Move(movement.z * Vector3.forward);
            // Progress is z divided by finish z: z 30 with the finish at 120 gives 0.25.
            progress = transform.position.z / finishPoint.z;
            UIController.instance.SetProgressBar(progress);

            // Leaving the band forces an immediate heading change, which also cancels any pending
            // scheduled one.
            if (transform.position.x < minX || transform.position.x > maxX) {
                ChangeWalkAngle();
            }
        }
    }
    /// <summary>
    /// Casts radius-1 spheres straight forward from 17 lanes between x -4 and 4 at half-unit
    /// spacing. Each sphere starts 3 units behind the character and reaches as far as the finish z.
    /// Returns true on the first hit on layer 8, the layer collectables put themselves on.
    /// </summary>
    bool IsThereAnyObjectForward() {
        float[] horizontalPositions = new float[] { -4f, -3.5f, -3, -2.5f, -2, -1.5f, -1, -0.5f, 0, 0.5f, 1, 1.5f, 2, 2.5f, 3, 3.5f, 4 };
        Ray ray = default(Ray);
        ray.direction = Vector3.forward;
        // Bitmask containing only layer 8.
        int mask = 1 << 8;
        // do sphere cast
        // first find distance
        float distance = finishPoint.z - transform.position.z;
        foreach(float f in horizontalPositions) {
            ray.origin = new Vector3(f, 0.5f, transform.position.z - 3f);
            if (Physics.SphereCast(ray, 1f, distance, mask)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs every second from 5 s after StartMoving. The first time nothing is ahead, it boosts
    /// speed and animation and stops repeating, so the boost happens at most once per run.
    /// </summary>
    void CheckForForwardObjects() {
        if (!IsThereAnyObjectForward()) {
            moveSpeed *= 3;
            StraightWalkAngle();
            CancelInvoke("CheckForForwardObjects");
            animator.speed = 3;
        }
    }
    public void StartMoving() {
        isMoving = true;
        SetAnim("Run");
        // The string must match the method name exactly, or nothing is invoked.
        InvokeRepeating("CheckForForwardObjects", 5f, 1f);
    }
    public void StopMoving() {
        isMoving = false;
        CancelInvoke("CheckForForwardObjects");
        if(drunkRoutine != null) {
            StopCoroutine(drunkRoutine);
        }
        animator.speed = 1;
        // Restoring baseSpeed undoes the tripling from CheckForForwardObjects.
        moveSpeed = baseSpeed;
    }


    void BeDrunk() {
        drunkRoutine = StartCoroutine(_BeDrunk());
    }
    /// <summary>
    /// Sways about y by 10 degrees: to +10, wait 1.5 s, to -10, wait 3 s, then alternates every 3 s
    /// until isMoving is false.
    /// </summary>
    IEnumerator _BeDrunk() {
        float drunkAngle = 10;
        float rotationChangeInterval = 3;
        LeanTween.rotateLocal(gameObject, Vector3.up * drunkAngle, 0.5f).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(rotationChangeInterval/2);
        LeanTween.rotateLocal(gameObject, Vector3.up * -drunkAngle, 0.5f).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(rotationChangeInterval);
        int sign = 1;
        while (true) {
            if (!isMoving) {
                yield break;
            }
            LeanTween.rotateLocal(gameObject, Vector3.up * drunkAngle * sign, 0.5f).setEase(LeanTweenType.easeInOutSine);
            sign *= -1;
            yield return new WaitForSeconds(rotationChangeInterval);
        }
    }

    /// <summary>
    /// Picks an angle between 0 and maxWalkAngle, with the sign opposite to the current rotation's
    /// y component so turns alternate sides. Mathf.Sign(0) is 1, so the first turn from straight is
    /// negative. It then reschedules itself after a delay between minChangeInterval and
    /// maxChangeInterval.
    /// </summary>
    void ChangeWalkAngle() {
        CancelInvoke("ChangeWalkAngle");
        float angle = Random.Range(0, maxWalkAngle);
        float sign = Mathf.Sign(transform.localRotation.y) * -1;
        LeanTween.rotateLocal(gameObject, Vector3.up * angle * sign, 0.5f).setEase(LeanTweenType.easeInOutSine);
        float invokeDelay = Random.Range(minChangeInterval, maxChangeInterval);
        Invoke("ChangeWalkAngle", invokeDelay);
    }
    void StraightWalkAngle() {
        // Cancelling every tween on the object first keeps a running turn from overriding the
        // straightening.
        LeanTween.cancel(gameObject);
        LeanTween.rotateLocal(gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutSine);
        CancelInvoke("ChangeWalkAngle");
    }
    public void Fail() {
        // The isMoving guard makes a second failure contact do nothing; disabling the collider
        // stops further triggers.
        if (isMoving) {
            col.enabled = false;
            StopMoving();
            SetAnim("Failed");
            LeanTween.moveLocalY(gameObject, -0.13f, 1);
            // Knocks the character 1.5 units back along local z in a quarter second.
            LeanTween.moveLocalZ(gameObject, transform.localPosition.z - 1.5f, 0.25f).setEase(LeanTweenType.easeOutSine);
            LeanTween.rotateLocal(gameObject, new Vector3(21, 3.3f, 10.3f), 1);
        }
    }
    public void Celebrate() {
        StopMoving();
        SetAnim("Idle");
        LeanTween.moveLocalX(gameObject, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(gameObject, 2, 0.5f).setEase(LeanTweenType.easeInOutExpo).setLoopPingPong(1);
        // The dance and confetti start only after the 180-degree turn finishes.
        LeanTween.rotateLocal(gameObject, Vector3.up * 180, 0.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(()=> {
            SetAnim("Dance");
            confetti.Play();
        });
    }

    /// <summary>
    /// Restarts the run 15 units behind the current z, at x and y 0, with rotations and child mesh
    /// offsets cleared. Tweens are cancelled first so Fail's tweens cannot keep moving it.
    /// </summary>
    public void ResetAndContinue() {
        LeanTween.cancel(gameObject);
        Vector3 newStartPos = new Vector3(0, 0, transform.position.z - 15);
        transform.rotation = Quaternion.identity;
        transform.position = newStartPos;
        meshChild.localRotation = Quaternion.identity;
        meshChild.localPosition = Vector3.zero;
        col.enabled = true;
        StartMoving();
    }
    /// <summary>
    /// A collectable reaching the character fails the level; the finish line passes it.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Collectable")) {
            GameController.instance.LevelFailed();
        } else if (other.CompareTag("FinishLine")) {
            GameController.instance.LevelPassed();
        }
    }
    /// <summary>
    /// The trigger name must exist in the animator controller.
    /// </summary>
    public void SetAnim(string animType) {
        animator.SetTrigger(animType);
    }
}

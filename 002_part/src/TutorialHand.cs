/*
 * Slides the UI element's x to 320 and back each second, looping forever with sine easing.
 */
using UnityEngine;

public class TutorialHand : MonoBehaviour {
    void Start() {
        LeanTween.moveX(GetComponent<RectTransform>(), 320, 1).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
    }
}

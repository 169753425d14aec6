/*
 * Shows a combo fraction as the fill of an Image and fades the image in or out over 0.25 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboCircleController : MonoBehaviour {
    Image circle;
    void Start() {
        circle = GetComponent<Image>();
    }

    /// <summary>
    /// Fill runs from 0 to 1; calls before Start has cached the image do nothing.
    /// </summary>
    public void SetCombo(float progress) {
        if (circle) {
            circle.fillAmount = progress;
        }
    }

    public void Show() {
        // Cancelling a running fade keeps Show and Hide from fighting.
        LeanTween.cancel(circle.gameObject);
        LeanTween.alpha(circle.rectTransform, 1, 0.25f);
    }
    public void Hide() {
        LeanTween.cancel(circle.gameObject);
        LeanTween.alpha(circle.rectTransform, 0, 0.25f);
    }
}

using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
    public static UIController instance;
    public GameObject preGameGroup;
    public GameObject protectGroup;
    public GameObject progressBarGroup;
    public GameObject levelFailedGroup;
    public GameObject gameOverGroup;
    public GameObject levelPassedGroup;
    public Image progressBar;
    public Text levelTxt;

    void Awake() {
        instance = this;
    }

    public void ShowPreGameGroup() { preGameGroup.SetActive(true); }
    public void ShowProtectGroup() { protectGroup.SetActive(true); }
    public void HideProtectGroup() { protectGroup.SetActive(false); }
    public void ShowProgressBarGroup() { progressBarGroup.SetActive(true); }
    public void HideProgressBarGroup() { progressBarGroup.SetActive(false); }
    public void ShowLevelFailedGroup() { levelFailedGroup.SetActive(true); }
    public void HideLevelFailedGroup() { levelFailedGroup.SetActive(false); }
    public void ShowGameOverGroup() { gameOverGroup.SetActive(true); }
    public void ShowLevelPassedroup() { levelPassedGroup.SetActive(true); }

    public void SetProgressBar(float progress) {
        progressBar.fillAmount = progress;
    }

    public void SetLevelTxt(int level) {
        levelTxt.text = "LEVEL " + level;
    }
}

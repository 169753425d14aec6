/*
 * Runs one level scene. Start derives the level number and places the background. It spawns and
 * wires the character, vacuum and magnet, then shows the pre-game UI with inputs off. StartGame
 * begins the run; the character's triggers call LevelFailed or LevelPassed. A failure offers one
 * continue when a rewarded video is loaded, and continuing clears level objects behind the
 * character before moving it back. RestartGame and GoToNextLevel change scene, each after an
 * interstitial when the ad manager allows one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
    public static GameController instance;
    public GameObject ccPrefab;
    public GameObject vacuumPrefab;
    public GameObject magnetPrefab;
    public CharacterController cc;
    public VacuumController vacuum;
    public int currentLevel;
    public GameObject finishLine;
    bool canVibrate = true;
    /// <summary>
    /// Vibrate allows one vibration per window of this length, tracked by canVibrate and
    /// AllowVibrate.
    /// </summary>
    long vibrationLengthInMiliseconds = 5;
    float vibrationLengthInSeconds;
    public bool alreadyUsedContinue;
    GameObject levelObjectsParent;
    bool vibrationEnabled;

    void Awake() {
        instance = this;
    }
    // Start is called before the first frame update
    void Start() {
        InputController.instance.DisableInputs();
        // Build index 0 is level 1.
        currentLevel = SceneManager.GetActiveScene().buildIndex + 1;
        finishLine = GameObject.Find("Finish");

        GameObject bg = GameObject.Find("BG");
        bg.transform.position = new Vector3(0, 0, 200);
        Vector3 currentSize = bg.transform.localScale;
        currentSize.z = 42;
        bg.transform.localScale = currentSize;
        SpawnUnits();
        UIController.instance.ShowPreGameGroup();
        UIController.instance.SetLevelTxt(currentLevel);
        UIController.instance.ShowProtectGroup();

        // 5 ms becomes 0.005 s for Invoke.
        vibrationLengthInSeconds = vibrationLengthInMiliseconds / 1000.0f;
        vibrationEnabled = ApplicationController.instance.vibrationEnabled;
    }
    void SpawnUnits() {
        cc = Instantiate(ccPrefab).GetComponent<CharacterController>();
        vacuum = Instantiate(vacuumPrefab).GetComponent<VacuumController>();
        Instantiate(magnetPrefab);
        cc.vacuum = vacuum;
        // A scene object named Finish must exist, and its position is read only once, here.
        cc.finishPoint = finishLine.transform.position;
        CameraController.instance.SetTarget(cc.transform);
    }

    public void OnItemCollected() {
        vacuum.OnItemCollected();
        Vibrate();
    }

    public void Vibrate() {
        if (vibrationEnabled && canVibrate) {
            Vibration.Vibrate(vibrationLengthInMiliseconds);
            canVibrate = false;
            CancelInvoke("AllowVibrate");
            Invoke("AllowVibrate", vibrationLengthInSeconds);
        }
    }

    void AllowVibrate() {
        canVibrate = true;
    }

    public void StartGame() {
        StartCoroutine(_StartGame());
    }
    IEnumerator _StartGame() {
        // Reread here so a setting changed after Start applies to this run.
        vibrationEnabled = ApplicationController.instance.vibrationEnabled;
        vacuum.Show();
        UIController.instance.ShowProgressBarGroup();
        UIController.instance.HideProtectGroup();
        yield return new WaitForSeconds(0.5f);
        cc.StartMoving();
        InputController.instance.EnableInputs();
        AnalyticsController.instance.LogGameStarted(currentLevel);
        AdManager.instance.DestroyBanner();
    }
    public void RestartGame() {
        ShowInterstitialIfAllowed();
        // currentLevel - 1 is this scene's build index, so the same level reloads.
        SceneManager.LoadScene(currentLevel - 1);
    }
    public void GoToNextLevel() {
        ShowInterstitialIfAllowed();
        // With 5 scenes, level 5 gives index 5, which is not below 5, so play wraps to scene 0.
        if (currentLevel < SceneManager.sceneCountInBuildSettings) {
            SceneManager.LoadScene(currentLevel);
        } else {
            SceneManager.LoadScene(0);
        }
    }
    public void LevelFailed() {
        AdManager.instance.RequestBanner();
        AnalyticsController.instance.LogGameFailed(currentLevel, cc.progress);
        // Continue is offered once per scene load and only with a rewarded video loaded; otherwise
        // the game goes straight to game over.
        if (!alreadyUsedContinue && AdManager.instance.isRewardBasedVideoLoaded()) {
            StartCoroutine(_LevelFailed());
        } else {
            StartCoroutine(_GameOver());
        }
    }

    /// <summary>
    /// Differs from _GameOver only in the UI group shown; both finish within the frame.
    /// </summary>
    IEnumerator _LevelFailed() {
        vacuum.vacuumEnabled = false;
        InputController.instance.DisableInputs();
        cc.Fail();
        UIController.instance.ShowLevelFailedGroup();
        CameraController.instance.Shake();
        CameraController.instance.Zoom();
        yield break;
    }
    IEnumerator _GameOver() {
        vacuum.vacuumEnabled = false;
        InputController.instance.DisableInputs();
        cc.Fail();
        UIController.instance.ShowGameOverGroup();
        CameraController.instance.Shake();
        CameraController.instance.Zoom();
        yield break;
    }

    public void UseContinue() {
        AdManager.instance.DestroyBanner();
        levelObjectsParent = GameObject.Find("Level");
        // Uses the character's position before ResetAndContinue moves it 15 units back, so objects
        // in that stretch stay active.
        for(int i = 0; i < levelObjectsParent.transform.childCount; i++) {
            if (levelObjectsParent.transform.GetChild(i).position.z < cc.transform.position.z) {
                levelObjectsParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        UIController.instance.HideLevelFailedGroup();
        alreadyUsedContinue = true;
        vacuum.vacuumEnabled = true;
        cc.ResetAndContinue();
        // Must follow ResetAndContinue so the vacuum lands 3 units ahead of the new position.
        vacuum.Reset(cc.transform.position.z + 3);
        CameraController.instance.UnZoom();
        InputController.instance.EnableInputs();
        AnalyticsController.instance.LogGameContinued(currentLevel, cc.progress);
    }

    public void OnContinueAdWatched(bool success) {
        // Time scale goes back to 1 whatever the ad outcome.
        Time.timeScale = 1;
        UIController.instance.HideLevelFailedGroup();
        if (success) {
            UseContinue();
        }
        else {
            StartCoroutine(_GameOver());
        }
    }
    public void LevelPassed() {
        StartCoroutine(_LevelPassed());
    }
    
    IEnumerator _LevelPassed() {
        AdManager.instance.RequestBanner();
        AnalyticsController.instance.LogLevelPassed(currentLevel, alreadyUsedContinue);
        // lastPassedLevel stores build indices: passing level 3 stores 2, and only if higher than
        // before.
        if (currentLevel-1 > ApplicationController.instance.lastPassedLevel) {
            ApplicationController.instance.lastPassedLevel = currentLevel-1;
        }
        InputController.instance.DisableInputs();
        // The vacuum glides to centre x, 7 units ahead of the character at its own height, then
        // hides.
        Vector3 finishPos = new Vector3(0, vacuum.transform.position.y, cc.transform.position.z + 7);
        LeanTween.move(vacuum.gameObject, finishPos, 1.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() => {
            vacuum.Hide();
        });
        cc.Celebrate();
        CameraController.instance.Zoom();
        // The result screen waits 2.5 s so the celebration plays first.
        yield return new WaitForSeconds(2.5f);
        UIController.instance.ShowLevelPassedroup();
        UIController.instance.HideProgressBarGroup();
    }

    public void ShowInterstitialIfAllowed() {
        if (AdManager.instance.canShowInterstitial) {
            AdManager.instance.ShowInterstitial();
        }
    }
}

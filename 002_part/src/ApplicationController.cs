using UnityEngine;

public class ApplicationController : MonoBehaviour {
    public static ApplicationController instance;
    public bool vibrationEnabled = true;
    public int lastPassedLevel;

    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(this);
        }
        else {
            Destroy(this);
            return;
        }
        instance = this;
    }
}

/*
 * Keeps one config across scene loads. Awake keeps the first instance and removes later ones.
 * Start first uses the copy cached in persistent data, or a default with a 60 s interstitial
 * interval, then downloads from configUrl and replaces and caches the config on success.
 * OnConfigLoaded fires on each load, so listeners can get the cached value and then the downloaded
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class ConfigManager : MonoBehaviour {
    public static ConfigManager instance;
    public Action<ConfigData> OnConfigLoaded;
    public string configPath = "config.json";
    public ConfigData config;
    public string configUrl;
    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(this);
        }
        else {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
            return;
        }
        instance = this;
        // The name is prefixed once here, so configPath is a full path from then on.
        configPath = Application.persistentDataPath + "/" + configPath;
    }
    void Start() {
        config = GetDefaults();
        StartCoroutine(ReadConfig());
    }

    ConfigData GetDefaults() {
        ConfigData data;
        if (File.Exists(configPath)) {
            string json = File.ReadAllText(configPath);
            data = JsonConvert.DeserializeObject<ConfigData>(json);
        } else {
            data = new ConfigData();
            data.interstitialMinInterval = 60;
        }
        // Listeners that subscribe after Start runs miss this call.
        OnConfigLoaded?.Invoke(data);
        return data;
    }
        

    IEnumerator ReadConfig() {
        UnityWebRequest www = UnityWebRequest.Get(configUrl);
        yield return www.SendWebRequest();

        // On a network or HTTP error, the cached or default config stays in use.
        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
        } else {
            try {
                config = JsonConvert.DeserializeObject<ConfigData>(www.downloadHandler.text);
                OnConfigLoaded?.Invoke(config);
                // The response is written to the cache only after it parsed.
                File.WriteAllText(configPath, www.downloadHandler.text);
            } catch (System.Exception ex) {
                Debug.LogError(ex.ToString());
            }
        }
        www.Dispose();
    }
}
[Serializable]
public class ConfigData {
    public float interstitialMinInterval;
}

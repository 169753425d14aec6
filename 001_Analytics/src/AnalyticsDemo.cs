/*
 * Drives the analytics library from a test scene. Start wipes saved preferences, registers five
 * A/B tests through the shared builder and logs the group drawn for each. OnGUI buttons set user
 * properties, queue events and clear preferences. The advertising ID arrives through a static
 * event, which OnEnable subscribes to and OnDisable removes.
 */
using System.Collections.Generic;
using UnityEngine;
using Garnodor.Analytics;

public class AnalyticsDemo : MonoBehaviour {

    private string idfa = "";
    // Use this for initialization
    void Start () {
        // Clearing PlayerPrefs removes the stored abr_ draws and the install flag, so every run
        // redraws all groups and logs install again.
        PlayerPrefs.DeleteAll();
        Debug.Log("start");

        // Each test puts half the users in its single group, so GetGroupForABTest returns 1 for a
        // draw below 0.5 and 0 otherwise.
        var a = new ABTest(0.5f, "a", 1);
        var b = new ABTest(0.5f, "b", 1);
        var c = new ABTest(0.5f, "c", 1);
        var d = new ABTest(0.5f, "d", 1);
        var e = new ABTest(0.5f, "e", 1);

        var abtestbutton = new ABTest(1.0f, "buttonText", 2);

        Analytics.Builder.SetLogLevel(LogLevel.DEBUG).SetAbTests(new List<ABTest> { a, b, c, d,e }).Build();

 
        /*------- YOU CAN GET GROUP VALUES LIKE THIS THE ANYWHERE IN YOUR CODE ------- */

        Debug.Log(Analytics.GetGroupForABTest("a"));
        Debug.Log(Analytics.GetGroupForABTest("b"));
        Debug.Log(Analytics.GetGroupForABTest("c"));
        Debug.Log(Analytics.GetGroupForABTest("d"));
        Debug.Log(Analytics.GetGroupForABTest("e"));


    }

    void OnEnable()
    {
        Analytics.AdvertisingIDReceived+= Analytics_AdvertisingIDReceived;
    }
    private void OnDisable()
    {
        Analytics.AdvertisingIDReceived -= Analytics_AdvertisingIDReceived;

    }
    private void Analytics_AdvertisingIDReceived(string advertisingID)
    {
        // Analytics raises this event even when no ID came back, so null is filtered here.
        if(advertisingID != null)
        {
            Debug.Log("Advertising ID Received: " + advertisingID);
            idfa = advertisingID;
        }
    }
    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 20, 150, 30), "SetUserProperty"))
        {
            Analytics.SetUserProperty("a", 430003.333);
            Analytics.SetUserProperty("b", 64333333);
            Analytics.SetUserProperty("c", 41333333.0);
            Analytics.SetUserProperty("d", "saf");
        }

        if (GUI.Button(new Rect(10, 70, 150, 30), "Log Sample Event"))
        {
            Analytics.LogEvent("sample_event", new Dictionary<string, object> { { "screen", "demo" }, { "value", 42 } });
        }

        float abWidth = 50f;

        string ab = "AB Grubu";
        if (GUI.Button(new Rect(10, 120,abWidth, 30), ab))
        {
            Analytics.LogButton("demo","abtestbutton");
        }

        if (GUI.Button(new Rect(10, 170, 150, 30), "DELETE PREFS"))
        {
            PlayerPrefs.DeleteAll();
        }

        GUI.Label(new Rect(10, 220, 150, 30), "IDFA: "+ idfa);
    }
}

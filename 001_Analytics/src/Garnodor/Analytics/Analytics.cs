 /*
  * Collects game events as JSON and sends them in batches to a collection endpoint. Init, reached
  * through the builder, creates a persistent GameObject holding the single component, restores
  * user properties and queued events from binary files under persistentDataPath, and logs install
  * and session events. Every Log call merges default fields, A/B groups, user properties and its
  * own parameters into one JSON string queued in eventLog. Update starts a coroutine that posts
  * the queue once the push interval has passed. A failed post puts the events back and lengthens
  * the interval.
  */
 using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;


namespace Garnodor.Analytics
{
    public class Analytics : MonoBehaviour
    {
        public static AnalyticsBuilder Builder = new AnalyticsBuilder();

        /// <summary>
        /// Set once by Init; while it is null, LogEventInternal refuses to queue anything.
        /// </summary>
        private static Analytics instance;
        /// <summary>
        /// Sent with every event and written to disk after each change; Init replaces it with the
        /// saved copy.
        /// </summary>
        private static Dictionary<string, object> userProperties = new Dictionary<string, object>();
        private static Dictionary<string, object> defaultParameters;
        /// <summary>
        /// Serialized events waiting to be posted; APIRequest empties it and refills it on failure.
        /// </summary>
        private static List<string> eventLog = new List<string>();
        private static List<string> reservedKeywords = new List<string>();
        /// <summary>
        /// Time.time at the start of the last push; starting at 0, the first push waits until
        /// Time.time exceeds PushInterval.
        /// </summary>
        private static float lastPush = 0f;
        private static Settings settings;
        /// <summary>
        /// One random id per process run, sent as sid on every event.
        /// </summary>
        private static readonly string SESSION_ID = Guid.NewGuid().ToString("N");
        /// <summary>
        /// Keeps Update from starting a second post while one is in flight.
        /// </summary>
        private static bool isRequestRunning;
        /// <summary>
        /// PushInterval as configured, restored after a successful post because failures raise it.
        /// </summary>
        private static float initialPushInterval;

        /// <summary>
        /// Cache for SDK_INT; -1 means it has not been read yet.
        /// </summary>
        private static int androidVersion = -1;

        private const string USER_PROPERTIES_FILE = "gg_an_us";
        private const string EVENT_LOG_FILE = "gg_an_el";
        internal const string API_ENDPOINT = "https://collector.example/eventv";
        private const int API_VERSION = 5;

        public delegate void AdvertisingIDReceivedDelegate(string advertisingID);

        /// <summary>
        /// Raised from the advertising-ID callback with the ID, or with null when none came back.
        /// </summary>
        public static event AdvertisingIDReceivedDelegate AdvertisingIDReceived;

        /// <summary>
        /// Runs only while no instance exists, so later calls are ignored. Order matters:
        /// LoadEventLog replaces the queue and so must precede LogInitialEvents. LoadUserProperties
        /// runs before AddInitProperties so configured values override saved ones, and instance is
        /// set before any event is logged.
        /// </summary>
        public static void Init(Settings settings)
        {
            if (instance == null)
            {
                Analytics.settings = settings;
                initialPushInterval = settings.PushInterval;

                GameObject analytics = new GameObject("TorsaVio");
                analytics.AddComponent<Analytics>();
                DontDestroyOnLoad(analytics);
                instance = analytics.GetComponent<Analytics>();

                // Makes this thread's current culture use '.' as the decimal separator.
                FixCultureInfo();
                LoadUserProperties();
                AddInitProperties();
                LoadEventLog();
                LogInitialEvents();
                SetReservedKeywords();
                CollectAdvertisingIdentifier();
            }
        }

        private static void CollectAdvertisingIdentifier()
        {
            // The callback stores the ID as the idfa user property and logs idfaCollected only
            // when the ID is new or changed. It then notifies listeners in every case.
            Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) =>
            {
                if (advertisingId != null)
                {
                    if (!userProperties.ContainsKey("idfa") || !userProperties["idfa"].Equals(advertisingId))
                    {
                        userProperties["idfa"] = advertisingId;
                        SaveUserProperties();
                        LogEvent("idfaCollected");
                    }
                }
                AdvertisingIDReceived?.Invoke(advertisingId);
            }
            );
        }

        private static void FixCultureInfo()
        {
            CultureInfo ci = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            ci.NumberFormat.NumberDecimalSeparator = ".";
            Thread.CurrentThread.CurrentCulture = ci;
        }

        /// <summary>
        /// Returns 0 when the user is outside the test, 1 to GroupCount inside it, and -1 when no
        /// test has that name. Reads settings, so Init must have run first.
        /// </summary>
        public static int GetGroupForABTest(string abTestName)
        {
            ABTest test = settings.ABTests.Find(obj => obj.Name == abTestName);
            if(test != null) return test.GroupID;

            if (settings.LogLevel <= LogLevel.ERROR)
            {
                Debug.LogError("AB Test not found: " + abTestName);
            }

            return -1;
        }

        private static Dictionary<string, object> GetABTestParameters()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            foreach (var abTest in settings.ABTests)
            {
                // Keys are "ab_" plus the test name, which is why isReservedKey refuses that
                // prefix; two tests with the same name make Add throw.
                parameters.Add("ab_" + abTest.Name, abTest.GroupID);
            }

            return parameters;
        }

        /// <summary>
        /// Reads android.os.Build.VERSION.SDK_INT through JNI once and caches it; only positive
        /// values count as cached.
        /// </summary>
        private static int GetAndroidVersion()
        {
            if (androidVersion > 0) return androidVersion;

            IntPtr versionClass = AndroidJNI.FindClass("android/os/Build$VERSION");
            IntPtr sdkInt = AndroidJNI.GetStaticFieldID(versionClass, "SDK_INT", "I");
            androidVersion = AndroidJNI.GetStaticIntField(versionClass, sdkInt);
            return androidVersion;
        }

        /// <summary>
        /// Works on a filtered copy of the parameters, so the caller's dictionary is left
        /// unchanged.
        /// </summary>
        public static void LogEvent(string eventName, Dictionary<string, object> parameters)
        {
            parameters = RemoveReservedKeys(parameters);
            LogEventInternal(eventName, parameters);
        }

        private static Dictionary<string, object> RemoveReservedKeys(Dictionary<string, object> parameters)
        {
            var dic = new Dictionary<string, object>();

            foreach (var param in parameters)
            {

                if (!isReservedKey(param.Key))
                {
                    dic[param.Key] = param.Value;
                }

            }

            return dic;
        }

        /// <summary>
        /// Carries no parameters, so no key filtering is needed; Init uses this overload for its
        /// own events.
        /// </summary>
        public static void LogEvent(string eventName)
        {
            LogEventInternal(eventName, new Dictionary<string, object>());
        }

        public static void LogAdDisplayed(AdType adType, string source)
        {
            string eventName = "ad_displayed";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("ad_type", adType.ToString());
            parameters.Add("ad_source", source);
            LogEventInternal(eventName, parameters);
        }

        public static void LogLevelStarted(string levelID)
        {
            LogLevelStarted(levelID, new Dictionary<string, object>());
        }

        public static void LogLevelSucceeded(string levelID)
        {
            LogLevelSucceeded(levelID, new Dictionary<string, object>());
        }

        public static void LogLevelFailed(string levelID)
        {
            LogLevelFailed(levelID, new Dictionary<string, object>());
        }

        public static void LogLevelResumed(string levelID)
        {
            LogLevelResumed(levelID, new Dictionary<string, object>());
        }

        /// <summary>
        /// Adds level_id to the caller's dictionary, so that dictionary is changed, and one already
        /// holding level_id makes Add throw. Unlike LogEvent, these parameters are not checked for
        /// reserved keys.
        /// </summary>
        public static void LogLevelStarted(string levelID, Dictionary<string, object> parameters)
        {
            parameters.Add("level_id", levelID);
            LogEventInternal("level_start", parameters);
        }

        public static void LogLevelResumed(string levelID, Dictionary<string, object> parameters)
        {
            parameters.Add("level_id", levelID);
            LogEventInternal("level_resumed", parameters);
        }

        public static void LogLevelSucceeded(string levelID, Dictionary<string, object> parameters)
        {
            parameters.Add("level_id", levelID);
            LogEventInternal("level_success", parameters);
        }

        public static void LogLevelFailed(string levelID, Dictionary<string, object> parameters)
        {
            parameters.Add("level_id", levelID);
            LogEventInternal("level_failed", parameters);
        }

        /// <summary>
        /// Only non-empty arguments become parameters, so the event carries just the attribution
        /// fields that were set.
        /// </summary>
        public static void LogAdjustAttribution(string adid, string network, string adgroup, string campaign, string creative, string clickLabel, string trackerName, string trackerToken)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            if (!String.IsNullOrEmpty(adid))
            {
                parameters["adid"] = adid;
            }

            if (!String.IsNullOrEmpty(network))
            {
                parameters["network"] = network;
            }

            if (!String.IsNullOrEmpty(adgroup))
            {
                parameters["adgroup"] = adgroup;
            }

            if (!String.IsNullOrEmpty(campaign))
            {
                parameters["campaign"] = campaign;
            }

            if (!String.IsNullOrEmpty(creative))
            {
                parameters["creative"] = creative;
            }

            if (!String.IsNullOrEmpty(clickLabel))
            {
                parameters["clickLabel"] = clickLabel;
            }

            if (!String.IsNullOrEmpty(trackerName))
            {
                parameters["trackerName"] = trackerName;
            }

            if (!String.IsNullOrEmpty(trackerToken))
            {
                parameters["trackerToken"] = trackerToken;
            }

            LogEventInternal("attribution", parameters);
        }

        public static void LogScreen(string screenName)
        {
            string eventName = "screen";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("screen_name", screenName);
            LogEventInternal(eventName, parameters);
        }

        public static void LogButton(string screenName, string buttonName)
        {
            string eventName = "button";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("screen_name", screenName);
            parameters.Add("button", buttonName);
            LogEventInternal(eventName, parameters);
        }

        public static void LogPurchase(string sku, double price, string currency, string receipt)
        {
            string eventName = "purchase";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("sku", sku);
            parameters.Add("price", price);
            parameters.Add("currency", currency);
            parameters.Add("receipt", receipt);
            LogEventInternal(eventName, parameters);
        }

        /// <summary>
        /// The extra parameters are filtered and then copied over the four purchase fields, so an
        /// extra key with the same name replaces that field.
        /// </summary>
        public static void LogPurchase(string sku, double price, string currency, string receipt, Dictionary<string, object> parameters)
        {
            var finalParams = new Dictionary<string, object>
        {
            {"sku", sku},
            {"price", price},
            {"currency", currency},
            {"receipt", receipt}
        };

            parameters = RemoveReservedKeys(parameters);

            foreach (var param in parameters)
            {
                finalParams[param.Key] = param.Value;
            }

            LogEventInternal("purchase", finalParams);
        }

        /// <summary>
        /// Writes user_id directly, skipping the reserved-key check that SetUserProperty applies.
        /// </summary>
        public static void SetUserID(string userID)
        {
            userProperties["user_id"] = userID;
            SaveUserProperties();
        }

        /// <summary>
        /// The value is stored boxed. Only int, long, float, double, decimal, string and enum
        /// values reach the JSON or the file; other types are reported and left out there.
        /// </summary>
        public static void SetUserProperty<T>(string key, T value)
        {
            if (isReservedKey(key))
            {
                return;
            }

            userProperties[key] = value;
            SaveUserProperties();
        }

        /// <summary>
        /// On key clashes later sources win, because JSONObject.Add replaces: call parameters
        /// override user properties, which override A/B groups and the default fields. The event is
        /// queued as compact JSON text and reaches disk only when the log is saved.
        /// </summary>
        private static void LogEventInternal(string eventName, Dictionary<string, object> parameters)
        {

            if (instance == null)
            {
                Debug.LogError("Please initialise Analytics first");
                return;
            }

            JSONObject jsonEvent = new JSONObject();
            AddValuesFromDictionaryToJsonObject(jsonEvent, GetDefaultParameters(eventName));
            AddValuesFromDictionaryToJsonObject(jsonEvent, GetABTestParameters());
            AddValuesFromDictionaryToJsonObject(jsonEvent, userProperties);
            AddValuesFromDictionaryToJsonObject(jsonEvent, parameters);

            eventLog.Add(jsonEvent.ToString());

            if (settings.LogLevel == LogLevel.DEBUG)
            {
                Debug.Log(jsonEvent.ToString());
            }
        }

        /// <summary>
        /// Collects the values of AnalyticsReservedFields' public fields by reflection, reading
        /// them as static members through GetValue(null). Until this runs, only the ab_ prefix is
        /// refused.
        /// </summary>
        private static void SetReservedKeywords()
        {
            var reservedFields = typeof(AnalyticsReservedFields).GetFields();

            foreach (var item in reservedFields)
            {
                reservedKeywords.Add(item.GetValue(null).ToString());
            }
        }

        /// <summary>
        /// Refuses exact reserved names and any key with the ab_ prefix, and logs an error when the
        /// level allows.
        /// </summary>
        private static bool isReservedKey(string key)
        {

            if (reservedKeywords.Contains(key))
            {
                if (settings.LogLevel <= LogLevel.ERROR)
                {
                    Debug.LogError("PROHIBITED ANALYTICS KEY: " + key + ", RESERVED FOR SYSTEM USAGE");

                }
                return true;
            }

            if (key.StartsWith("ab_"))
            {
                if (settings.LogLevel <= LogLevel.ERROR)
                {
                    Debug.LogError("PROHIBITED ANALYTICS KEY: " + key + ", RESERVED FOR AB TESTS");

                }
                return true;
            }


            return false;
        }

        /// <summary>
        /// The PlayerPrefs flag makes install a one-time event per stored preference data, while
        /// session_start is logged on every Init.
        /// </summary>
        private static void LogInitialEvents()
        {
            if (PlayerPrefs.GetInt("INSTALL_LOGGED", 0) == 0)
            {
                LogEvent("install");
                PlayerPrefs.SetInt("INSTALL_LOGGED", 1);
            }
            LogEvent("session_start");
        }

        /// <summary>
        /// A missing file is the normal first run. On any failure the dictionary keeps its earlier
        /// contents, since it is assigned only after a full read.
        /// </summary>
        private static void LoadUserProperties()
        {
            try
            {
                using FileStream file = File.Open(Application.persistentDataPath + "/" + USER_PROPERTIES_FILE, FileMode.Open);
                userProperties = ReadUserProperties(new BinaryReader(file));
                file.Close();
            }
            catch (FileNotFoundException ex)
            {
                if (settings.LogLevel <= LogLevel.DEBUG)
                {
                    Debug.Log("LoadUserProperties: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                if (settings.LogLevel <= LogLevel.WARNING)
                {
                    Debug.LogError("LoadUserProperties: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Copies configured properties over the loaded ones and saves only if any were given.
        /// </summary>
        private static void AddInitProperties()
        {
            if (settings.InitProperties.Count > 0)
            {
                foreach (var pair in settings.InitProperties)
                {
                    userProperties[pair.Key] = pair.Value;
                }
                SaveUserProperties();
            }
        }

        /// <summary>
        /// Restores events left unsent by an earlier run; the queue is replaced only after the
        /// whole file has been read.
        /// </summary>
        private static void LoadEventLog()
        {
            try
            {
                using FileStream file = File.Open(Application.persistentDataPath + "/" + EVENT_LOG_FILE, FileMode.Open);
                eventLog = ReadEventLog(new BinaryReader(file));
                file.Close();
            }
            catch (FileNotFoundException ex)
            {
                if (settings.LogLevel <= LogLevel.DEBUG)
                {
                    Debug.Log("LoadEventLog: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                if (settings.LogLevel <= LogLevel.WARNING)
                {
                    Debug.LogError("LoadEventLog: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Called on pause, on quit and around each post. OpenOrCreate does not shorten an existing
        /// file, but the leading count makes ReadEventLog stop before any stale bytes.
        /// </summary>
        private static void SaveEventLog()
        {
            try
            {
                using FileStream file = File.Open(Application.persistentDataPath + "/" + EVENT_LOG_FILE, FileMode.OpenOrCreate);
                WriteEventLog(new BinaryWriter(file), eventLog);
                file.Close();
            }
            catch (Exception ex)
            {
                if (settings.LogLevel <= LogLevel.WARNING)
                {
                    Debug.LogError("SaveEventLog: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// File layout: an Int32 count followed by that many length-prefixed strings, as
        /// WriteEventLog writes them.
        /// </summary>
        private static List<string> ReadEventLog(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            List<string> events = new List<string>();
            for (int i = 0; i < count; i++)
            {
                events.Add(reader.ReadString());
            }
            return events;
        }

        private static void WriteEventLog(BinaryWriter writer, List<string> events)
        {
            writer.Write(events.Count);
            foreach (var item in events)
            {
                // Null entries are written as empty strings.
                writer.Write(item ?? "");
            }
            writer.Flush();
        }

        /// <summary>
        /// Reads the layout WriteUserProperties produces: an Int32 count, then for each entry the
        /// key, a one-char type tag and the value. An unknown tag throws, and LoadUserProperties
        /// catches it.
        /// </summary>
        private static Dictionary<string, object> ReadUserProperties(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            Dictionary<string, object> properties = new Dictionary<string, object>();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                char kind = reader.ReadChar();
                switch (kind)
                {
                    case 'i':
                        properties[key] = reader.ReadInt32();
                        break;
                    case 'l':
                        properties[key] = reader.ReadInt64();
                        break;
                    case 'f':
                        properties[key] = reader.ReadSingle();
                        break;
                    case 'd':
                        properties[key] = reader.ReadDouble();
                        break;
                    case 'm':
                        properties[key] = reader.ReadDecimal();
                        break;
                    case 's':
                        properties[key] = reader.ReadString();
                        break;
                    default:
                        throw new InvalidDataException("Unknown user property type: " + kind);
                }
            }
            return properties;
        }

        /// <summary>
        /// Only supported types are counted and written, so the count matches the entries. For
        /// example, the double 430003.333 under key a is written as "a", 'd' and eight bytes. Enums
        /// are written under 's' as their ToString text, so they come back as strings.
        /// </summary>
        private static void WriteUserProperties(BinaryWriter writer, Dictionary<string, object> properties)
        {
            List<KeyValuePair<string, object>> storable = new List<KeyValuePair<string, object>>();
            foreach (var pair in properties)
            {
                if (pair.Value is int || pair.Value is long || pair.Value is float || pair.Value is double || pair.Value is decimal || pair.Value is string || pair.Value is Enum)
                {
                    storable.Add(pair);
                }
            }

            writer.Write(storable.Count);
            foreach (var pair in storable)
            {
                writer.Write(pair.Key);
                if (pair.Value is int)
                {
                    writer.Write('i');
                    writer.Write((int)pair.Value);
                }
                else if (pair.Value is long)
                {
                    writer.Write('l');
                    writer.Write((long)pair.Value);
                }
                else if (pair.Value is float)
                {
                    writer.Write('f');
                    writer.Write((float)pair.Value);
                }
                else if (pair.Value is double)
                {
                    writer.Write('d');
                    writer.Write((double)pair.Value);
                }
                else if (pair.Value is decimal)
                {
                    writer.Write('m');
                    writer.Write((decimal)pair.Value);
                }
                else
                {
                    writer.Write('s');
                    writer.Write(pair.Value.ToString());
                }
            }
            writer.Flush();
        }

        /// <summary>
        /// Starts a push when events are waiting, more than PushInterval seconds have passed since
        /// the last push began, and no request is running. With the default of 3, the first push
        /// can start once Time.time passes 3.
        /// </summary>
        void Update()
        {

            if (eventLog.Count > 0 && lastPush < Time.time - settings.PushInterval && !isRequestRunning)
            {
                StartCoroutine(APIRequest());
            }

        }

        /// <summary>
        /// Only the event queue is saved here; user properties are already saved on every change.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                SaveEventLog();
            }
        }

        void OnApplicationQuit()
        {
            SaveEventLog();
        }

        private static void SaveUserProperties()
        {
            try
            {
                using FileStream file = File.Open(Application.persistentDataPath + "/" + USER_PROPERTIES_FILE, FileMode.OpenOrCreate);
                WriteUserProperties(new BinaryWriter(file), userProperties);
                file.Close();
            }
            catch (Exception ex)
            {
                if (settings.LogLevel <= LogLevel.WARNING)
                {
                    Debug.LogError("SaveUserProperties: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// The queue is snapshot, cleared and saved before posting, so events logged during the
        /// request go into a fresh queue. On failure the snapshot is appended after those events,
        /// saved again, and PushInterval grows by one second: waits of 3, 4, 5 seconds with the
        /// default. Any success resets it.
        /// </summary>
        private IEnumerator APIRequest()
        {

            lastPush = Time.time;
            isRequestRunning = true;
            // Joins the stored JSON objects into one array, sent as the form field datas.
            string jsonEvents = "[" + string.Join(",", eventLog.ToArray()) + "]";
            List<string> copyOfEvents = new List<string>(eventLog);
            eventLog.Clear();
            SaveEventLog();

            if (settings.LogLevel <= LogLevel.DEBUG)
            {
                Debug.Log("APIRequest: " + jsonEvents);
            }

            WWWForm form = new WWWForm();
            form.AddField("datas", jsonEvents);

            using (var www = UnityWebRequest.Post(settings.ApiEndpoint + API_VERSION, form))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    if (settings.LogLevel <= LogLevel.INFO)
                    {
                        Debug.LogWarning("API ERROR: " + www.error);
                    }
                    eventLog.AddRange(copyOfEvents);
                    SaveEventLog();
                    settings.PushInterval += 1;
                }
                else
                {
                    settings.PushInterval = initialPushInterval;
                }
            }

            isRequestRunning = false;
        }

        /// <summary>
        /// The dictionary is built fully on the first event and then reused with only type and time
        /// rewritten, so the session, app, OS and device fields are read once. time is milliseconds
        /// since the Unix epoch in UTC.
        /// </summary>
        private static Dictionary<string, object> GetDefaultParameters(string eventName)
        {
            if (defaultParameters != null)
            {
                defaultParameters["type"] = eventName;
                defaultParameters["time"] = (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;

                return defaultParameters;
            }

            defaultParameters = new Dictionary<string, object>();
            defaultParameters["type"] = eventName;
            defaultParameters["time"] = (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
            defaultParameters["sid"] = SESSION_ID;
            defaultParameters["app_id"] = settings.BundleIdentifier;
            defaultParameters["version"] = settings.BundleVersion;
            defaultParameters["os"] = "android";
            defaultParameters["os_version"] = GetAndroidVersion();
            defaultParameters["udid"] = settings.DeviceIdentifier;

            return defaultParameters;
        }

        /// <summary>
        /// Numbers pass through ToString and Double.TryParse into a JSONNumber, so 42 becomes 42.0
        /// and prints as 42, and a failed parse gives 0. Strings and enums become JSONString
        /// values; any other type is skipped, with an error when the level allows.
        /// </summary>
        private static void AddValuesFromDictionaryToJsonObject(JSONObject jSONObject, Dictionary<string, object> parameters)
        {
            foreach (KeyValuePair<string, object> item in parameters)
            {
                if (item.Value is int || item.Value is float || item.Value is double || item.Value is decimal || item.Value is long)
                {
                    double doubleValue = 0;
                    Double.TryParse(item.Value.ToString(), out doubleValue);
                    jSONObject.Add(item.Key, new JSONNumber(doubleValue));
                }
                else if (item.Value is string || item.Value is Enum)
                {
                    jSONObject.Add(item.Key, new JSONString(item.Value.ToString()));
                }
                else if (settings.LogLevel <= LogLevel.ERROR)
                {
                    Debug.LogError("Analytics property : " + item.Key + " has invalid type of: " + item.Value.GetType());
                }
            }
        }


    }
}

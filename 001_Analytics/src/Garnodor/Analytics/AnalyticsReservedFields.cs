namespace Garnodor.Analytics
{
    /// <summary>
    /// The keys the SDK writes itself; Analytics.SetReservedKeywords reads every public static field,
    /// so callers can't set them through LogEvent or SetUserProperty.
    /// </summary>
    public static class AnalyticsReservedFields
    {
        public const string TYPE = "type";
        public const string TIME = "time";
        public const string SESSION_ID = "sid";
        public const string APP_ID = "app_id";
        public const string VERSION = "version";
        public const string OS = "os";
        public const string OS_VERSION = "os_version";
        public const string UDID = "udid";
        public const string USER_ID = "user_id";
        public const string IDFA = "idfa";
    }
}

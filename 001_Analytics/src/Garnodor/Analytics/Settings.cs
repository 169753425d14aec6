/*
 * Configuration shared between the builder and Analytics. PushInterval is in seconds and is raised
 * at runtime after failed posts. InitProperties has no setter, so entries are added to the
 * returned dictionary before Build.
 */
using System.Collections.Generic;

namespace Garnodor.Analytics
{
    public class Settings
    {

        public float PushInterval { get; set; } = 3;
        public string BundleIdentifier { get; set; }
        public string BundleVersion { get; set; }
        public string DeviceIdentifier { get; set; }

        /// <summary>
        /// The collector's address; API_VERSION is appended to it.
        /// </summary>
        public string ApiEndpoint { get; set; } = Analytics.API_ENDPOINT;

        public LogLevel LogLevel { get; set; } = LogLevel.WARNING;
        public List<ABTest> ABTests { get; set; } = new List<ABTest>();

        private Dictionary<string, object> initProperties = new Dictionary<string, object>();
        public Dictionary<string, object> InitProperties
        {
            get
            {
                return this.initProperties;
            }
        }
    }
}

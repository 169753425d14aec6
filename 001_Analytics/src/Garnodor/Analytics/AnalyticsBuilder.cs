/*
 * Fluent setup for Analytics: each setter writes into one Settings object and returns the builder
 * for chaining, and Build passes that object to Analytics.Init.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garnodor.Analytics
{
    public class AnalyticsBuilder
    {

        private Settings settings = new Settings();

        public AnalyticsBuilder SetAbTests(List<ABTest> abTests)
        {
            settings.ABTests = abTests;
            return this;
        }

        public AnalyticsBuilder SetBundleIdentifier(string bundleIdentifier)
        {
            settings.BundleIdentifier = bundleIdentifier;
            return this;
        }

        public AnalyticsBuilder SetLogLevel(LogLevel logLevel)
        {
            settings.LogLevel = logLevel;
            return this;
        }

        public AnalyticsBuilder SetApiEndpoint(string apiEndpoint)
        {
            settings.ApiEndpoint = apiEndpoint;
            return this;
        }

        /// <summary>
        /// Fills a missing bundle id, version and device id from Unity's application and system
        /// info. Settings is handed over by reference, so setters called later on this builder
        /// change the running configuration.
        /// </summary>
        public void Build()
        {

            if (settings.BundleIdentifier == null)
            {
                settings.BundleIdentifier = Application.identifier;
            }

            if (settings.BundleVersion == null)
            {
                settings.BundleVersion = Application.version;
            }

            if (settings.DeviceIdentifier == null)
            {
                settings.DeviceIdentifier = SystemInfo.deviceUniqueIdentifier;
            }

            Analytics.Init(settings);
        }
    }
}

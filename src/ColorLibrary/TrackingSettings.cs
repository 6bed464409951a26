/*
 * Supplies the telemetry base class with the tracking endpoint, app version, opt-in flag,
 * authorization header and identifiers taken from HKLM. The version and the opt-in flag are read
 * once, when the lazily created single instance is built. The tracking id and vendor name are read
 * from the registry again on each call.
 */
namespace ColorLibrary
{
    public class TrackingSettings : TelemetryConfigBase
    {
        private static TrackingSettings instance;

        private readonly System.Version appVersion;

        private readonly bool isAnonymousReportAllowed;

        private TrackingSettings()
        {
            // The version comes from the assembly running this code, which is this library, not
            // necessarily the host executable.
            appVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            // Cached for the instance's lifetime, so a registry change is only seen in a new
            // process.
            isAnonymousReportAllowed = ReadAllowAnonymousReport();
        }

        public static TrackingSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TrackingSettings();
                }

                return instance;
            }
        }

        protected override string TrackingUrl
        {
            get { return "https://api.vendor.example/live/app-manager/v3/fc2/win/tracking"; }
        }

        protected override System.Version AppVersion
        {
            get { return appVersion; }
        }

        protected override bool IsAnonymousReportAllowed
        {
            get { return isAnonymousReportAllowed; }
        }

        protected override string AuthorizationHeader
        {
            get { return "Basic YOUR_CREDENTIALS_HERE"; }
        }

        /// <summary>
        /// Any failure gives false, so reporting stays off unless it is set to something
        /// Convert.ToBoolean accepts as true. A string "True" or a nonzero number gives true. A
        /// null value gives false, and a string "1" throws FormatException and is caught as false.
        /// </summary>
        private static bool ReadAllowAnonymousReport()
        {
            try
            {
                using (var registryKey = Common.WinInterop.Helpers.RegistryHelper.SafeOpenSubKey(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Dratedex\FC2", false))
                {
                    if (registryKey == null)
                    {
                        return false;
                    }

                    return System.Convert.ToBoolean(Common.WinInterop.Helpers.RegistryHelper.SafeGetValue(registryKey, "AllowAnonymousReport", null, Microsoft.Win32.RegistryValueOptions.None));
                }
            }

            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the parent key, not the FC2 subkey. It returns true whenever that key opens, even
        /// if "tid" is missing; a null value becomes an empty string through Convert.ToString.
        /// Unlike ReadAllowAnonymousReport, this method catches no exceptions.
        /// </summary>
        protected override bool TryGetTrackingId(out string trackingId)
        {
            using (var registryKey = Common.WinInterop.Helpers.RegistryHelper.SafeOpenSubKey(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Dratedex", false))
            {
                if (registryKey != null)
                {
                    trackingId = System.Convert.ToString(Common.WinInterop.Helpers.RegistryHelper.SafeGetValue(registryKey, "tid", null, Microsoft.Win32.RegistryValueOptions.None));

                    return true;
                }
            }

            trackingId = null;

            return false;
        }

        /// <summary>
        /// This method always returns true. When the FC2 key cannot be opened, it falls back to a
        /// fixed default name.
        /// </summary>
        protected override bool TryGetVendorName(out string vendorName)
        {
            using (var registryKey = Common.WinInterop.Helpers.RegistryHelper.SafeOpenSubKey(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Dratedex\FC2", false))
            {
                if (registryKey != null)
                {
                    vendorName = System.Convert.ToString(Common.WinInterop.Helpers.RegistryHelper.SafeGetValue(registryKey, "vendor", null, Microsoft.Win32.RegistryValueOptions.None));

                    return true;
                }
            }

            vendorName = "Dratedex";

            return true;
        }
    }
}

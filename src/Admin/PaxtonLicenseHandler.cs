using System;
using System.Collections.ObjectModel;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.License;
using VideoOS.Platform.Messaging;

namespace AccessControl.Admin
{
    /// <summary>
    /// Keeps the plugin's license state in static fields, so Init must run before the query methods
    /// and everything shares one state per process.
    /// </summary>
    internal static class PaxtonLicenseHandler
    {
        // The following objects hold information about the licensed states.
        // The _myServerLicense object is the license that may or may not be activated by receiving a license from the
        // Master Site in an XProtect Corporate system.
        // The _activatedServerLicense holds the license object that was received from the Master Site.
        private static LicenseInformation _myServerLicense;
        private static LicenseInformation _activatedServerLicense;

        // Handle to receiver for license information from the Master Site.
        private static object _regLicenseReceiver;

        /// <summary>
        /// Initialize function of the Paxton license handler.
        /// </summary>
        /// <param name="itemManager"></param>
        internal static void Init(ItemManager itemManager)
        {
            // Register to configuration changed service from management server.
            EnvironmentManager.Instance.EnableConfigurationChangedService = true;

            // Register for notification from the management server for new license information for this plugin.
            _regLicenseReceiver = EnvironmentManager.Instance.RegisterReceiver(NewLicense, new MessageIdFilter(MessageId.System.LicenseChangedIndication));

            // License fields are loaded only in live client mode; in any other mode both stay
            // null, so LicenseInfo reports none and Expired returns false.
            if (EnvironmentManager.Instance.Mode == Mode.ClientLive)
            {
                // If running on a system with license received from Master Site, the _activatedServerLicense field is non-null.
                _activatedServerLicense = EnvironmentManager.Instance.LicenseManager.GetLicense(AccessControlDefinition.AccessControlPluginId, "MIP-PaxtonIntegrationLicense");

                // Load any license previously saved in persistent storage.
                _myServerLicense = EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.GetLicenseInformation(AccessControlDefinition.AccessControlPluginId, "MIP-PaxtonIntegrationLicense");

                // A license already in reserved storage wins over the one from the Master Site,
                // and no new trial is created.
                if (_myServerLicense == null)
                {
                    if (_activatedServerLicense != null)
                    {
                        // This system was connected to Master site and received a license.
                        _myServerLicense = _activatedServerLicense;
                        // Returning here skips saving, so the received license is not written to
                        // reserved storage.
                        return;
                    }
                    // The system was not connected to Master Site. Create a 30 day trial license.
                    _myServerLicense = new LicenseInformation()
                    {
                        // Identify the owner of the license.
                        PluginId = AccessControlDefinition.AccessControlPluginId,
                        // Mark as non-received from Master Site to allow 30 day trial period
                        Counter = 0,
                        // Initial custom data - but can be anything.
                        CustomData = "Here we can add some custom data",

                        // Internal, but must match Master Site setting to allow license update
                        LicenseType = "MIP-PaxtonIntegrationLicense",

                        // The name is mainly for documentation usage.
                        Name = "Paxton Integration License",

                        // Set expiration date
                        Expire = DateTime.UtcNow + TimeSpan.FromDays(30),

                        // The flag to distinguish between trial version of a license vs. a licensed product
                        TrialMode = true,

                        ItemIdentifications = new Collection<LicenseItem>(),
                    };

                    // Save license in persistent storage.
                    EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.SaveLicenseInformation(_myServerLicense);
                }
            }
        }

        /// <summary>
        /// Close function of the Paxton license handler.
        /// </summary>
        internal static void Close()
        {
            // Init always registers the receiver, so this is null only when Close runs without
            // Init.
            if (_regLicenseReceiver != null)
            {
                EnvironmentManager.Instance.UnRegisterReceiver(_regLicenseReceiver);
            }
        }

        internal static Collection<LicenseInformation> GetLicenseInformations()
        {
            // Marks the license as seen by this site before it is handed over; this throws if Init
            // never set _myServerLicense.
            _myServerLicense.Counter = 1; // Set counter to one more than default.
            return new Collection<LicenseInformation>() { _myServerLicense };
        }

        internal static string LicenseInfo()
        {
            if (_myServerLicense == null)
            {
                return string.Format("Site License information: none");
            }

            // Trial is decided by whether a Master Site license was read at Init. NewLicense never
            // updates _activatedServerLicense, so this state stays as Init left it.
            var trialMode = _activatedServerLicense == null;
            // A received license with Counter 0 counts as unlicensed, even though it exists.
            var licenseState = trialMode ? "Trial" : (_activatedServerLicense.Counter == 0 ? "Unlicensed" : "Licensed");
            var lic = trialMode ? _myServerLicense : _activatedServerLicense;
            var validity = "No Expiration date";
            // Year 9999 means no expiration date, so no date is shown.
            if (lic.Expire.Year != 9999)
            {
                if (lic.Expire < DateTime.UtcNow)
                {
                    validity = "Expired " + lic.Expire.ToLongDateString();
                }
                else
                {
                    validity = "Expires " + lic.Expire.ToLongDateString();
                }
            }
            return string.Format("Site License information: {0} - {1}", licenseState, validity );
        }

        internal static bool Expired()
        {
            if (_myServerLicense == null)
            {
                return false;
            }

            var trialMode = _activatedServerLicense == null;
            var license = trialMode ? _myServerLicense : _activatedServerLicense;
            // A dated license expires by time alone, whatever its counter; for example, a trial
            // made at Init expires 30 days later.
            if (license.Expire.Year != 9999)
            {
                return license.Expire < DateTime.UtcNow;
            }
            // An undated license is expired only if its counter is zero or less.
            return license.Counter <= 0;
        }

        /// <summary>
        /// Method used as a receiver to receive license information from the Master site... In this case the plugins license.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="destination"></param>
        /// <param name="sender"></param>
        /// <returns></returns>
        private static object NewLicense(Message message, FQID destination, FQID sender)
        {
            // Check if we received a license from the Master Site...this may happen seconds after connecting to Master site.
            _myServerLicense = EnvironmentManager.Instance.LicenseManager.GetLicense(AccessControlDefinition.AccessControlPluginId, "MIP-PaxtonIntegrationLicense") ??
                               EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.GetLicenseInformation(AccessControlDefinition.AccessControlPluginId, "MIP-PaxtonIntegrationLicense");
            // The incoming message is not read; both stores are queried again, and a Master Site
            // license takes precedence over the stored one.
            return null;
        }
    }
}

/*
 * Tests the plug-in's licence handling against the shared fixture. They cover the trial made on
 * first start, what an expired licence refuses (access events, door commands and door saves), and
 * how a licence without a date depends on its counter. The tests that change the stored licence
 * first read the current one. They store it back in a finally block, so the next test in the
 * collection again sees the trial.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AccessControl.Admin;
using PluginHost;
using VideoOS.Platform;
using VideoOS.Platform.License;
using VideoOS.Platform.Messaging;
using Xunit;

namespace AccessControl.Tests
{
    /// <summary>
    /// Classes in one xUnit collection share the single fixture instance and are not run in
    /// parallel, so the licence swaps here cannot overlap another test's.
    /// </summary>
    [Collection("Plugin")]
    public class LicenseTests
    {
        private const string LicenseType = "MIP-PaxtonIntegrationLicense";
        private readonly PluginFixture _plugin;

        public LicenseTests(PluginFixture plugin)
        {
            _plugin = plugin;
        }

        private static ReservedLicenseManager Reserved
        {
            get { return EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager; }
        }

        /// <summary>
        /// Stores a licence and tells the plug-in that its licence changed.
        /// </summary>
        private static void Store(LicenseInformation licence)
        {
            Reserved.SaveLicenseInformation(licence);
            // The changed-licence message is sent only after the save, so the plug-in is told once
            // the new licence is already stored.
            EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.System.LicenseChangedIndication));
        }

        private static LicenseInformation Licence(DateTime expire, int counter)
        {
            // TrialMode is always true, so only Expire and Counter differ between the licences
            // these tests store.
            return new LicenseInformation
            {
                PluginId = AccessControlDefinition.AccessControlPluginId,
                LicenseType = LicenseType,
                Expire = expire,
                Counter = counter,
                TrialMode = true
            };
        }

        [Fact]
        public void Trial_of_thirty_days_is_made_once_and_kept_across_starts()
        {
            DateTime expire = _plugin.Definition.PluginLicenseRequest.Single().Expire;
            // The 0.1-day window (2.4 hours) allows for the time since the fixture made the
            // request. For example, a trial made one minute earlier has about 29.9993 days left,
            // which is in range.
            Assert.InRange(expire - DateTime.UtcNow, TimeSpan.FromDays(29.9), TimeSpan.FromDays(30));
            // Closing and re-initialising the server item manager acts as a restart; the equal
            // Expire afterwards shows the trial is read back, not made again.
            _plugin.ServerNode.ItemManager.Close();
            _plugin.ServerNode.ItemManager.Init();
            Assert.Equal(expire, _plugin.Definition.PluginLicenseRequest.Single().Expire);
            Assert.StartsWith("Site License information: Trial - Expires", PaxtonLicenseHandler.LicenseInfo());
            Assert.False(PaxtonLicenseHandler.Expired());
        }

        [Fact]
        public void Expired_licence_blocks_door_saves_events_and_commands()
        {
            LicenseInformation trial = Reserved.GetLicenseInformation(AccessControlDefinition.AccessControlPluginId, LicenseType);
            var manager = _plugin.DoorNode.ItemManager;
            try
            {
                Item door = _plugin.AddDoor("Front door", new Item[0]);
                // Expire one day in the past with counter 1 gives an expired licence, even though
                // the counter is non-zero.
                Store(Licence(DateTime.UtcNow.AddDays(-1), 1));
                Assert.True(PaxtonLicenseHandler.Expired());
                Assert.StartsWith("Site License information: Trial - Expired", PaxtonLicenseHandler.LicenseInfo());

                // Taking the log length and event count first lets the later checks look only at
                // what follows.
                int log = _plugin.Log.Length;
                int events = _plugin.Events.Count;
                _plugin.Net2.RaiseAccessEvent(1001, 20);
                // The access event is handled off this thread, so the test waits up to ten seconds
                // for the log line.
                _plugin.Log.WaitFor(log, "PaxtonEventProcessing: License expired");
                HostForm.SendCommand(door, "OPENDOOR");
                // This line is checked without waiting, as the test expects the command to log
                // before SendCommand returns.
                Assert.Contains("TriggerReceiver License expired", _plugin.Log.Since(log));
                Assert.Equal(events, _plugin.Events.Count);

                using (PluginFixture.Show(manager.GenerateDetailUserControl()))
                {
                    manager.FillUserControl(door);
                    // The answer is armed before the save, because the message box would otherwise
                    // block ValidateAndSaveUserControl.
                    var message = Modal.AnswerMessage(DialogResult.OK);
                    Assert.False(manager.ValidateAndSaveUserControl());
                    Assert.Equal("License expired", message());
                }
            }
            finally
            {
                Store(trial);
                _plugin.DeleteDoors();
            }
            // Checked after the finally block, to show that storing the saved trial made the
            // licence valid again.
            Assert.False(PaxtonLicenseHandler.Expired());
        }

        [Fact]
        public void Undated_licence_is_expired_only_without_a_counter()
        {
            LicenseInformation trial = Reserved.GetLicenseInformation(AccessControlDefinition.AccessControlPluginId, LicenseType);
            try
            {
                // DateTime.MaxValue stands for no expiry date: counter 0 makes the licence
                // expired, and counter 1 makes it valid.
                Store(Licence(DateTime.MaxValue, 0));
                Assert.True(PaxtonLicenseHandler.Expired());
                Store(Licence(DateTime.MaxValue, 1));
                Assert.False(PaxtonLicenseHandler.Expired());
                Assert.EndsWith("No Expiration date", PaxtonLicenseHandler.LicenseInfo());
            }
            finally
            {
                Store(trial);
            }
        }
    }
}

/*
 * Drives the access-control background plugin through the shared plugin fixture. Each test takes
 * the fixture's Net2 server down and up, raises access and status events on it, or sends operator
 * commands through the host form. It then checks the plugin's static Disconnected flag, the
 * analytics events and triggers the fixture records, and the log. These are shared across tests,
 * so each test first counts what is there and then looks only at what came after. Most tests
 * delete their doors in finally, so the next one starts with every ACU free.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AccessControl.Background;
using Paxton.Net2.OemClientLibrary;
using PluginHost;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Util;
using Xunit;
using Flags = Paxton.Net2.OemClientLibrary.OemClient.DoorStatusFlags;
using Message = VideoOS.Platform.Messaging.Message;

namespace AccessControl.Tests
{
    [Collection("Plugin")]
    public class BackgroundTests
    {
        /// <summary>
        /// The status of a closed, locked door on an online ACU; the command tests compare a door's
        /// status with it after closing, silencing or ending a lockdown.
        /// </summary>
        private const Flags Closed = Flags.DoorClosed | Flags.DoorLocked | Flags.AcuOnline;
        private readonly PluginFixture _plugin;

        public BackgroundTests(PluginFixture plugin)
        {
            _plugin = plugin;
        }

        /// <summary>
        /// Raises the access event until an analytics event follows, since a door's ACU is
        /// monitored a moment after the door is saved.
        /// </summary>
        private AnalyticsEvent AccessEvent(int serial, short eventType)
        {
            // The count is taken first so that only events arriving after it are read; Single then
            // fails if the one access event produced more than one analytics event.
            int events = _plugin.Events.Count;
            _plugin.Net2.RaiseAccessEvent(serial, eventType);
            Wait.Until(() => _plugin.Events.Count > events);
            return (AnalyticsEvent)_plugin.Since(_plugin.Events, events).Single().Data;
        }

        /// <summary>
        /// Saves a password on the server item and has the Net2 server ask to authenticate again,
        /// until the background plugin has tried once.
        /// </summary>
        private void ReauthenticateWith(Item server, string password)
        {
            // Saving with the configuration-changed service on is what passes the new password to
            // the plugin, which uses it the next time it authenticates.
            server.Properties["PASSWORD"] = password;
            Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId, server);
            int log = _plugin.Log.Length;
            // Dropping the server and bringing it back with true is the sequence the first test
            // uses to get an "Authenticated" line, so it forces a try with the saved password.
            _plugin.Net2.GoDown();
            _plugin.Net2.GoUp(true);
            _plugin.Log.WaitFor(log, "attempt to authenticate");
        }

        /// <summary>
        /// Raises the access event until the plugin, which monitors the ACU a moment after it
        /// connects, raises an alarm.
        /// </summary>
        private void Follows(int serial)
        {
            int events = _plugin.Events.Count;
            // Wait.Until polls this lambda, so each poll raises access event 20 again until one
            // turns into an analytics event; a single raise could come before monitoring has
            // started.
            Wait.Until(() =>
            {
                _plugin.Net2.RaiseAccessEvent(serial, 20);
                return _plugin.Events.Count > events;
            });
        }

        private void Restart()
        {
            // The fixture's Background is replaced, so later tests and the fixture act on the new
            // instance; both callers close the old one first.
            _plugin.Background = new AccessControlBackgroundplugin();
            _plugin.Background.Init();
        }

        [Fact]
        public void Connection_follows_the_net2_server_and_reauthenticates()
        {
            var manager = _plugin.ServerNode.ItemManager;
            try
            {
                _plugin.AddDoor("Front door", new Item[0]);
                // GoDown and GoUp are checked with no wait, so the flag must have changed by the
                // time they return; while it is set, the server item reports Error.
                _plugin.Net2.GoDown();
                Assert.True(AccessControlBackgroundplugin.Disconnected);
                Assert.Equal(OperationalState.Error, manager.GetOperationalState(_plugin.Server));
                _plugin.Net2.GoUp(false);
                Assert.False(AccessControlBackgroundplugin.Disconnected);

                // A second drop, this time asking for authentication, must end in a logged
                // "Authenticated" and a live connection; the access event on 1001, the Front door
                // ACU, shows events flow again.
                int log = _plugin.Log.Length;
                _plugin.Net2.GoDown();
                _plugin.Net2.GoUp(true);
                _plugin.Log.WaitFor(log, "Authenticated");
                Assert.False(AccessControlBackgroundplugin.Disconnected);
                AccessEvent(1001, 20);
            }
            finally
            {
                _plugin.DeleteDoors();
            }
        }

        [Fact]
        public void A_wrong_password_is_retried_until_the_right_one_is_saved()
        {
            var manager = _plugin.ServerNode.ItemManager;
            Item server = _plugin.Server;
            // With the wrong password the plugin stays disconnected; saving the right one is
            // enough for it to reconnect by itself, polled with a limit of 30.
            ReauthenticateWith(server, "wrong");
            Assert.True(AccessControlBackgroundplugin.Disconnected);

            server.Properties["PASSWORD"] = PluginFixture.Password;
            Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId, server);
            Wait.Until(() => !AccessControlBackgroundplugin.Disconnected, 30);
            Assert.Equal(OperationalState.Ok, manager.GetOperationalState(server));
        }

        [Fact]
        public void Close_waits_even_while_retrying_and_a_restarted_plugin_follows_the_saved_doors()
        {
            Item server = _plugin.Server;
            try
            {
                Item door = _plugin.AddDoor("Front door", new Item[0]);
                AccessEvent(1001, 20);
                // The wrong password leaves the worker retrying, which is the state Close must
                // still end.
                ReauthenticateWith(server, "wrong");
                var worker = PluginFixture.Field<Thread>(_plugin.Background, "_asyncWorker");

                // Close runs on its own thread so that a Close that never returns fails the
                // ten-second Join instead of hanging the run; afterwards the worker must be dead
                // and the static client cleared.
                var closing = new Thread(_plugin.Background.Close);
                closing.Start();
                Assert.True(closing.Join(TimeSpan.FromSeconds(10)));
                Assert.False(worker.IsAlive);
                Assert.Null(AccessControlBackgroundplugin.Net2Client);

                // Until the restarted plugin connects it has no client, so a door command is only
                // logged.
                Restart();
                int log = _plugin.Log.Length;
                HostForm.SendCommand(door, "OPENDOOR");
                Assert.Contains("TriggerReceiver no Net2Client", _plugin.Log.Since(log));

                // Hearing first of the server alone, or of a door alone, the restarted plugin
                // connects and follows the doors saved before.
                server.Properties["PASSWORD"] = PluginFixture.Password;
                Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId, server);
                // Follows raises access events on ACU 1001 until an alarm arrives, showing that
                // the plugin connected and follows the door saved before the restart.
                Follows(1001);
                _plugin.Background.Close();
                Restart();
                // This time only the door is saved, so the door change alone must make the new
                // plugin connect.
                Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId, door);
                Follows(1001);
            }
            finally
            {
                // The right password is restored with the configuration-changed service off, so
                // this save is not passed on to the plugin; the service is back on before the
                // doors are deleted.
                server.Properties["PASSWORD"] = PluginFixture.Password;
                EnvironmentManager.Instance.EnableConfigurationChangedService = false;
                Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId, server);
                EnvironmentManager.Instance.EnableConfigurationChangedService = true;
                _plugin.DeleteDoors();
                _plugin.Connect();
            }
        }

        [Fact]
        public void Access_event_raises_an_alarm_on_the_door_and_posts_both_mappings()
        {
            try
            {
                // The Back door ACU is 1002; its one device maps event 92 to the recording event.
                Item door = _plugin.AddDoor("Back door", new Item[] { _plugin.FrontCamera }, "Door forced (92)", "Door forced recording");
                int triggers = _plugin.Triggers.Count;
                AnalyticsEvent alarm = AccessEvent(1002, 20);
                // This door has no mapping for event 20, so the event raises the alarm with the
                // camera as reference but posts no trigger.
                Assert.Equal("Net2 Access permitted - token only (20)", alarm.EventHeader.Message);
                Assert.Equal(door.FQID, alarm.EventHeader.Source.FQID);
                Assert.Equal("Back door", alarm.EventHeader.Name);
                Assert.Equal(new[] { _plugin.FrontCamera.FQID }, alarm.ReferenceList.Select(r => r.FQID));
                Assert.Empty(_plugin.Since(_plugin.Triggers, triggers));

                AccessEvent(1002, 92);
                var posted = _plugin.Since(_plugin.Triggers, triggers);
                // Event 92 is mapped twice, by the door's camera and system-wide, so two triggers
                // are posted.
                Assert.Equal(2, posted.Count);
                // The device's own mapping posts to its event for the device, the system-wide
                // mapping posts to its event from the device.
                var own = posted.Single(t => t.Item2.Equals(_plugin.RecordEvent.FQID));
                Assert.Equal(_plugin.FrontCamera.FQID, own.Item1.RelatedFQID);
                Assert.Null(own.Item3);
                var general = posted.Single(t => t.Item2.Equals(_plugin.AlarmEvent.FQID));
                Assert.Equal(_plugin.FrontCamera.FQID, general.Item3);
            }
            finally
            {
                _plugin.DeleteDoors();
            }
        }

        [Fact]
        public void Door_closed_status_raises_an_alarm_other_statuses_only_refresh_and_unknown_events_are_logged()
        {
            try
            {
                Item door = _plugin.AddDoor("Store room", new Item[0]);
                int events = _plugin.Events.Count;
                bool refreshed = false;
                Action<Item> onStatus = item => refreshed |= item.Equals(door);
                EventServerControl.Instance.StatusChanged += onStatus;
                // An alarm flag on a closed door only refreshes the door's status through
                // StatusChanged; the unchanged event count shows no analytics event. The handler
                // is removed at once so it does not outlive this test.
                _plugin.Net2.RaiseStatusChange(1003, (short)(Closed | Flags.AlarmActive));
                Wait.Until(() => refreshed);
                EventServerControl.Instance.StatusChanged -= onStatus;
                Assert.Equal(events, _plugin.Events.Count);

                _plugin.Net2.RaiseStatusChange(1003, 14);
                Wait.Until(() => _plugin.Events.Count > events);
                Assert.Equal("Net2 Door Closed (14)", ((AnalyticsEvent)_plugin.Since(_plugin.Events, events).Single().Data).EventHeader.Message);

                // A Net2 event that is not shown raises nothing.
                int log = _plugin.Log.Length;
                _plugin.Net2.RaiseAccessEvent(1003, 1);
                _plugin.Net2.RaiseAccessEvent(1003, 999);
                // Waiting for the log line about event 999 relies on event 1, raised just before
                // it, having been handled by then; the count then shows that only the Door Closed
                // event was added.
                _plugin.Log.WaitFor(log, "Net2 event 999 not found");
                Assert.Equal(events + 1, _plugin.Events.Count);

                // A door without devices gets the system-wide events posted without a sender.
                int triggers = _plugin.Triggers.Count;
                // Store room has no devices, so only the system-wide mapping of event 92 fires,
                // with a null sender.
                AccessEvent(1003, 92);
                var posted = _plugin.Since(_plugin.Triggers, triggers).Single();
                Assert.Equal(_plugin.AlarmEvent.FQID, posted.Item2);
                Assert.Null(posted.Item3);
            }
            finally
            {
                _plugin.DeleteDoors();
            }
        }

        [Fact]
        public void Operator_commands_reach_the_net2_server_when_permitted()
        {
            Item server = _plugin.Server;
            try
            {
                Item door = _plugin.AddDoor("Front door", new Item[0]);
                HostForm.SendCommand(door, "OPENDOOR");
                // The door commands act on the Front door ACU, 1001, and its status is read right
                // after each one with no wait.
                Assert.Equal(Flags.DoorOpen | Flags.AcuOnline, _plugin.DoorStatus(1001));
                HostForm.SendCommand(door, "CLOSEDOOR");
                Assert.Equal(Closed, _plugin.DoorStatus(1001));
                _plugin.Net2.RaiseStatusChange(1001, (short)(Closed | Flags.AlarmActive));
                HostForm.SendCommand(door, "SILENCEALARM");
                Assert.Equal(Closed, _plugin.DoorStatus(1001));

                // Server commands also reach ACUs without a door item, which is why lockdown is
                // checked on 1003 and silencing on 1002.
                HostForm.SendCommand(server, "INITIATELOCKDOWN");
                Assert.Equal(Closed | Flags.Lockdown, _plugin.DoorStatus(1003));
                HostForm.SendCommand(server, "ENDLOCKDOWN");
                Assert.Equal(Closed, _plugin.DoorStatus(1003));
                _plugin.Net2.RaiseStatusChange(1002, (short)(Closed | Flags.AlarmActive));
                HostForm.SendCommand(server, "SILENCEALARMS");
                Assert.Equal(Closed, _plugin.DoorStatus(1002));

                int log = _plugin.Log.Length;
                // A door refuses lockdown at the security check, which logs
                // NotAuthorizedMIPException, and the ACU keeps its closed status.
                HostForm.SendCommand(door, "INITIATELOCKDOWN");
                Assert.Contains("NotAuthorizedMIPException", _plugin.Log.Since(log));
                Assert.Equal(Closed, _plugin.DoorStatus(1001));

                // A door on an ACU that the Net2 server does not know, saved without telling
                // the background plugin.
                EnvironmentManager.Instance.EnableConfigurationChangedService = false;
                door.Properties["DOORSERIAL"] = "9999";
                Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId, door);
                EnvironmentManager.Instance.EnableConfigurationChangedService = true;
                // The logged error names 9999, so the command uses the serial from the saved item,
                // although the plugin was not told of the change.
                HostForm.SendCommand(door, "OPENDOOR");
                Assert.Contains("can't Open door 9999. Last error message=ACU 9999 is not known", _plugin.Log.Since(log));
            }
            finally
            {
                // Turned on again here in case an assertion failed while it was off, since later
                // tests need saves to reach the plugin.
                EnvironmentManager.Instance.EnableConfigurationChangedService = true;
                _plugin.DeleteDoors();
            }
        }
    }
}

/*
 * Connects door and server items of this access control plugin to a Net2 server through a shared
 * static OemClient, inside the Event Server service. Configuration-change messages load the server
 * and door settings and swap them into locked fields. A connection thread then creates and
 * authenticates the client and asks it to monitor every known door serial. Client events are
 * queued and handled one at a time by the dequeue handler, which updates door online state and
 * item status and posts trigger commands and analytics events according to per-camera and
 * system-wide event mappings. Trigger commands addressed to server or door items become lockdown,
 * door and alarm-silencing calls on the client. Close unregisters the receivers, disposes the
 * client, waits for the worker thread and closes the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using AccessControl.Admin;
using AccessControl.Classes;
using Paxton.Net2.OemClientLibrary;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Util;

namespace AccessControl.Background
{
    public class AccessControlBackgroundplugin : BackgroundPlugin
    {
        // ReSharper disable once InconsistentNaming
        private readonly Guid _id = new Guid("A9E0CE09-5AF5-49B9-85B6-D36704CBF77D");
        /// <summary>
        /// Guards _doors. PostItDevice, PostItGeneral, PostAlarm, AccessEvent and DoorStatusEvent
        /// all take this lock while walking the list, and it is always the innermost of the locks
        /// they hold.
        /// </summary>
        private readonly object _doorsLockObj = new object();
        /// <summary>
        /// Guards _viewItemConfiguration, the system-wide view configuration that PostItGeneral
        /// reads.
        /// </summary>
        private readonly object _viewItemConfigurationLockObj = new object();
        /// <summary>
        /// Key of the door item property that holds the Net2 device serial as text; DoorSerial
        /// returns it.
        /// </summary>
        private readonly string _doorSerial = AccessControlDefinition.DOOR + AccessControlDefinition.SERIAL;
        /// <summary>
        /// Both Net2 event handlers only enqueue here. All event processing happens in
        /// EventQueueOnDequeueHandler, which Init attaches.
        /// </summary>
        private readonly ReactiveQueue<EventStruct> _eventQueue = new ReactiveQueue<EventStruct>();
        /// <summary>
        /// Guards _maps, which PostItDevice reads and the Maps setter replaces.
        /// </summary>
        private readonly object _mapLockObj = new object();
        /// <summary>
        /// Latest system view configuration returned by LoadSystemConfiguration.
        /// ConfigurationChangedReceiver also uses it to tell whether that half has been loaded yet.
        /// </summary>
        private ViewItemConfiguration _viewItem;
        /// <summary>
        /// Last server item found by LoadSystemConfiguration. The connection worker reads its
        /// server address and password, and status changes are reported against it. Nothing is
        /// applied while it is null.
        /// </summary>
        private Item _paxtonConfigItem;

        /// <summary>
        /// Shared by all instances; it starts true, becomes false after a successful authentication
        /// or a reconnect without re-authentication, and true again on a server disconnect.
        /// </summary>
        public static bool Disconnected { get { return _disconnected; } private set { _disconnected = value; } }
        /// <summary>
        /// The single client shared across instances. ConnectionWorker creates it and
        /// OrderlyDisposeClient disposes it and sets it back to null; command and monitoring code
        /// check it for null first.
        /// </summary>
        public static OemClient Net2Client;

        //Door Online Monitoring
        private const short DoorClosed = 14;
        /// <summary>
        /// Event codes compared with EventStruct.EventType: DoorClosed in DoorStatusEvent, and the
        /// two ACU codes in AccessEvent to set door online state.
        /// </summary>
        private const short AcuNotResponding = 500;
        private const short AcuOnline = 501;

        /// <summary>
        /// The most recently started connection or monitoring thread. Each of those threads clears
        /// it in its finally block only if it still refers to itself.
        /// </summary>
        private Thread _asyncWorker;
        private static bool _disconnected = true;
        private object configRef;
        /// <summary>
        /// Set by Close and read from worker threads between connection attempts and between each
        /// second of the retry wait.
        /// </summary>
        private volatile bool _closing;
        private object msgRef;

        /// <summary>
        /// Selects which monitoring kinds StartAcuMonitoring and StopAcuMonitoring handle. The
        /// values start at 1, and Both means access and status monitoring together.
        /// </summary>
        private enum MonitoringSet { Status = 1, Acu, Both }
        /// <summary>
        /// Maps a door serial to whether access-event monitoring was started for it on the current
        /// client. Entries are added by LoadPaxtonConfig and never removed.
        /// </summary>
        private static readonly Dictionary<int, bool> _monitoredAcu = new Dictionary<int, bool>();
        private static readonly Dictionary<int, bool> _monitoredStatus = new Dictionary<int, bool>();
        /// <summary>
        /// Door serial text mapped to a Hashtable, which in turn maps related-device FQID strings
        /// to that device's parsed view item XmlDocument. Built by LoadDoorConfiguration.
        /// </summary>
        private Hashtable _doorConfiguration;
        /// <summary>
        /// Door items currently in use; replaced as a whole through the Doors setter.
        /// </summary>
        private List<Item> _doors;
        /// <summary>
        /// Applied system-wide configuration whose EventMappingTable drives PostItGeneral; replaced
        /// through the ViewItem setter.
        /// </summary>
        private ViewItemConfiguration _viewItemConfiguration;
        /// <summary>
        /// Online state per door item, written only by ACU online and not-responding events. Doors
        /// without an entry count as online in IsDoorOnline.
        /// </summary>
        private static readonly Dictionary<Item, bool> DoorOnline = new Dictionary<Item, bool>();
        /// <summary>
        /// Applied copy of _doorConfiguration that PostItDevice looks serials up in.
        /// </summary>
        private Hashtable _maps;

        /// <summary>
        /// The order of steps matters. Receivers are unregistered first, so no new configuration
        /// change can start a connection thread. _closing stops a running ConnectionWorker loop.
        /// The client is then disposed, with monitoring stopped and handlers detached, before
        /// waiting on the worker.
        /// </summary>
        public override void Close()
        {
            EnvironmentManager.Instance.EnableConfigurationChangedService = false;
            _closing = true;
            if(configRef != null)
            {
                EnvironmentManager.Instance.UnRegisterReceiver(configRef);
            }
            if (msgRef != null)
            {
                EnvironmentManager.Instance.UnRegisterReceiver(msgRef);
            }
            if (Net2Client != null)
            {
                OrderlyDisposeClient();
            }
            // Copied to a local because the worker's finally block may set the field to null while
            // Close is running.
            Thread worker = _asyncWorker;
            if (worker!=null)
            {
                // A ConnectionWorker notices _closing within about a second. A StartAcuMonitoring
                // thread may still sleep through its retry passes before it ends.
                worker.Join();
            }
            if (Net2Client != null)
            {
                // A client that the connection thread made while Close ran.
                OrderlyDisposeClient();
            }
            // The queue is closed last, after the client handlers that enqueue events have been
            // detached.
            if (_eventQueue != null)
            {
                _eventQueue.Close();
            }
        }

        /// <summary>
        /// The plugin is loaded only in the service environment.
        /// </summary>
        public override List<EnvironmentType> TargetEnvironments { get { return new List<EnvironmentType>(new[] { EnvironmentType.Service  }); } }

        public override Guid Id { get { return _id; } }

        /// <summary>
        /// Registration only. Nothing connects until the first
        /// Server.ConfigurationChangedIndication message for a server or door item reaches
        /// ConfigurationChangedReceiver.
        /// </summary>
        public override void Init()
        {
            Disconnected = true;
            EnvironmentManager.Instance.Log(false, "AccessControlBackgroundplugin Init()", "reading configuration", null);
            // Every TriggerCommand message reaches TriggerReceiver, which ignores destinations
            // that are not configuration items of this plugin.
            msgRef = EnvironmentManager.Instance.RegisterReceiver(TriggerReceiver, new MessageIdFilter(MessageId.Control.TriggerCommand));
            configRef = EnvironmentManager.Instance.RegisterReceiver(ConfigurationChangedReceiver, new MessageIdFilter("Server.ConfigurationChangedIndication"));
            EnvironmentManager.Instance.EnableConfigurationChangedService = true;
            // From here on, events the client enqueues are handled by EventQueueOnDequeueHandler.
            _eventQueue.DequeueHandler += EventQueueOnDequeueHandler;
        }

        public override string Name { get { return "Paxton Integration Background"; } }

        /// <summary>
        /// Runs a command string carried in a TriggerCommand message against the Net2 client. The
        /// destination's kind selects the server commands (lockdown and silencing all doors) or the
        /// door commands (open, close, silence). A command that matches no case does nothing. Every
        /// path returns null, and exceptions are logged rather than thrown.
        /// </summary>
        private object TriggerReceiver(Message message, FQID dest, FQID sender)
        {
            if (dest == null)
            {
                return null;
            }
            var cmd = message.Data as string;
            if (cmd == null)
            {
                return null;
            }

            try
            {
                // Looks the item up using the destination's own kind, so an FQID of any other kind
                // or an unknown id gives null and the message is dropped.
                Item item = GetItem(dest, dest.Kind);
                if (item == null)
                {
                    return null;
                }
                var usr = "";
                // The permission check uses the sender's object id only when the sender is a user;
                // any other sender leaves the empty string.
                if (sender != null && sender.Kind == Kind.User)
                {
                    usr = sender.ObjectIdString;
                }
                if (usr == null)
                {
                    SecurityAccess.CheckPermission(item, cmd);
                }
                else
                {
                    SecurityAccess.CheckPermission(item, cmd, usr);
                }

                // The license and client checks are repeated in each branch, so an expired license
                // or a missing client drops the command before any Net2 call.
                if (dest.Kind == AccessControlDefinition.AccessControlServerKind)
                {
                    if (PaxtonLicenseHandler.Expired())
                    {
                        EnvironmentManager.Instance.Log(true, "PaxtonIntegration", "TriggerReceiver License expired", null);
                        return null;
                    }
                    if (Net2Client == null)
                    {
                        EnvironmentManager.Instance.Log(true, "PaxtonIntegration", "TriggerReceiver no Net2Client", null);
                        return null;
                    }

                    // For the server item, lockdown calls act on the whole Net2 system, and only
                    // their success or the client's last error is logged.
                    switch (cmd)
                    {
                        case AccessControlDefinition.InitiateLockdown:
                            if (Net2Client.InitiateLockdown())
                                EnvironmentManager.Instance.Log(false, "PaxtonIntegration", "TriggerReceiver Initiate lockdown", null);
                            else
                                EnvironmentManager.Instance.Log(true, "PaxtonIntegration", "TriggerReceiver Initiate lockdown" + Net2Client.LastErrorMessage, null);
                            break;
                        case AccessControlDefinition.EndLockdown:
                            if (Net2Client.EndLockdown())
                                EnvironmentManager.Instance.Log(false, "PaxtonIntegration", "TriggerReceiver End lockdown", null);
                            else
                                EnvironmentManager.Instance.Log(true, "PaxtonIntegration", "TriggerReceiver End lockdown" + Net2Client.LastErrorMessage, null);
                            break;
                        case AccessControlDefinition.SilenceAlarms:
                            string val;
                            int doorsCount;
                            // The server item lists its doors as a count in the DOORS property
                            // plus one serial property for each index. For example, DOORS "3" with
                            // DOOR0SERIAL "100", no DOOR1SERIAL and DOOR2SERIAL "x" gives
                            // deviceIds [100]. A missing or unparsable count skips the command
                            // silently.
                            if (item.Properties.TryGetValue(AccessControlDefinition.DOOR + "S", out val) && int.TryParse(val, out doorsCount))
                            {
                                var deviceIds = new List<int>();
                                for (int i = 0; i < doorsCount; i++)
                                {
                                    if (item.Properties.TryGetValue(AccessControlDefinition.DOOR + i + AccessControlDefinition.SERIAL, out val))
                                    {
                                        int deviceId;
                                        if (int.TryParse(val, out deviceId))
                                            deviceIds.Add(deviceId);
                                    }
                                }

                                // All collected serials go in a single call. On success, only the
                                // server item's status is refreshed.
                                if (Net2Client.SilenceAlarm(deviceIds.ToArray()))
                                {
                                    EnvironmentManager.Instance.Log(false, "PaxtonIntegration", "TriggerReceiver Silence alarms", deviceIds.Cast<object>().ToArray());
                                    EventServerControl.Instance.ItemStatusChanged(item);
                                }
                                else
                                    EnvironmentManager.Instance.Log(true, "PaxtonIntegration", "TriggerReceiver Silence alarms", deviceIds.Cast<object>().ToArray());
                            }
                            break;
                    }
                }

                // Door commands need the door's own serial property to parse as an int.
                if (dest.Kind == AccessControlDefinition.AccessControlDoorKind)
                {
                    if (PaxtonLicenseHandler.Expired())
                    {
                        EnvironmentManager.Instance.Log(true, "PaxtonIntegration", "TriggerReceiver License expired", null);
                        return null;
                    }
                    if (Net2Client == null)
                    {
                        EnvironmentManager.Instance.Log(true, "PaxtonIntegration", "TriggerReceiver no Net2Client", null);
                        return null;
                    }

                    int serial;
                    String str;
                    bool parsed = item.Properties.TryGetValue(AccessControlDefinition.DOOR + AccessControlDefinition.SERIAL, out str);
                    // The &= does not short-circuit, so TryParse always runs and assigns serial.
                    // When the property is missing, str is null, TryParse returns false and serial
                    // is 0.
                    parsed &= int.TryParse(str, out serial);
                    if (!(parsed))
                    {
                        // serial is 0 here whenever parsing failed, so the log line shows 0 rather
                        // than the stored text.
                        EnvironmentManager.Instance.Log(true, "PaxtonIntegration", "TriggerReceiver Parse door serial trouble " + serial, null);
                        return null;
                    }
                    // Open and close report failure through the client's LastErrorMessage, with
                    // null shown as an empty string.
                    switch (cmd)
                    {
                        case AccessControlDefinition.OpenDoor:
                            if (Net2Client.OpenDoor(serial))
                                EnvironmentManager.Instance.Log(false, "PaxtonIntegration", "TriggerReceiver Open door " + serial, null);
                            else
                            {
                                var err = String.Format("TriggerReceiver can't {0} door {1}. Last error message={2}", "Open", serial, Net2Client.LastErrorMessage ?? "");
                                EnvironmentManager.Instance.Log(true, "PaxtonIntegration", err, null);
                            }
                            break;
                        case AccessControlDefinition.CloseDoor:
                            if (Net2Client.CloseDoor(serial))
                                EnvironmentManager.Instance.Log(false, "PaxtonIntegration", "TriggerReceiver Close door " + serial, null);
                            else
                            {
                                var err = String.Format("TriggerReceiver can't {0} door {1}. Last error message={2}", "Close", serial, Net2Client.LastErrorMessage ?? "");
                                EnvironmentManager.Instance.Log(true, "PaxtonIntegration", err, null);
                            }
                            break;
                        case AccessControlDefinition.SilenceAlarm:
                            if (Net2Client.SilenceAlarm(new[] { serial }))
                            {
                                EnvironmentManager.Instance.Log(false, "PaxtonIntegration", "TriggerReceiver Silence alarm on " + serial, null);
                                EventServerControl.Instance.ItemStatusChanged(item);
                                // server starts as the door's parent and ends as the last item
                                // from GetItems for the server kind. It stays the parent only when
                                // no server item exists. Both the door and that item get a status
                                // refresh.
                                var server = item.GetParent();
                                var serverItems = GetItems(AccessControlDefinition.AccessControlServerKind);
                                foreach (Item serverItem in serverItems)
                                {
                                    server = serverItem;
                                }
                                EventServerControl.Instance.ItemStatusChanged(server);
                            }
                            else
                            {
                                var err = String.Format("TriggerReceiver can't {0} door {1}. Last error message={2}", "can't Silence alarm on", serial, Net2Client.LastErrorMessage ?? "");
                                EnvironmentManager.Instance.Log(true, "PaxtonIntegration", err, null);
                            }
                            break;
                    }
                }
            }
            catch (NotAuthorizedMIPException mip)
            {
                // Permission failures are logged as errors; other exceptions below are logged
                // without the error flag.
                EnvironmentManager.Instance.Log(true, "PaxtonIntegration", "NotAuthorizedMIPException " + mip.Message, null);
            }
            catch (Exception ex)
            {
                EnvironmentManager.Instance.Log(false, "PaxtonIntegration", "TriggerReceiver " + ex.Message, null);
            }
            return null;
        }

        /// <summary>
        /// Returns this plugin's configuration items of the given kind. Server items are wrapped in
        /// SystemItem, so callers get the same wrapper that GetItem returns for a server FQID.
        /// </summary>
        public static List<Item> GetItems(Guid itemKind)
        {
            List<Item> items = Configuration.Instance.GetItemConfigurations(AccessControlDefinition.AccessControlPluginId, null, itemKind);
            if (itemKind == AccessControlDefinition.AccessControlServerKind)
            {
                List<Item> systemItems = new List<Item>();
                foreach (Item item in items)
                {
                    systemItems.Add(new SystemItem(item));
                }
                return systemItems;
            }
            return items;
        }

        /// <summary>
        /// Single-item counterpart of GetItems. It returns null for an unknown id and wraps a
        /// server item in SystemItem.
        /// </summary>
        private static Item GetItem(FQID fqid, Guid itemKind)
        {
            Item item = Configuration.Instance.GetItemConfiguration(AccessControlDefinition.AccessControlPluginId, itemKind, fqid.ObjectId);
            if (item == null)
            {
                return null;
            }
            if (itemKind == AccessControlDefinition.AccessControlServerKind)
            {
                return new SystemItem(item);
            }
            return item;
        }

        /// <summary>
        /// Builds the system-wide view configuration from the server item's compressed XML
        /// property. When no server item is found, it returns an empty configuration.
        /// </summary>
        private ViewItemConfiguration LoadSystemConfiguration()
        {
            var systemItems = GetItems(AccessControlDefinition.AccessControlServerKind);
            // Only the last server item is kept. With no server items the loop does not run, and
            // _paxtonConfigItem keeps any value set by an earlier call.
            foreach (var item in systemItems)
            {
                _paxtonConfigItem = item;
            }

            if (_paxtonConfigItem != null)
            {
                var viewItemConfigurationString = Compress.InflateXml(_paxtonConfigItem.Properties[AccessControlDefinition.XMLUnadorned]);
                var configData = new XmlDocument();
                // The stored XML has its angle brackets replaced by the XmlLess and XmlMore
                // markers. These are turned back into < and > before parsing, and malformed XML
                // throws from the InnerXml setter.
                configData.InnerXml = viewItemConfigurationString.Replace(ViewItemConfiguration.XmlLess, "<").Replace(ViewItemConfiguration.XmlMore, ">");
                return new ViewItemConfiguration(configData);
            }

            return new ViewItemConfiguration();
        }

        /// <summary>
        /// Builds the serial-to-device-XML table described at _doorConfiguration. Doors without a
        /// serial property are left out. A second door with the same serial text replaces the first
        /// door's entry.
        /// </summary>
        private static Hashtable LoadDoorConfiguration()
        {
            var table = new Hashtable();
            var items = GetItems(AccessControlDefinition.AccessControlDoorKind);
            if (items == null)
                return table;
            foreach (Item item in items)
            {
                var doorSerial = AccessControlDefinition.DOOR + AccessControlDefinition.SERIAL;
                if (item.Properties.ContainsKey(doorSerial))
                {
                    var serial = item.Properties[doorSerial];

                    var cameraCount = 0;
                    if (item.Properties.ContainsKey(AccessControlDefinition.CameraCount))
                    {
                        int.TryParse(item.Properties[AccessControlDefinition.CameraCount], out cameraCount);
                    }
                    var hashtable = new Hashtable();
                    // Camera indexes run from 0 to CameraCount-1. An index missing either its FQID
                    // or its XML property is skipped and the loop goes on, unlike Cameras, which
                    // stops at the first gap. A missing or unparsable count gives an empty inner
                    // table.
                    for (var i = 0; i < cameraCount; i++)
                    {
                        var xmlKey = string.Format(AccessControlDefinition.XMLi, i);
                        var fqidKey = string.Format(AccessControlDefinition.RelatedFQIDi, i);
                        if (item.Properties.ContainsKey(fqidKey) && item.Properties.ContainsKey(xmlKey))
                        {
                            var viewItemConfigurationString = Compress.InflateXml(item.Properties[xmlKey]);
                            var configData = new XmlDocument();
                            configData.InnerXml = viewItemConfigurationString.Replace(ViewItemConfiguration.XmlLess, "<").Replace(ViewItemConfiguration.XmlMore, ">");
                            // ReSharper disable once AssignNullToNotNullAttribute
                            hashtable[item.Properties[fqidKey]] = configData;
                        }
                    }
                    // The key is the serial as stored text, which is what PostItDevice looks up
                    // with currSerial.
                    table[serial] = hashtable;
                }
            }
            return table;
        }

        /// <summary>
        /// Registers every door serial for monitoring, with the flag set to false. Serials that are
        /// already known keep their current flag. A serial that is missing, zero or unparsable is
        /// only logged. The background monitoring start runs only when a client exists and no other
        /// worker thread is recorded; without a client, ConnectionWorker starts it once connected.
        /// </summary>
        private List<Item> LoadPaxtonConfig()
        {
            EnvironmentManager.Instance.Log(false, "LoadPaxtonConfig", "loading", null);
            var doorItems = GetItems(AccessControlDefinition.AccessControlDoorKind);
            foreach (Item item in doorItems)
            {
                var serial = 0;
                var doorSerial = AccessControlDefinition.DOOR + AccessControlDefinition.SERIAL;
                if (item.Properties.ContainsKey(doorSerial))
                {
                    Int32.TryParse(item.Properties[doorSerial], out serial);
                }

                if (serial != 0)
                {
                    if(!_monitoredAcu.ContainsKey(serial)) 
                        _monitoredAcu.Add(serial, false);
                    if(!_monitoredStatus.ContainsKey(serial))
                        _monitoredStatus.Add(serial, false);
                }
                else
                {
                    EnvironmentManager.Instance.Log(true, "LoadPaxtonConfig", "Cannot find property " + doorSerial, null);
                }
            }
            // A monitoring thread started here runs on the existing client for the serials just
            // registered. It is skipped while any other worker thread is recorded in _asyncWorker.
            if (_asyncWorker == null && Net2Client != null)
            {
                _asyncWorker = new Thread(StartAcuMonitoring) { Name = "ACUMonitorStart", IsBackground = true };
                _asyncWorker.Start(MonitoringSet.Both);
            }
            return doorItems;
        }

        /// <summary>
        /// Reloads the half of the configuration that changed, depending on whether the change was
        /// to a server or a door, and a half not loaded since the start. Nothing is applied until a
        /// server item and the system view configuration both exist. After that, maps,
        /// configuration and doors are swapped under their locks. A connection thread is started
        /// if there is no client yet.
        /// </summary>
        private object ConfigurationChangedReceiver(Message message, FQID dest, FQID sender)
        {
            // Only changes tied to an item can be classified, so messages without a RelatedFQID
            // are ignored.
            if (message.RelatedFQID == null)
            {
                return null;
            }

            var kind = message.RelatedFQID.Kind;
            if (kind != AccessControlDefinition.AccessControlServerKind && kind != AccessControlDefinition.AccessControlDoorKind) 
                return null;
            
            // Example: the first message after start is a door change. _viewItem is still null, so
            // the system configuration is loaded as well as the door configuration.
            if (kind == AccessControlDefinition.AccessControlServerKind || _viewItem == null)
            {
                _viewItem = LoadSystemConfiguration();
            }
            if (kind == AccessControlDefinition.AccessControlDoorKind || _doorConfiguration == null)
            {
                _doorConfiguration = LoadDoorConfiguration();
            }

            // Until a server item exists there is no server address or password to connect with,
            // so nothing is applied or started.
            if (_paxtonConfigItem == null) 
                return null;
            
            if (_viewItem == null) 
                return null;
            
            // Each setter takes its own lock. A reader may briefly see new maps with the old
            // doors, but never a list or table that is only half replaced.
            Maps = _doorConfiguration;
            ViewItem = _viewItem;
            Doors = LoadPaxtonConfig();

            // The doors are in place before the thread starts, so its monitoring pass sees every
            // serial that LoadPaxtonConfig registered.
            if (Net2Client == null)
            {
                _asyncWorker = new Thread(ConnectionWorker) { Name = "ConnectionThread", IsBackground = true };
                _asyncWorker.Start();
            }
            
            return null;
        }

        /// <summary>
        /// A door counts as offline only after an ACU not-responding event set its entry to false.
        /// </summary>
        public static bool IsDoorOnline(Item item)
        {
            return !DoorOnline.ContainsKey(item) || DoorOnline[item];
        }

        /// <summary>
        /// Dispatch point for every queued event. With an expired license the event is logged and
        /// dropped.
        /// </summary>
        private void EventQueueOnDequeueHandler(EventStruct item)
        {
            if (PaxtonLicenseHandler.Expired())
            {
                EnvironmentManager.Instance.Log(true, "PaxtonEventProcessing", "License expired", null);
                return;
            }

            // AccessEvent is set by the access-event handler and cleared by the door-status
            // handler.
            if (item.AccessEvent)
            {
                AccessEvent(item);
            }
            else
            {
                DoorStatusEvent(item);
            }
        }

        /// <summary>
        /// ACU online and not-responding events first update the online state of every door whose
        /// serial matches the event address; doors not yet given an ACU are passed over. Every
        /// access event, including those two, then goes to device triggers, general triggers and
        /// alarms.
        /// </summary>
        private void AccessEvent(EventStruct e)
        {
            // The door-matching loops below read _doors under its lock. This lock is released
            // before the Post methods take their own locks again.
            var doorSerial = AccessControlDefinition.DOOR + AccessControlDefinition.SERIAL;
            switch (e.EventType)
            {
                case AcuOnline:
                    lock (_doorsLockObj)
                    {
                        foreach (var item in _doors)
                        {
                            // Serials are compared as text. Address 1234567 becomes "1234567",
                            // which matches a stored "1234567" but not "01234567".
                            if (item.Properties.ContainsKey(doorSerial) && e.Address.ToString() == item.Properties[doorSerial])
                            {
                                DoorOnline[item] = true;
                                EventServerControl.Instance.ItemStatusChanged(item);
                            }
                        }
                    }
                    break;
                case AcuNotResponding:
                    lock (_doorsLockObj)
                    {
                        foreach (var item in _doors)
                        {
                            if (item.Properties.ContainsKey(doorSerial) && e.Address.ToString() == item.Properties[doorSerial])
                            {
                                DoorOnline[item] = false;
                                EventServerControl.Instance.ItemStatusChanged(item);
                            }
                        }
                    }
                    break;
            }

            // Per-device mappings are handled first, then the system-wide mappings, then the
            // analytics alarm. Each one looks up the doors again.
            PostItDevice(e.Address, e.EventType);
            PostItGeneral(e.Address, e.EventType);
            PostAlarm(e.Address, e.EventType);
        }

        /// <summary>
        /// Handles a door status change, whose EventType holds the ACU status flags. Any non-zero
        /// flag value refreshes the status of the server item and of every door. Of the status
        /// values, only DoorClosed then goes on to triggers and alarms.
        /// </summary>
        private void DoorStatusEvent(EventStruct e)
        {
            var status = (OemClient.DoorStatusFlags)e.EventType;
            if (status != 0)
            {
                EventServerControl.Instance.ItemStatusChanged(_paxtonConfigItem);
                lock (_doorsLockObj)
                {
                    foreach (var item in _doors)
                    {
                        EventServerControl.Instance.ItemStatusChanged(item);
                    }
                }
            }

            // Checked a second time, so the status refreshes above still run even when triggers
            // and alarms are blocked by an expired license.
            if (PaxtonLicenseHandler.Expired())
            {
                EnvironmentManager.Instance.Log(true, "PaxtonEventProcessing", "License expired", null);
                return;
            }
            switch (e.EventType)
            {
                case DoorClosed:
                    PostItDevice(e.Address, e.EventType);
                    PostItGeneral(e.Address, e.EventType);
                    PostAlarm(e.Address, e.EventType);
                    break;
            }
        }

        /// <summary>
        /// Copies the event's fields into a value struct and queues it; all further work happens in
        /// the dequeue handler.
        /// </summary>
        private void Net2ClientNet2AccessEvent(object sender, IEventView e)
        {
            EventStruct eventStruct;
            eventStruct.AccessEvent = true;
            eventStruct.Address = e.Address;
            eventStruct.EventType = e.EventType;
            _eventQueue.Enqueue(eventStruct);
        }

        private void Net2ClientNet2DoorStatusChangedEvent(object sender, IEventView e)
        {
            EventStruct eventStruct;
            eventStruct.AccessEvent = false;
            eventStruct.Address = e.Address;
            // For status events the ACU status takes the place of the event type, which
            // DoorStatusEvent casts back to DoorStatusFlags.
            eventStruct.EventType = e.AcuStatus;
            _eventQueue.Enqueue(eventStruct);
        }

        /// <summary>
        /// Precondition: Net2Client is not null. Monitoring is stopped while the client is still
        /// usable; its flags are cleared, so a later StartAcuMonitoring asks for every serial
        /// again. The handlers are then detached before disposal, so a disposed client no longer
        /// feeds the queue.
        /// </summary>
        private void OrderlyDisposeClient()
        {
            StopAcuMonitoring(MonitoringSet.Both);
            Net2Client.Net2ServerDisconnected -= Net2ClientOnNet2ServerDisconnected;
            Net2Client.Net2ServerReconnected -= Net2ClientOnNet2ServerReconnected;
            Net2Client.Net2AccessEvent -= Net2ClientNet2AccessEvent;
            Net2Client.Net2DoorStatusChangedEvent -= Net2ClientNet2DoorStatusChangedEvent;
            Net2Client.Dispose();
            Net2Client = null;
        }
        /// <summary>
        /// setSwitch must be a boxed MonitoringSet, as passed by Thread.Start or a direct call.
        /// Only serials whose flag is false are requested, so calling it again repeats no
        /// monitoring that has already started. Any exception, including one from a null
        /// Net2Client, is logged and ends the attempt.
        /// </summary>
        private void StartAcuMonitoring(object setSwitch)
        {
            try
            {
                MonitoringSet monSet = (MonitoringSet)setSwitch;
                if (monSet == MonitoringSet.Acu || monSet == MonitoringSet.Both)
                {
                    var started = new Dictionary<int, bool>();
                    for (int retries = 0; retries < 5; ++retries)
                    {
                        // This makes up to 5 passes with 5 s between them, about 20 s of waiting
                        // at most. Each pass's successes are recorded in _monitoredAcu at once, so
                        // the next pass asks only for the ACUs still false.
                        started = _monitoredAcu.Where(acu => !acu.Value).Select(acu => new { Res = Net2Client.MonitorAcu(acu.Key), sNo = acu.Key }).ToDictionary(op => op.sNo, op => op.Res);
                        // ToArray forces the lazy Select so that the flag assignments actually
                        // run; the array is thrown away. If every flag was already true, started
                        // is empty and the loop ends on its first pass.
                        started.Where(started_ => started_.Value).Select(started_ => _monitoredAcu[started_.Key] = true).ToArray();

                        if (!started.Any(acu => !acu.Value))
                            break;

                        LogMonitoringState(false, "Re-establishing monitoring failed - Trying again...");
                        System.Threading.Thread.Sleep(5000);
                    }

                    // started holds only the results of the last pass, so this logs when any
                    // serial was still refused after the final attempt.
                    if (started.Any(acu => !acu.Value))
                        LogMonitoringState(true, "Unable to start access monitoring.");
                }

                if (monSet == MonitoringSet.Status || monSet == MonitoringSet.Both)
                {
                    // Status monitoring makes its first attempt outside the retry loop. Example:
                    // serials 10 and 20, where 10 succeeds and 20 fails. The loop first marks 10
                    // as true and then retries only 20, up to 5 more passes 5 s apart.
                    var started = _monitoredStatus.Where(acu => !acu.Value).Select(acu => new { Res = Net2Client.MonitorAcuStatus(acu.Key), sNo = acu.Key }).ToDictionary(op => op.sNo, op => op.Res);
                    if (started.Any(acu => !acu.Value))
                    {
                        for (int retries = 0; retries < 5; ++retries)
                        {
                            // Records the previous pass's successes before asking again, so those
                            // serials are excluded from the next request.
                            started.Where(started_ => started_.Value).Select(started_ => _monitoredStatus[started_.Key] = true).ToArray();
                            started = _monitoredStatus.Where(acu => !acu.Value).Select(acu => new { Res = Net2Client.MonitorAcuStatus(acu.Key), sNo = acu.Key }).ToDictionary(op => op.sNo, op => op.Res);
                            if (!started.Any(acu => !acu.Value))
                                break;

                            LogMonitoringState(false, "Re-establishing monitoring failed - Trying again...");
                            System.Threading.Thread.Sleep(5000);
                        }
                    }

                    // Every serial still refused after the last pass is logged separately.
                    foreach (var started_ in started.Where(acu => !acu.Value))
                    {
                        string mes = string.Format("Could not start status monitoring for {0}", started_.Key);
                        LogMonitoringState(true, mes);
                    }

                    // Records the successes of the final pass, which the loop had not yet saved.
                    started.Where(started_ => started_.Value).Select(started_ => _monitoredStatus[started_.Key] = true).ToArray();
                }
            }
            catch (Exception ex)
            {
                LogMonitoringState(true, ex.Message);
            }
            finally
            {
                // Clearing the reference lets LoadPaxtonConfig start a new monitoring thread and
                // stops Close from joining a finished thread. A worker started since keeps its own.
                if (_asyncWorker == Thread.CurrentThread)
                    _asyncWorker = null;
            }
        }
        /// <summary>
        /// Logs under the StartAcuMonitoring source; err selects error rather than information.
        /// </summary>
        private void LogMonitoringState(bool err, string mes)
        {
            EnvironmentManager.Instance.Log(err, "Paxton StartAcuMonitoring", mes, null);
        }
        /// <summary>
        /// Counterpart of StartAcuMonitoring for serials whose flag is true. Each attempted serial
        /// is set back to false whatever the client's call returned. Exceptions are logged and not
        /// rethrown, so OrderlyDisposeClient goes on to detach and dispose.
        /// </summary>
        private void StopAcuMonitoring(object setSwitch)
        {
            try
            {
                MonitoringSet monSet = (MonitoringSet)setSwitch;
                if (monSet == MonitoringSet.Acu || monSet == MonitoringSet.Both)
                {
                    var stopped = _monitoredAcu.Where(acu => acu.Value).Select(acu => new { Res = Net2Client.StopMonitoringAcu(acu.Key), sNo = acu.Key }).ToDictionary(op => op.sNo, op => op.Res);
                    // ToList forces the lazy Select so that the assignments run.
                    stopped.Select(stopped_ => _monitoredAcu[stopped_.Key] = false).ToList();
                }

                if (monSet == MonitoringSet.Status || monSet == MonitoringSet.Both)
                {
                    var stopped = _monitoredStatus.Where(acu => acu.Value).Select(acu => new { Res = Net2Client.StopMonitoringAcuStatus(acu.Key), sNo = acu.Key }).ToDictionary(op => op.sNo, op => op.Res);
                    foreach (var stopped_ in stopped)
                    {
                        _monitoredStatus[stopped_.Key] = false;
                    }
                }
            }
            catch (Exception ex)
            {
                EnvironmentManager.Instance.Log(true, "Paxton StopAcuMonitoring", ex.Message, null);
            }
        }

        /// <summary>
        /// Connects and authenticates, retrying every 20 s until it succeeds, Close is called or an
        /// exception ends the thread. An existing client is disposed first so that monitoring can be
        /// started afresh on a new client.
        /// </summary>
        private void ConnectionWorker()
        {
            try
            {
                // A client that already exists is disposed before reconnecting. Its stop calls
                // clear the monitoring flags, so StartAcuMonitoring later asks the new client for
                // every serial.
                if (Net2Client != null)
                {
                    var acuMonit = _monitoredAcu.Values.Any(mon => mon);
                    var statusMonit = _monitoredStatus.Values.Any(mon => mon);
                    var monSet = acuMonit && statusMonit ? MonitoringSet.Both : (statusMonit ? MonitoringSet.Acu : MonitoringSet.Status);
                    if (monSet != 0)
                    {
                        EnvironmentManager.Instance.Log(false, "Paxton ConnectionThread", "Orderly disposal of client...Workaround because monitoring is in progress.", null);
                        OrderlyDisposeClient();
                        // The registry value DelayAfterClientDisposal sets the pause in
                        // milliseconds. A missing or unparsable value gives 200 ms.
                        var delayAfterClientDisposalMs = Util.GetRegistryString("DelayAfterClientDisposal");
                        int delayAfterClientDisposal;
                        var ok = int.TryParse(delayAfterClientDisposalMs, out delayAfterClientDisposal);
                        Thread.Sleep(ok ? delayAfterClientDisposal : 200);
                    }
                }

                while (!_closing)
                {
                    if (Net2Client == null)
                    {
                        string serveraddress;
                        // Precondition: _paxtonConfigItem is set, which
                        // ConfigurationChangedReceiver checks before starting this thread. A
                        // missing address property falls back to ServerDefault.
                        if (!_paxtonConfigItem.Properties.TryGetValue(AccessControlDefinition.SERVER, out serveraddress))
                        {
                            serveraddress = AccessControlDefinition.ServerDefault;
                        }

                        // The four handlers are attached only when a new client is made. A client
                        // that survives a failed attempt keeps them, and the next attempt does not
                        // attach them twice.
                        Net2Client = new OemClient(serveraddress, AccessControlDefinition.RemotePort);
                        Net2Client.Net2ServerDisconnected += Net2ClientOnNet2ServerDisconnected;
                        Net2Client.Net2ServerReconnected += Net2ClientOnNet2ServerReconnected;
                        Net2Client.Net2AccessEvent += Net2ClientNet2AccessEvent;
                        Net2Client.Net2DoorStatusChangedEvent += Net2ClientNet2DoorStatusChangedEvent;
                    }
                    string password;
                    // A missing password property authenticates with an empty password.
                    if (!_paxtonConfigItem.Properties.TryGetValue(AccessControlDefinition.PASSWORD, out password))
                        password = "";
                    EnvironmentManager.Instance.Log(false, "Paxton ConnectionThread", "attempt to authenticate", null);

                    // Authentication counts as successful only when the result is non-null and
                    // holds at least one entry.
                    var session = Net2Client.AuthenticateUser(AccessControlDefinition.UserDefaultId, password);
                    if (session != null)
                    {
                        bool authenticated = session.Count > 0;
                        if (authenticated)
                        {
                            Disconnected = false;
                            EventServerControl.Instance.ItemStatusChanged(_paxtonConfigItem);
                            EnvironmentManager.Instance.Log(false, "Paxton ConnectionThread", "Authenticated. Seeing if any devices need monitoring...", null);
                            // Monitoring runs on this same thread before the loop ends, so
                            // _asyncWorker stays set to this thread until the retries are over.
                            StartAcuMonitoring(MonitoringSet.Both);
                            break;
                        }
                    }
                    // Waits 20 seconds, in 1 s steps, before the next attempt; Close ends the
                    // wait and the attempts.
                    for (int i = 1; i <= 20 && !_closing; i++)
                    {
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception ex)
            {
                EnvironmentManager.Instance.Log(true, "Paxton ConnectionThread", ex.Message, null);
            }
            finally
            {
                if (_asyncWorker == Thread.CurrentThread)
                    _asyncWorker = null;
            }
        }


        /// <summary>
        /// When the server asks for re-authentication, a new connection thread replaces the
        /// recorded worker. Because a client exists, that thread disposes it and builds a fresh
        /// one.
        /// </summary>
        private void Net2ClientOnNet2ServerReconnected(object sender, Net2OemReconnectedEventArgs e)
        {
            if (e.ReAuthenticationRequired)
            {
                _asyncWorker = new Thread(ConnectionWorker) { Name = "ConnectionThread", IsBackground = true };
                _asyncWorker.Start();
            }
            else
            {
                // Without re-authentication the existing session and its monitoring stay in place;
                // only the connected state and the server item status are updated.
                Disconnected = false;
                EventServerControl.Instance.ItemStatusChanged(_paxtonConfigItem);
                EnvironmentManager.Instance.Log(false, "Paxton", "Net2ServerReconnected", null);
            }
        }

        /// <summary>
        /// Marks the system as disconnected and refreshes the server item so the change shows in
        /// its status.
        /// </summary>
        private void Net2ClientOnNet2ServerDisconnected(object sender, Net2OemDisconnectedEventArgs e)
        {
            Disconnected = true;
            EventServerControl.Instance.ItemStatusChanged(_paxtonConfigItem);
            EnvironmentManager.Instance.Log(false, "PaxtonNet2ServerDisconnected", "Last known up time " + e.ServerLastKnowUpTime, null);
        }

        /// <summary>
        /// Replaces the door list under _doorsLockObj. With Monitor.Enter(ref lockTaken), the lock
        /// is released only if it was actually acquired.
        /// </summary>
        private List<Item> Doors
        {
            set
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(_doorsLockObj, ref lockTaken);
                    _doors = value;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(_doorsLockObj);
                }
            }
        }

        /// <summary>
        /// Cached key of the door serial property, used in the loops below.
        /// </summary>
        private string DoorSerial { get { return _doorSerial; } }

        /// <summary>
        /// Raises one analytics event for each door that matches the serial, referencing all of
        /// that door's related devices. An event type with no Net2 mapping logs an error and
        /// returns, ending the loop for any further matching doors. Events whose Show flag is false
        /// are logged and not raised.
        /// </summary>
        private void PostAlarm(int serial, short eventType)
        {
            lock (_doorsLockObj)
            {
                foreach (var item in _doors)
                {
                    if (item.Properties.ContainsKey(DoorSerial) && serial.ToString() == item.Properties[DoorSerial])
                    {
                        // The mapping is looked up inside the loop, so it is done once for each
                        // matching door.
                        var eventObject = Panels.EventMapping.GetNet2Event(eventType);
                        if (eventObject == null)
                        {
                            var err = string.Format("Net2 event {0} not found", eventType);
                            EnvironmentManager.Instance.Log(true, "PaxtonAccessEvent", err, null);
                            return;
                        }
                        // The source points to the door item, so the event is attributed to the
                        // door and not to its cameras.
                        var source = new EventSource { FQID = item.FQID, Name = item.Name };
                        // A hidden event only skips this door; later doors with the same serial
                        // are still checked.
                        if (!eventObject.Show)
                        {
                            EnvironmentManager.Instance.Log(false, "PaxtonAccessEvent", "event " + eventObject.Id + " ignored", null);
                            continue;
                        }
                        var message = AccessControlDefinition.Net2EventPrefix + eventObject.Name;
                        // Each event gets a fresh id and local time, with priority 1. Its message
                        // is the Net2 event name after Net2EventPrefix.
                        var eventHeader = new EventHeader { ID = Guid.NewGuid(), Class = "PaxtonDevice", Timestamp = DateTime.Now, Message = message, Name = item.Name, Priority = 1, Source = source };
                        var evtSnapshots = new SnapshotList();
                        var ae = new AnalyticsEvent { ReferenceList = Cameras(item), EventHeader = eventHeader, SnapshotList = evtSnapshots };

                        EnvironmentManager.Instance.Log(false, "PaxtonEventProcessing", "New AnalyticsEvent " + message, null);
                        EnvironmentManager.Instance.SendMessage(
                           new Message(MessageId.Server.NewEventCommand)
                           {
                               Data = ae
                           }
                           );
                        // The door's status is refreshed after the event is sent.
                        EventServerControl.Instance.ItemStatusChanged(item);
                    }
                }
            }
        }

        /// <summary>
        /// Reads RelatedFQID0, RelatedFQID1 and so on up to CameraCount-1, and stops at the first
        /// missing index. With CameraCount "3" and no RelatedFQID1, only index 0 is returned. A
        /// missing or unparsable count gives an empty list.
        /// </summary>
        private static ReferenceList Cameras(Item item)
        {
            var refList = new ReferenceList();

            var cameraCount = 0;
            if (item.Properties.ContainsKey(AccessControlDefinition.CameraCount))
            {
                int.TryParse(item.Properties[AccessControlDefinition.CameraCount], out cameraCount);
            }
            for (var i = 0; i < cameraCount; i++)
            {
                var key = string.Format(AccessControlDefinition.RelatedFQIDi, i);
                if (!item.Properties.ContainsKey(key))
                    break;
                var fgFqid = new FQID(item.Properties[key]);
                refList.Add(new Reference { FQID = fgFqid });
            }

            return refList;
        }

        /// <summary>
        /// Replaces the door-to-device XML table under _mapLockObj, in the same way as the Doors
        /// setter.
        /// </summary>
        private Hashtable Maps
        {
            set
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(_mapLockObj, ref lockTaken);
                    _maps = value;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(_mapLockObj);
                }
            }
        }

        /// <summary>
        /// Triggers the events mapped in each related device's own view configuration. For each
        /// door matching the serial, every related device whose FQID has stored XML is checked for
        /// a mapping of eventType. The command goes out with that device as the related FQID. The
        /// map lock is re-entered inside, which Monitor allows on the same thread.
        /// </summary>
        private void PostItDevice(int serial, short eventType)
        {
            lock (_mapLockObj)
            {
                lock (_doorsLockObj)
                {
                    foreach (var item in _doors)
                    {
                        if (item.Properties.ContainsKey(DoorSerial))
                        {
                            var currSerial = item.Properties[DoorSerial];
                            if (serial.ToString() == currSerial)
                            {
                                lock (_mapLockObj)
                                {
                                    // A door with no entry in the map table is skipped, and the
                                    // remaining doors are still checked.
                                    var table = _maps[currSerial] as Hashtable;
                                    if (table == null) continue;

                                    var cameras = Cameras(item);
                                    foreach (var reference in cameras)
                                    {
                                        var fqid = reference.FQID;
                                        XmlDocument viewItemConfigurationData = null;
                                        // Keys are FQID strings, so each is parsed and compared by
                                        // value. When several keys match, the last one wins.
                                        foreach (var key in table.Keys)
                                        {
                                            if (fqid.Equals(new FQID((string)key)))
                                            {
                                                viewItemConfigurationData = (XmlDocument)table[key];
                                            }
                                        }
                                        if (viewItemConfigurationData != null)
                                        {
                                            var viewItemConfiguration = new ViewItemConfiguration(viewItemConfigurationData);
                                            // The configuration is rebuilt from the XML each time
                                            // an event arrives, so changes swapped in through Maps
                                            // take effect on the next event.
                                            if (HasEventMapping(viewItemConfiguration.EventMappingTable, eventType))
                                            {
                                                var eventFQIDs = ListEvents(viewItemConfiguration.EventMappingTable, eventType);
                                                var msg = new Message(MessageId.Control.TriggerCommand, fqid);
                                                // type is used only in the log text. Kinds other
                                                // than camera, microphone and output are logged as
                                                // "???".
                                                var type = "???";
                                                if (fqid.Kind == Kind.Camera)
                                                {
                                                    type = "Camera";
                                                }
                                                if (fqid.Kind == Kind.Microphone)
                                                {
                                                    type = "Microphone";
                                                }
                                                if (fqid.Kind == Kind.Output)
                                                {
                                                    type = "Output";
                                                }
                                                foreach (var evFqid in eventFQIDs)
                                                {
                                                    EnvironmentManager.Instance.Log(false, "PaxtonEventProcessing", "Posting to " + type, null);

                                                    // One TriggerCommand is posted to each mapped event
                                                    // FQID, carrying the device as the message's related
                                                    // FQID.
                                                    EnvironmentManager.Instance.PostMessage(msg, evFqid);
                                                }
                                            }
                                        }
                                    }
                                }                               
                            }
                        }
                    }
                }
            }
        }

        private ViewItemConfiguration ViewItem
        {
            set
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(_viewItemConfigurationLockObj, ref lockTaken);
                    _viewItemConfiguration = value;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(_viewItemConfigurationLockObj);
                }
            }
        }

        /// <summary>
        /// Triggers the events mapped in the system-wide configuration for eventType. Each door
        /// matching the serial posts them once for each related device, or once without a sender
        /// when it has none. The view lock is held around the doors lock for the whole walk.
        /// </summary>
        private void PostItGeneral(int serial, short eventType)
        {
            lock (_viewItemConfigurationLockObj)
            {
                // No mapping for this event type means nothing is posted for any door.
                if (!HasEventMapping(_viewItemConfiguration.EventMappingTable, eventType)) return;

                var eventFQIDs = ListEvents(_viewItemConfiguration.EventMappingTable, eventType);
                lock (_doorsLockObj)
                {
                    foreach (var item in _doors)
                    {
                        if (item.Properties.ContainsKey(DoorSerial))
                        {
                            var currSerial = item.Properties[DoorSerial];
                            if (serial.ToString() == currSerial)
                            {
                                var cameras = Cameras(item);
                                // A door without related devices still triggers its mapped events,
                                // but with no related FQID or sender.
                                if (!cameras.Any())
                                {
                                    foreach (var eventFqid in eventFQIDs)
                                    {
                                        EnvironmentManager.Instance.Log(false, "PaxtonProcessEvent", "Post without a sender", null);
                                        var msg = new Message(MessageId.Control.TriggerCommand);
                                        EnvironmentManager.Instance.PostMessage(msg, eventFqid);
                                    }
                                    continue;
                                }

                                foreach (var reference in cameras)
                                {
                                    var fqid = reference.FQID;
                                    var msg = new Message(MessageId.Control.TriggerCommand, fqid);
                                    var type = "???";
                                    if (fqid.Kind == Kind.Camera)
                                    {
                                        type = "Camera";
                                    }
                                    if (fqid.Kind == Kind.Microphone)
                                    {
                                        type = "Microphone";
                                    }
                                    if (fqid.Kind == Kind.Output)
                                    {
                                        type = "Output";
                                    }
                                    foreach (var eventFqid in eventFQIDs)
                                    {
                                        EnvironmentManager.Instance.Log(false, "PaxtonProcessEvent", "Posting to " + type, null);
                                        // The device FQID is passed as the sender, and it is also
                                        // the message's related FQID.
                                        EnvironmentManager.Instance.PostMessage(msg, eventFqid, fqid);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when any value in the table is an EventMapping with this event id. Values
        /// of other types are ignored, and a null table gives false.
        /// </summary>
        private static bool HasEventMapping(Hashtable events, int acuStatus)
        {
            if (events == null) return false;

            foreach (var ev in events.Values)
            {
                var eventMapping = ev as EventMapping;
                if (eventMapping != null && eventMapping.EventId == acuStatus)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the event FQID list of the first mapping with this id. Callers call it only
        /// after HasEventMapping returned true for the same table and id, so First finds a match.
        /// </summary>
        private static List<FQID> ListEvents(Hashtable events, int acuStatus)
        {
            return events == null ? null : events.Values.Cast<EventMapping>().Where(eventMapping => eventMapping.EventId == acuStatus).Select(eventMapping => eventMapping.MileEventList).First();
        }
    }
}

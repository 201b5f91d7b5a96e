// Stand-in for the Net2 client library and its server: Net2Server is an in-process Net2 server
// whose ACUs and password the host stand-in seeds, and OemClient talks to it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Paxton.Net2.OemClientLibrary
{
    public interface IEventView
    {
        int Address { get; }
        short EventType { get; }
        short AcuStatus { get; }
    }

    public interface IDoorView
    {
        int Address { get; }
        string Name { get; }
        int StatusFlag { get; }
    }

    public interface IDoors
    {
        DataSet DoorsDataSource { get; }
        IEnumerable<IDoorView> DoorsList();
    }

    public class Net2OemDisconnectedEventArgs : EventArgs
    {
        public DateTime ServerLastKnowUpTime { get; internal set; }
    }

    public class Net2OemReconnectedEventArgs : EventArgs
    {
        public bool ReAuthenticationRequired { get; internal set; }
    }

    /// <summary>
    /// The Net2 server: its ACUs with their door state, the clients connected to it, and what the
    /// host plays on it (events, status changes, a dropped and restored connection).
    /// </summary>
    public class Net2Server
    {
        private static readonly List<Net2Server> Servers = new List<Net2Server>();
        private readonly object _lock = new object();
        private readonly string _password;
        private readonly SortedDictionary<int, Acu> _acus = new SortedDictionary<int, Acu>();
        private readonly List<OemClient> _clients = new List<OemClient>();
        private DateTime _lastUpTime = DateTime.Now;

        public Net2Server(string address, int port, string password)
        {
            Address = address;
            Port = port;
            _password = password;
            Up = true;
            lock (Servers)
            {
                Servers.RemoveAll(s => s.Matches(address, port));
                Servers.Add(this);
            }
        }

        public string Address { get; private set; }
        public int Port { get; private set; }
        public bool Up { get; private set; }

        public void AddAcu(int serial, string name)
        {
            lock (_lock)
            {
                _acus[serial] = new Acu { Name = name, Status = OemClient.DoorStatusFlags.DoorClosed | OemClient.DoorStatusFlags.DoorLocked | OemClient.DoorStatusFlags.AcuOnline };
            }
        }

        internal static Net2Server Find(string address, int port)
        {
            lock (Servers)
            {
                return Servers.FirstOrDefault(s => s.Matches(address, port));
            }
        }

        private bool Matches(string address, int port)
        {
            return string.Equals(Address, address, StringComparison.OrdinalIgnoreCase) && Port == port;
        }

        internal bool CheckPassword(string password)
        {
            return password == _password;
        }

        internal void Connect(OemClient client)
        {
            lock (_lock)
            {
                _clients.Add(client);
            }
        }

        internal void Disconnect(OemClient client)
        {
            lock (_lock)
            {
                _clients.Remove(client);
            }
        }

        /// <summary>
        /// Changes a known ACU's status and tells the clients that monitor its status when it
        /// changed, or always when asked; an unknown serial gives false and the error text.
        /// </summary>
        internal bool Change(int serial, Func<OemClient.DoorStatusFlags, OemClient.DoorStatusFlags> change, out string error, bool tellAlways = false)
        {
            OemClient.DoorStatusFlags before, after;
            lock (_lock)
            {
                Acu acu;
                if (!_acus.TryGetValue(serial, out acu))
                {
                    error = string.Format("ACU {0} is not known", serial);
                    return false;
                }
                before = acu.Status;
                after = acu.Status = change(acu.Status);
            }
            error = null;
            if (after != before || tellAlways)
            {
                foreach (OemClient client in Clients())
                    client.OnStatusChanged(new EventView(serial, 0, (short)after));
            }
            return true;
        }

        internal List<int> Serials()
        {
            lock (_lock)
            {
                return new List<int>(_acus.Keys);
            }
        }

        internal DataSet Doors(IEnumerable<int> serials)
        {
            var table = new DataTable("Doors");
            table.Columns.Add("Address", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("StatusFlag", typeof(int));
            lock (_lock)
            {
                foreach (int serial in serials ?? _acus.Keys)
                    table.Rows.Add(serial, _acus[serial].Name, (int)_acus[serial].Status);
            }
            var data = new DataSet();
            data.Tables.Add(table);
            return data;
        }

        internal bool IsKnown(int serial)
        {
            lock (_lock)
            {
                return _acus.ContainsKey(serial);
            }
        }

        /// <summary>
        /// An access event on an ACU, seen by the clients that monitor it while the server is up.
        /// </summary>
        public void RaiseAccessEvent(int serial, short eventType)
        {
            if (!Up)
                return;
            foreach (OemClient client in Clients())
                client.OnAccessEvent(new EventView(serial, eventType, 0));
        }

        /// <summary>
        /// Sets an ACU's status, which the clients that monitor its status are told of.
        /// </summary>
        public void RaiseStatusChange(int serial, short status)
        {
            string error;
            Change(serial, old => (OemClient.DoorStatusFlags)status, out error, true);
        }

        public void GoDown()
        {
            Up = false;
            foreach (OemClient client in Clients())
                client.OnDisconnected(_lastUpTime);
        }

        public void GoUp(bool reAuthenticationRequired)
        {
            Up = true;
            _lastUpTime = DateTime.Now;
            foreach (OemClient client in Clients())
                client.OnReconnected(reAuthenticationRequired);
        }

        private List<OemClient> Clients()
        {
            lock (_lock)
            {
                return new List<OemClient>(_clients);
            }
        }

        internal class Acu
        {
            public string Name;
            public OemClient.DoorStatusFlags Status;
        }

        private class EventView : IEventView
        {
            public EventView(int address, short eventType, short acuStatus)
            {
                Address = address;
                EventType = eventType;
                AcuStatus = acuStatus;
            }

            public int Address { get; private set; }
            public short EventType { get; private set; }
            public short AcuStatus { get; private set; }
        }
    }

    /// <summary>
    /// A client of the Net2 server at an address and port.
    /// </summary>
    public class OemClient : IDisposable
    {
        /// <summary>
        /// A closed, locked and online door, as each ACU starts, reports 14, the "Door closed"
        /// status.
        /// </summary>
        [Flags]
        public enum DoorStatusFlags
        {
            None = 0,
            DoorOpen = 1,
            DoorClosed = 2,
            DoorLocked = 4,
            AcuOnline = 8,
            AlarmActive = 16,
            Lockdown = 32
        }

        private readonly Net2Server _server;
        private readonly HashSet<int> _monitoredAcus = new HashSet<int>();
        private readonly HashSet<int> _monitoredStatus = new HashSet<int>();
        private bool _authenticated;

        public OemClient(string address, int port)
        {
            // This client only looks up a Net2Server created in the same process for the same
            // address (case ignored) and port. With no match, each later call reports that the
            // server cannot be reached. The library's client talks to a Net2 server over the
            // network.
            _server = Net2Server.Find(address, port);
            if (_server != null)
                _server.Connect(this);
        }

        public event EventHandler<IEventView> Net2AccessEvent;
        public event EventHandler<IEventView> Net2DoorStatusChangedEvent;
        public event EventHandler<Net2OemDisconnectedEventArgs> Net2ServerDisconnected;
        public event EventHandler<Net2OemReconnectedEventArgs> Net2ServerReconnected;

        public string LastErrorMessage { get; private set; }

        /// <summary>
        /// Gives the user's session details; they are empty for a wrong password and null when
        /// the server cannot be reached.
        /// </summary>
        public IDictionary<string, string> AuthenticateUser(int userId, string password)
        {
            if (!Reachable())
                return null;
            var session = new Dictionary<string, string>();
            _authenticated = _server.CheckPassword(password);
            if (_authenticated)
                session["UserId"] = userId.ToString();
            else
                LastErrorMessage = "Authentication failed";
            return session;
        }

        public IDoors ViewDoors()
        {
            return Ready() ? new Doors(_server.Doors(null)) : null;
        }

        public IDoors ViewDoors(int serial)
        {
            if (!Ready())
                return null;
            if (!_server.IsKnown(serial))
            {
                LastErrorMessage = string.Format("ACU {0} is not known", serial);
                return null;
            }
            return new Doors(_server.Doors(new[] { serial }));
        }

        public bool MonitorAcu(int serial)
        {
            return Monitor(_monitoredAcus, serial, true);
        }

        public bool StopMonitoringAcu(int serial)
        {
            return Monitor(_monitoredAcus, serial, false);
        }

        public bool MonitorAcuStatus(int serial)
        {
            return Monitor(_monitoredStatus, serial, true);
        }

        public bool StopMonitoringAcuStatus(int serial)
        {
            return Monitor(_monitoredStatus, serial, false);
        }

        public bool OpenDoor(int serial)
        {
            return Change(serial, status => status & ~(DoorStatusFlags.DoorClosed | DoorStatusFlags.DoorLocked) | DoorStatusFlags.DoorOpen);
        }

        public bool CloseDoor(int serial)
        {
            return Change(serial, status => status & ~DoorStatusFlags.DoorOpen | DoorStatusFlags.DoorClosed | DoorStatusFlags.DoorLocked);
        }

        public bool SilenceAlarm(int[] serials)
        {
            bool ok = Ready();
            foreach (int serial in serials)
                ok &= Change(serial, status => status & ~DoorStatusFlags.AlarmActive);
            return ok;
        }

        public bool InitiateLockdown()
        {
            return ChangeAll(status => status | DoorStatusFlags.Lockdown);
        }

        public bool EndLockdown()
        {
            return ChangeAll(status => status & ~DoorStatusFlags.Lockdown);
        }

        public void Dispose()
        {
            if (_server != null)
                _server.Disconnect(this);
        }

        private bool Reachable()
        {
            if (_server != null && _server.Up)
                return true;
            LastErrorMessage = "Net2 server cannot be reached";
            return false;
        }

        private bool Ready()
        {
            if (!Reachable())
                return false;
            if (!_authenticated)
                LastErrorMessage = "Not authenticated";
            return _authenticated;
        }

        private bool Monitor(HashSet<int> monitored, int serial, bool on)
        {
            if (!Ready())
                return false;
            if (!_server.IsKnown(serial))
            {
                LastErrorMessage = string.Format("ACU {0} is not known", serial);
                return false;
            }
            lock (monitored)
            {
                if (on)
                    monitored.Add(serial);
                else
                    monitored.Remove(serial);
            }
            return true;
        }

        private bool Change(int serial, Func<DoorStatusFlags, DoorStatusFlags> change)
        {
            if (!Ready())
                return false;
            string error;
            bool ok = _server.Change(serial, change, out error);
            if (!ok)
                LastErrorMessage = error;
            return ok;
        }

        private bool ChangeAll(Func<DoorStatusFlags, DoorStatusFlags> change)
        {
            if (!Ready())
                return false;
            string error;
            foreach (int serial in _server.Serials())
                _server.Change(serial, change, out error);
            return true;
        }

        private static bool IsMonitored(HashSet<int> monitored, int serial)
        {
            lock (monitored)
            {
                return monitored.Contains(serial);
            }
        }

        internal void OnAccessEvent(IEventView e)
        {
            var handler = Net2AccessEvent;
            if (handler != null && _authenticated && IsMonitored(_monitoredAcus, e.Address))
                handler(this, e);
        }

        internal void OnStatusChanged(IEventView e)
        {
            var handler = Net2DoorStatusChangedEvent;
            if (handler != null && _authenticated && IsMonitored(_monitoredStatus, e.Address))
                handler(this, e);
        }

        internal void OnDisconnected(DateTime lastUpTime)
        {
            var handler = Net2ServerDisconnected;
            if (handler != null)
                handler(this, new Net2OemDisconnectedEventArgs { ServerLastKnowUpTime = lastUpTime });
        }

        /// <summary>
        /// A session that must authenticate again has lost its monitoring as well.
        /// </summary>
        internal void OnReconnected(bool reAuthenticationRequired)
        {
            if (reAuthenticationRequired)
            {
                _authenticated = false;
                lock (_monitoredAcus)
                    _monitoredAcus.Clear();
                lock (_monitoredStatus)
                    _monitoredStatus.Clear();
            }
            var handler = Net2ServerReconnected;
            if (handler != null)
                handler(this, new Net2OemReconnectedEventArgs { ReAuthenticationRequired = reAuthenticationRequired });
        }

        private class Doors : IDoors
        {
            public Doors(DataSet data)
            {
                DoorsDataSource = data;
            }

            public DataSet DoorsDataSource { get; private set; }

            public IEnumerable<IDoorView> DoorsList()
            {
                return DoorsDataSource.Tables[0].Rows.Cast<DataRow>()
                    .Select(row => (IDoorView)new DoorView((int)row["Address"], (string)row["Name"], (int)row["StatusFlag"]))
                    .ToList();
            }
        }

        private class DoorView : IDoorView
        {
            public DoorView(int address, string name, int statusFlag)
            {
                Address = address;
                Name = name;
                StatusFlag = statusFlag;
            }

            public int Address { get; private set; }
            public string Name { get; private set; }
            public int StatusFlag { get; private set; }
        }
    }
}

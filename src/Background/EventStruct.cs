/*
 * Defines an event record of flag, address and type, and a four-value MonitoringSet enum.
 */
namespace AccessControl.Background
{
    internal struct EventStruct
    {
        internal bool AccessEvent;
        internal int Address;
        internal short EventType;
    }

    internal enum MonitoringSet { None, Acu, Status, Both }
}

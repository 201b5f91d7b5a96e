// Stand-in for the host API's event data: the analytics event that a NewEventCommand carries.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    public class AnalyticsEvent
    {
        public EventHeader EventHeader { get; set; }
        public ReferenceList ReferenceList { get; set; }
        public SnapshotList SnapshotList { get; set; }
    }

    public class EventHeader
    {
        public Guid ID { get; set; }
        public string Class { get; set; }
        public DateTime Timestamp { get; set; }
        public string Message { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
        public EventSource Source { get; set; }
    }

    public class EventSource
    {
        public FQID FQID { get; set; }
        public string Name { get; set; }
    }

    public class Reference
    {
        public FQID FQID { get; set; }
    }

    public class ReferenceList : List<Reference>
    {
    }

    public class SnapshotList : List<byte[]>
    {
    }
}

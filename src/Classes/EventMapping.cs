using System.Collections.Generic;
using VideoOS.Platform;

namespace AccessControl.Classes
{
    /// <summary>
    /// One Net2 event and the video events it is mapped to.
    /// </summary>
    public class EventMapping
    {
        public EventMapping(int eventId, string name, List<FQID> mileEventList)
        {
            EventId = eventId;
            Name = name;
            MileEventList = mileEventList;
        }

        /// <summary>
        /// The key of the mapping table. It is the Net2 event id alone, so a mapping made in an
        /// editor and one read back from XML, whose names differ, share the key.
        /// </summary>
        public int ID
        {
            get { return EventId; }
        }

        public int EventId { get; private set; }

        public string Name { get; private set; }

        public List<FQID> MileEventList { get; set; }
    }
}

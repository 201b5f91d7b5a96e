// Stand-in for the host API's event server control: tells the host that an item's status changed.
using System;

namespace VideoOS.Platform.Util
{
    public class EventServerControl
    {
        private static readonly EventServerControl _instance = new EventServerControl();

        public static EventServerControl Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The host listens here to refresh the item's status.
        /// </summary>
        public event Action<Item> StatusChanged;

        public void ItemStatusChanged(Item item)
        {
            var handler = StatusChanged;
            if (handler != null && item != null)
                handler(item);
        }
    }
}

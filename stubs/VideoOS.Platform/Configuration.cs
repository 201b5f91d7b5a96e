// Stand-in for the host API's configuration store: plug-in items kept in memory per plug-in id with
// their parent, change indications on save and delete, and the host's own items for lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    public enum ItemHierarchy { SystemDefined }

    public class Configuration
    {
        private static readonly Configuration _instance = new Configuration();
        private readonly object _lock = new object();
        private readonly List<StoredItem> _stored = new List<StoredItem>();
        private readonly List<Item> _systemItems = new List<Item>();

        public static Configuration Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The host's own servers with their devices and events, which the host stand-in adds.
        /// </summary>
        public void AddSystemItem(Item server)
        {
            lock (_lock)
            {
                _systemItems.Add(server);
            }
        }

        public List<Item> GetItems(ItemHierarchy hierarchy)
        {
            lock (_lock)
            {
                return new List<Item>(_systemItems);
            }
        }

        /// <summary>
        /// Finds a host item anywhere in the host's tree, or else a stored plug-in item.
        /// </summary>
        public Item GetItem(FQID fqid)
        {
            Item found = Find(GetItems(ItemHierarchy.SystemDefined), fqid);
            if (found != null)
                return found;
            lock (_lock)
            {
                StoredItem stored = _stored.FirstOrDefault(s => s.FQID.Equals(fqid));
                return stored == null ? null : stored.Copy();
            }
        }

        private static Item Find(IEnumerable<Item> items, FQID fqid)
        {
            foreach (Item item in items)
            {
                if (item.FQID.Equals(fqid))
                    return item;
                Item child = Find(item.GetChildren(), fqid);
                if (child != null)
                    return child;
            }
            return null;
        }

        public void SaveItemConfiguration(Guid pluginId, Item item)
        {
            lock (_lock)
            {
                StoredItem old = _stored.FirstOrDefault(s => s.PluginId == pluginId && s.FQID.Equals(item.FQID));
                Item parent = item.GetParent();
                FQID parentFqid = parent != null ? parent.FQID : (old != null ? old.ParentFQID : null);
                var stored = new StoredItem(this, pluginId, item.FQID, item.Name, parentFqid);
                foreach (KeyValuePair<string, string> property in item.Properties)
                    stored.Properties[property.Key] = property.Value;
                if (old != null)
                    _stored[_stored.IndexOf(old)] = stored;
                else
                    _stored.Add(stored);
            }
            SendChanged(item);
        }

        public void DeleteItemConfiguration(Guid pluginId, Item item)
        {
            lock (_lock)
            {
                _stored.RemoveAll(s => s.PluginId == pluginId && s.FQID.Equals(item.FQID));
            }
            SendChanged(item);
        }

        /// <summary>
        /// Items of the kind; a null parent gives them under any parent.
        /// </summary>
        public List<Item> GetItemConfigurations(Guid pluginId, Item parent, Guid kind)
        {
            lock (_lock)
            {
                return _stored.Where(s => s.PluginId == pluginId && s.FQID.Kind == kind &&
                                          (parent == null || parent.FQID.Equals(s.ParentFQID)))
                              .Select(s => (Item)s.Copy()).ToList();
            }
        }

        public Item GetItemConfiguration(Guid pluginId, Guid kind, Guid objectId)
        {
            lock (_lock)
            {
                StoredItem stored = _stored.FirstOrDefault(s => s.PluginId == pluginId && s.FQID.Kind == kind && s.FQID.ObjectId == objectId);
                return stored == null ? null : stored.Copy();
            }
        }

        private static void SendChanged(Item item)
        {
            if (EnvironmentManager.Instance.EnableConfigurationChangedService)
            {
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.ConfigurationChangedIndication, item.FQID));
            }
        }

        private StoredItem FindStored(FQID fqid)
        {
            lock (_lock)
            {
                return _stored.FirstOrDefault(s => s.FQID.Equals(fqid));
            }
        }

        /// <summary>
        /// A saved item; each read hands out a copy that finds its parent in the store.
        /// </summary>
        private class StoredItem : Item
        {
            private readonly Configuration _store;

            public StoredItem(Configuration store, Guid pluginId, FQID fqid, string name, FQID parentFqid)
                : base(fqid, name)
            {
                _store = store;
                PluginId = pluginId;
                ParentFQID = parentFqid;
            }

            public Guid PluginId { get; private set; }
            public FQID ParentFQID { get; private set; }

            public StoredItem Copy()
            {
                var copy = new StoredItem(_store, PluginId, FQID, Name, ParentFQID);
                foreach (KeyValuePair<string, string> property in Properties)
                    copy.Properties[property.Key] = property.Value;
                return copy;
            }

            public override Item GetParent()
            {
                StoredItem parent = ParentFQID == null ? null : _store.FindStored(ParentFQID);
                return parent == null ? null : parent.Copy();
            }
        }
    }
}

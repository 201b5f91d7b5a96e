/*
 * Wraps a stored Net2 server item as a new Item with the same FQID, name and properties, marked as
 * having related items and children. GetChildren builds the child list anew on each call: first
 * the door items stored under this server, each wrapped as a DoorItem whose parent is this item,
 * then one MapAlarmContextMenuItem per map alarm menu entry.
 */
using System.Collections.Generic;
using VideoOS.Platform;

namespace AccessControl.Admin
{
    /// <summary>
    /// A Net2 server item whose children are its doors and the map alarm menu entries.
    /// </summary>
    public class SystemItem : Item
    {
        public SystemItem(Item item)
            : base(item.FQID, item.Name)
        {
            foreach (var property in item.Properties)
            {
                Properties[property.Key] = property.Value;
            }
            _hasRelated = HasRelated.Yes;
            _anyChildren = HasChildren.Yes;
        }

        public override List<Item> GetChildren()
        {
            var children = new List<Item>();
            // Doors are looked up in the plug-in's configuration with this item as parent, so only
            // this server's doors are listed.
            foreach (Item door in Configuration.Instance.GetItemConfigurations(AccessControlDefinition.AccessControlPluginId, this, AccessControlDefinition.AccessControlDoorKind))
            {
                children.Add(new DoorItem(door, this));
            }
            foreach (MapAlarmContextMenu menu in AccessControlDefinition.MapAlarmContextMenuList)
            {
                children.Add(new MapAlarmContextMenuItem(FQID.ServerId, FQID.ObjectId, menu.Command, menu.DisplayText, this));
            }
            return children;
        }
    }
}

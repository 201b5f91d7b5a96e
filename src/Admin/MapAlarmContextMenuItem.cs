/*
 * Defines a non-folder trigger-event item that flags itself as having related items and children,
 * and hands back the parent given at construction.
 */
using System;
using VideoOS.Platform;

namespace AccessControl.Admin
{
    public class MapAlarmContextMenuItem : Item
    {
        private readonly Item _parentItem;

        public MapAlarmContextMenuItem(ServerId serverId, Guid parentId, string objectIdString, string name, Item parentItem)
            : base(serverId, parentId, objectIdString, name, FolderType.No, Kind.TriggerEvent)
        {
            _parentItem = parentItem;
            _hasRelated = HasRelated.Yes;
            _anyChildren = HasChildren.Yes;
        }

        public override Item GetParent()
        {
            // Returns the stored reference without any lookup, so it is null if the constructor
            // received null.
            return _parentItem;
        }
    }
}

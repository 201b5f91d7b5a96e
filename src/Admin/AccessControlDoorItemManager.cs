/*
 * Manages door items that sit under an access control server item in the admin tree: it works out
 * which doors on the server are still free, fills and reads the detail user control, and stores,
 * registers and deletes door configurations through Configuration.Instance and SecurityAccess.
 * MapDoorNames rebuilds the shared _doorNames, _doorSerials and _systemItem fields, and
 * FillUserControl, IsContextMenuValid and CreateItem read its results straight after calling it.
 * GenerateDetailUserControl must run before ClearUserControl or ValidateAndSaveUserControl, since
 * those use _userControl without a null check. Status details come from the Net2 client as an XML
 * list of door status flags.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Util;
using System;
using VideoOS.Platform.Admin;

namespace AccessControl.Admin
{
    internal class AccessControlDoorItemManager : ItemManager
    {
        /// <summary>
        /// Replaced by each GenerateDetailUserControl call; GetItemName, SetItemName and CreateItem
        /// check it for null, the other methods do not.
        /// </summary>
        private AccessControlUserControl _userControl;
        /// <summary>
        /// Kind of the door items; FillUserControl, validation, creation and every configuration
        /// query compare against or filter by it.
        /// </summary>
        private readonly Guid _kind;
        private readonly Guid _parentKind;
        /// <summary>
        /// Parallel to _doorSerials: entry i of each describes the same door, and both are cleared
        /// and refilled on every MapDoorNames call.
        /// </summary>
        private readonly List<string> _doorNames = new List<string>();
        private readonly List<string> _doorSerials = new List<string>();
        /// <summary>
        /// Server item last chosen by MapDoorNames or GetDoors; later calls overwrite it, and
        /// FillUserControl passes it to the control.
        /// </summary>
        private Item _systemItem;

        public AccessControlDoorItemManager(Guid kind, Guid parentKind)
        {
            _kind = kind;
            _parentKind = parentKind;
        }

        public override UserControl GenerateDetailUserControl()
        {
            _userControl = new AccessControlUserControl();
            // Each call makes a new control and hooks the handler to it, so only the latest
            // control drives this manager.
            _userControl.ConfigurationChangedByUser += ConfigurationChangedByUserHandler;
            return _userControl;
        }

        /// <summary>
        /// Returns -1 when no server item can be found, otherwise the number of doors offered.
        /// Serial is "0" unless the current item has a stored door serial.
        /// </summary>
        private int MapDoorNames(out string serial, Item current, Item parent)
        {
            _doorNames.Clear();
            _doorSerials.Clear();
            serial = "0";

            string serialKey = AccessControlDefinition.DOOR + AccessControlDefinition.SERIAL;

            // Picks the server from the current item's parent, then the given parent, then the
            // last item the background plugin returns; with an empty list _systemItem keeps its
            // earlier value.
            if (current != null && current.GetParent() != null)
            {
                _systemItem = current.GetParent();
                if (current.Properties.ContainsKey(serialKey))
                {
                    serial = CurrentItem.Properties[serialKey];
                }
            }
            else if (parent != null)
            {
                _systemItem = parent;
            }
            else
            {
                List<Item> systemItems = AccessControl.Background.AccessControlBackgroundplugin.GetItems(AccessControlDefinition.AccessControlServerKind);
                foreach (Item systemItem in systemItems)
                {
                    _systemItem = systemItem;
                }
            }

            if (_systemItem != null)
            {
                // Gathers serials already taken by configured door children, skipping map alarm
                // menu entries, so one physical door is not configured twice.
                List<Item> doors = _systemItem.GetChildren();
                var occupiedDoorSerials = new List<string>();
                foreach (Item doorItem in doors)
                {
                    if (doorItem is MapAlarmContextMenuItem)
                        continue;

                    if (doorItem.Properties.ContainsKey(serialKey))
                    {
                        occupiedDoorSerials.Add(doorItem.Properties[serialKey]);
                    }
                }

                // The server stores a door count plus per-door keys DOOR + n and DOOR + n +
                // SERIAL; the loop stops at the first missing key. Example: count 3 with serials
                // A, B, C, B already taken and serial "0" gives the lists [A, C] and a result of
                // 2.
                string countKey = AccessControlDefinition.DOOR + "S";
                if (_systemItem.Properties.ContainsKey(countKey))
                {
                    int count;
                    if (int.TryParse(_systemItem.Properties[countKey], out count))
                    {
                        for (int n = 0; n < count; n++)
                        {
                            string nameKey = AccessControlDefinition.DOOR + n;
                            if (!_systemItem.Properties.ContainsKey(nameKey))
                                break;
                            string lookupKey = nameKey + AccessControlDefinition.SERIAL;
                            if (! _systemItem.Properties.ContainsKey(lookupKey))
                                break;
                            string lookup = _systemItem.Properties[lookupKey];
                            // A door being edited keeps its own serial in the list even though it
                            // counts as taken.
                            if (lookup == serial || !occupiedDoorSerials.Contains(lookup))
                            {
                                _doorNames.Add(_systemItem.Properties[nameKey]);
                                _doorSerials.Add(lookup);
                            }
                        }
                    }
                }
            }
            else
            {
                return -1;
            }
            return _doorNames.Count;
        }

        public override void ClearUserControl()
        {
            CurrentItem = null;
            _userControl.ClearContent();
        }

        public override void FillUserControl(Item item)
        {
            // Items of another kind leave the previous CurrentItem in place, and the lists below
            // are built for that item.
            if (item.FQID.Kind == _kind)
                CurrentItem = item;

            string serial;
            MapDoorNames(out serial, CurrentItem, null);

            _userControl.FillList(_doorNames, _doorSerials, serial);

            _userControl.FillContent(CurrentItem, _systemItem);
        }

        public override bool IsContextMenuValid(string command)
        {
            string serial;
            switch (command)
            {
                case "ADD":
                    // ADD is enabled only when at least one free door exists; the -1 "no server"
                    // result also disables it.
                    return MapDoorNames(out serial, null, null) > 0;
                case "DELETE":
                    // Counts configured doors under every parent, not just the selected one.
                    return GetItems().Count > 0;
                case "RENAME":
                    return false;

                default:
                    return false;
            }
        }

        public override string GetItemName()
        {
            return _userControl != null ? _userControl.DisplayName : "";
        }

        public override void SetItemName(string name)
        {
            if (_userControl != null)
                _userControl.DisplayName = name;
        }

        public override bool ValidateAndSaveUserControl()
        {
            // The license check comes first, so nothing is saved after expiry.
            if (PaxtonLicenseHandler.Expired())
            {
                MessageBox.Show("License expired");
                return false;
            }
            // With no current item there is nothing to save and validation passes.
            if (CurrentItem != null)
            {
                if (_userControl.DisplayName == "")
                {
                    MessageBox.Show("Select a door");
                    _userControl.doorComboBox.Focus();
                    return false;
                }
                if (CurrentItem.FQID.Kind != _kind)
                {
                    MessageBox.Show("Door data is not consistent. Contact support!");
                    return false;
                }

                // Copies the control's values into the item before it is persisted.
                _userControl.UpdateItem(CurrentItem);
                Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId,
                    CurrentItem);
            }
            return true;
        }

        public override Item CreateItem(Item parentItem, FQID suggestedFQID)
        {
            string serial;
            // The parent item decides which server's free doors are counted; both 0 and -1 stop
            // creation.
            int num = MapDoorNames(out serial, null, parentItem);
            if (num <= 0)
            {
                MessageBox.Show("No free Access Control Units found. Try to refresh ACUs!", "No Doors",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }            

            suggestedFQID.ObjectIdString = "";
            // The first free door's name becomes the new item's name.
            CurrentItem = new DoorItem(suggestedFQID, _doorNames.Count == 0 ? "" : _doorNames[0], parentItem);
            if (CurrentItem.FQID.Kind != _kind)
            {
                MessageBox.Show("Door data is not consistent. Contact support!");
                return null;
            }

            if (_userControl != null)
            {
                _userControl.FillContent(CurrentItem, null);
            }

            // The configuration is saved before the item is registered with SecurityAccess.
            Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId,
                CurrentItem);
            SecurityAccess.RegisterItem(CurrentItem);
            return CurrentItem;
        }

        public override void DeleteItem(Item item)
        {
            if (item != null)
            {
                // Removes the stored configuration and then the security registration; a null item
                // is ignored.
                Configuration.Instance.DeleteItemConfiguration(AccessControlDefinition.AccessControlPluginId, item);
                SecurityAccess.UnregisterItem(item);
            }
        }

        public override List<Item> GetItems()
        {
            // A null parent returns door configurations of this kind under all parents.
            List<Item> items = Configuration.Instance.GetItemConfigurations(AccessControlDefinition.AccessControlPluginId, null, _kind);
            return items;
        }

        public override List<Item> GetItems(Item parentItem)
        {
            List<Item> items = Configuration.Instance.GetItemConfigurations(AccessControlDefinition.AccessControlPluginId, parentItem, _kind);
            var pItems = new List<Item>();
            foreach (Item item in items)
            {
                // Wraps each stored configuration in a DoorItem bound to the given parent.
                pItems.Add(new DoorItem(item, parentItem));
            }
            return pItems;
        }

        public override Item GetItem(FQID fqid)
        {
            Item item = Configuration.Instance.GetItemConfiguration(AccessControlDefinition.AccessControlPluginId, _kind, fqid.ObjectId);
            return item;
        }

        public override string GetItemStatusDetails(Item item, string language)
        {
            // Returns null when the Net2 client is unavailable or no door view comes back;
            // otherwise only the first door view is reported.
            var stat = GetDoors(item);
            if (stat == null)
                return null;
            foreach (Paxton.Net2.OemClientLibrary.IDoorView dataRow in stat.DoorsList())
            {
                var statusCode = (Paxton.Net2.OemClientLibrary.OemClient.DoorStatusFlags)dataRow.StatusFlag;
                // The data source is disposed on both paths, before returning the details or null.
                stat.DoorsDataSource.Dispose();

                return AcuDetails(statusCode);
            }
            stat.DoorsDataSource.Dispose();
            return null;
        }

        private Paxton.Net2.OemClientLibrary.IDoors GetDoors(Item item)
        {
            // The parent is kept only when it is a DoorItem; otherwise the last server item from
            // the background plugin is used.
            _systemItem = item.GetParent();
            if (! (_systemItem is DoorItem))
            {
                List<Item> systemItems = AccessControl.Background.AccessControlBackgroundplugin.GetItems(AccessControlDefinition.AccessControlServerKind);
                foreach (Item systemItem in systemItems)
                {
                    _systemItem = systemItem;
                }
            }

            if (_systemItem == null)
                return null;

            try
            {
                if (AccessControl.Background.AccessControlBackgroundplugin.Net2Client != null)
                {
                    // A missing or unparsable door serial leaves 0, which is passed to ViewDoors
                    // as is.
                    int serial = 0;
                    string serialKey = AccessControlDefinition.DOOR + AccessControlDefinition.SERIAL;
                    if (item.Properties.ContainsKey(serialKey))
                    {
                        int.TryParse(item.Properties[serialKey], out serial);
                    }
                    return AccessControl.Background.AccessControlBackgroundplugin.Net2Client.ViewDoors(serial);
                }
            }
            catch (Exception e)
            {
                // Client failures are logged and turned into a null result instead of being
                // thrown.
                EnvironmentManager.Instance.Log(true, "GetDoors", "Cannot access Net2 client " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Builds a details element with one detail per nonzero status flag, each holding 1 when
        /// all of that value's bits are set in stat and 0 otherwise.
        /// </summary>
        private static string AcuDetails(Paxton.Net2.OemClientLibrary.OemClient.DoorStatusFlags stat)
        {
            var stream = new System.IO.MemoryStream(256);

            // A null encoding makes XmlTextWriter write UTF-8, which matches the UTF8 decoding at
            // the end.
            var writer = new System.Xml.XmlTextWriter(stream, null) { Formatting = System.Xml.Formatting.None };

            writer.WriteStartDocument();
            writer.WriteStartElement("details");
            writer.WriteAttributeString("language", "en-US");

            foreach (Paxton.Net2.OemClientLibrary.OemClient.DoorStatusFlags status in
                Enum.GetValues(typeof (Paxton.Net2.OemClientLibrary.OemClient.DoorStatusFlags)))
            {
                // The zero value is skipped because stat & 0 equals 0 for any stat, so it would
                // always read as set.
                if (status == 0)
                    continue;
                writer.WriteStartElement("detail");
                writer.WriteAttributeString("detailname", status.ToString());
                writer.WriteStartElement("detail_integer");
                // Example: if stat holds bits 1 and 4, a flag of 4 gives 1, a flag of 2 gives 0,
                // and a combined value of 5 gives 1.
                var set = (stat & status) == status;
                writer.WriteString(set ? "1" : "0");
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();

            // Closing flushes the writer's buffered output into the stream before its bytes are
            // read.
            writer.Close();
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        public override OperationalState GetOperationalState(Item item)
        {
            // Online state comes from the background plugin; any door it reports offline shows as
            // Error.
            if (!AccessControl.Background.AccessControlBackgroundplugin.IsDoorOnline(item))
            {
                return OperationalState.Error;
            }
            return OperationalState.Ok;
        }

        public override Collection<string> GetKnownEventTypes()
        {
            // Event types are the Net2 alarm names mapped with the plugin's Net2 event prefix.
            return AccessControl.Panels.EventMapping.GetNet2Alarms(AccessControlDefinition.Net2EventPrefix);
        }
    }
}

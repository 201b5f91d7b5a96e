/*
 * Item manager for Net2 server items: it creates, saves, deletes and lists them in the plug-in's
 * stored configuration and edits them through one PaxtonSystemUserControl.
 * GenerateDetailUserControl creates that control and forwards its change event; FillUserControl
 * then makes the item CurrentItem and shows it, and ValidateAndSaveUserControl writes the
 * control's content back into CurrentItem before saving it. The server list comes from the
 * background plugin. Its connection flag sets the state of every server item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;

namespace AccessControl.Admin
{
    /// <summary>
    /// Item manager of the Net2 server kind. The server item holds the Net2 address and password,
    /// the doors found on the Net2 server and the system-wide event mapping.
    /// </summary>
    internal class PaxtonSystemManager : ItemManager
    {
        /// <summary>
        /// Created by GenerateDetailUserControl. ClearUserControl, FillUserControl and
        /// ValidateAndSaveUserControl use it without a null check, so that call must come first;
        /// only CreateItem allows it to be null.
        /// </summary>
        private PaxtonSystemUserControl _userControl;
        /// <summary>
        /// The kind Guid given at construction; it filters stored items and rejects items of other
        /// kinds.
        /// </summary>
        private readonly Guid _kind;

        public PaxtonSystemManager(Guid kind)
        {
            _kind = kind;
        }

        public override void Init()
        {
            PaxtonLicenseHandler.Init(this);
        }

        public override void Close()
        {
            PaxtonLicenseHandler.Close();
        }

        public override UserControl GenerateDetailUserControl()
        {
            _userControl = new PaxtonSystemUserControl();
            // User edits in the control reach the base manager's handler through this
            // subscription.
            _userControl.ConfigurationChangedByUser += ConfigurationChangedByUserHandler;
            return _userControl;
        }

        public override void ClearUserControl()
        {
            CurrentItem = null;
            _userControl.ClearContent();
        }

        public override void FillUserControl(Item item)
        {
            // An item of another kind leaves CurrentItem as it was, so the control shows the last
            // server item again, or nothing when there was none, because FillContent returns on
            // null.
            if (item.FQID.Kind == _kind)
                CurrentItem = item;
            _userControl.FillContent(CurrentItem);
        }

        public override bool IsContextMenuValid(string command)
        {
            switch (command)
            {
                case "ADD":
                    return true;
                case "DELETE":
                    // Delete is offered only while at least one server item exists.
                    return GetItems().Count > 0;
                default:
                    return false;
            }
        }

        public override bool ValidateAndSaveUserControl()
        {
            if (CurrentItem != null)
            {
                // A current item of another kind is refused and reported, and nothing is saved.
                if (CurrentItem.FQID.Kind != _kind)
                {
                    MessageBox.Show("Server data is not consistent. Contact support!");
                    return false;
                }
                // The control's content is copied into the item before the save, so the stored
                // configuration holds the edits. With no current item nothing is saved, yet true
                // is returned.
                _userControl.UpdateItem(CurrentItem);
                Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId, CurrentItem);
            }
            return true;
        }

        /// <summary>
        /// A new server has the default address, no password, no doors and an empty mapping, so
        /// every property that the background plugin reads exists.
        /// </summary>
        public override Item CreateItem(Item parentItem, FQID suggestedFQID)
        {
            suggestedFQID.ObjectIdString = "";
            CurrentItem = new Item(suggestedFQID, AccessControlDefinition.ServerDefault);
            CurrentItem.Properties[AccessControlDefinition.SERVER] = AccessControlDefinition.ServerDefault;
            CurrentItem.Properties[AccessControlDefinition.PASSWORD] = "";
            // The door count key starts at "0", so FillContent reads no per-door keys for a new
            // server.
            CurrentItem.Properties[AccessControlDefinition.DOOR + "S"] = "0";
            // An empty mapping is packed in the same compressed form that FillContent inflates.
            CurrentItem.Properties[AccessControlDefinition.XMLUnadorned] = PaxtonSystemUserControl.Pack(new ViewItemConfiguration());

            if (_userControl != null)
            {
                _userControl.FillContent(CurrentItem);
            }

            // The new item is stored and registered at once, before the user presses save.
            Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId, CurrentItem);
            SecurityAccess.RegisterItem(CurrentItem);
            return CurrentItem;
        }

        public override void DeleteItem(Item item)
        {
            if (item != null)
            {
                Configuration.Instance.DeleteItemConfiguration(AccessControlDefinition.AccessControlPluginId, item);
                SecurityAccess.UnregisterItem(item);
            }
        }

        /// <summary>
        /// Servers are top-level items, given as SystemItem so that their doors are their children.
        /// </summary>
        public override List<Item> GetItems()
        {
            // The background plugin's list of stored items of this kind.
            return AccessControl.Background.AccessControlBackgroundplugin.GetItems(_kind);
        }

        public override List<Item> GetItems(Item parentItem)
        {
            // The parent is ignored, so every parent gets the same top-level list.
            return GetItems();
        }

        public override Item GetItem(FQID fqid)
        {
            Item item = Configuration.Instance.GetItemConfiguration(AccessControlDefinition.AccessControlPluginId, _kind, fqid.ObjectId);
            // A stored item is given as a SystemItem, a copy with the same properties. An unknown
            // id gives null.
            return item == null ? null : new SystemItem(item);
        }

        public override OperationalState GetOperationalState(Item item)
        {
            // A single shared flag, so every server item reports the same state.
            return AccessControl.Background.AccessControlBackgroundplugin.Disconnected ? OperationalState.Error : OperationalState.Ok;
        }
    }
}

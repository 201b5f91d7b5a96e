// Stand-in for the host API's plug-in model: the definition the host loads, its item nodes and
// their managers, background plugins and map menus.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.License;

namespace VideoOS.Platform
{
    public enum Category { Videoandmore }

    public enum ItemsAllowed { Managed }

    public enum OperationalState { Ok, Error }

    public abstract class PluginDefinition
    {
        public abstract void Init();

        public virtual void Close()
        {
        }

        public abstract Guid Id { get; }
        public abstract Guid SharedNodeId { get; }
        public abstract string Name { get; }
        public abstract string Manufacturer { get; }
        public abstract string VersionString { get; }
        public abstract Image Icon { get; }
        public abstract List<ItemNode> ItemNodes { get; }
        public abstract UserControl GenerateUserControl();
        public abstract Collection<LicenseInformation> PluginLicenseRequest { get; }
        public abstract List<ViewItemPlugin> ViewItemPlugins { get; }
        public abstract List<OptionsDialogPlugin> OptionsDialogPlugins { get; }
        public abstract List<BackgroundPlugin> BackgroundPlugins { get; }
    }

    /// <summary>
    /// One kind of item that the administrator manages, with its manager and child kinds.
    /// </summary>
    public class ItemNode
    {
        /// <summary>
        /// This stub keeps only the kind, names, item manager and children; the parent kind, both
        /// images, category, export flag and items-allowed arguments are dropped, whereas the MIP
        /// SDK's ItemNode keeps them as properties.
        /// </summary>
        public ItemNode(Guid kind, Guid parentKind, string name, Image image, string namePlural, Image imagePlural,
                        Category category, bool includeInExport, ItemsAllowed itemsAllowed, ItemManager itemManager,
                        List<ItemNode> children)
        {
            Kind = kind;
            Name = name;
            NamePlural = namePlural;
            ItemManager = itemManager;
            Children = children ?? new List<ItemNode>();
        }

        public Guid Kind { get; private set; }
        public string Name { get; private set; }
        public string NamePlural { get; private set; }
        public ItemManager ItemManager { get; private set; }
        public List<ItemNode> Children { get; private set; }
        public Icon MapIcon { get; set; }
        public Collection<MapAlarmContextMenu> ContextMenu { get; set; }
        public List<SecurityAction> SecurityActions { get; set; }
    }

    /// <summary>
    /// An entry of an item's map context menu; choosing it sends the command to the item.
    /// </summary>
    public class MapAlarmContextMenu
    {
        /// <summary>
        /// The icon argument is dropped in this stub, whereas the MIP SDK's MapAlarmContextMenu
        /// keeps it for the menu entry.
        /// </summary>
        public MapAlarmContextMenu(string displayText, string command, Icon icon)
        {
            DisplayText = displayText;
            Command = command;
        }

        public string DisplayText { get; private set; }
        public string Command { get; private set; }
    }
}

namespace VideoOS.Platform.Admin
{
    public abstract class OptionsDialogPlugin
    {
    }

    /// <summary>
    /// Manages the items of one kind and the detail control that edits them.
    /// </summary>
    public abstract class ItemManager
    {
        /// <summary>
        /// Raised when the detail control has changes to save.
        /// </summary>
        public event EventHandler ConfigurationChangedByUser;

        public Item CurrentItem { get; set; }

        protected void ConfigurationChangedByUserHandler(object sender, EventArgs e)
        {
            var handler = ConfigurationChangedByUser;
            if (handler != null)
                handler(sender, e);
        }

        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }

        public abstract UserControl GenerateDetailUserControl();
        public abstract void FillUserControl(Item item);
        public abstract void ClearUserControl();
        public abstract bool ValidateAndSaveUserControl();
        public abstract Item CreateItem(Item parentItem, FQID suggestedFQID);
        public abstract void DeleteItem(Item item);
        public abstract List<Item> GetItems();
        public abstract List<Item> GetItems(Item parentItem);
        public abstract Item GetItem(FQID fqid);

        public virtual bool IsContextMenuValid(string command)
        {
            return false;
        }

        public virtual string GetItemName()
        {
            return CurrentItem != null ? CurrentItem.Name : "";
        }

        public virtual void SetItemName(string name)
        {
            if (CurrentItem != null)
                CurrentItem.Name = name;
        }

        public virtual string GetItemStatusDetails(Item item, string language)
        {
            return null;
        }

        public virtual OperationalState GetOperationalState(Item item)
        {
            return OperationalState.Ok;
        }

        public virtual Collection<string> GetKnownEventTypes()
        {
            return new Collection<string>();
        }
    }
}

namespace VideoOS.Platform.Background
{
    public enum EnvironmentType { Service }

    public abstract class BackgroundPlugin
    {
        public abstract void Init();
        public abstract void Close();
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract List<EnvironmentType> TargetEnvironments { get; }
    }
}

namespace VideoOS.Platform.Client
{
    public abstract class ViewItemPlugin
    {
    }
}

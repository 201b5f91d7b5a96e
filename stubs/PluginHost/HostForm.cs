// Part of the host stand-in: its one window, a tree of the plug-in's item kinds and items with
// their detail control, Save, the status line and the context menus.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;
using Message = VideoOS.Platform.Messaging.Message;
using VideoOS.Platform.Util;

namespace PluginHost
{
    public partial class HostForm : Form
    {
        private readonly PluginDefinition _definition;
        private readonly ServerId _hostServerId;
        private readonly Dictionary<ItemManager, UserControl> _controls = new Dictionary<ItemManager, UserControl>();
        private ItemManager _activeManager;
        private Item _activeItem;

        public HostForm(PluginDefinition definition, ServerId hostServerId)
        {
            InitializeComponent();
            _definition = definition;
            _hostServerId = hostServerId;
            Text = definition.Name + " " + definition.VersionString + " - " + definition.Manufacturer;
            foreach (ItemNode node in AllNodes(definition.ItemNodes))
            {
                ItemManager manager = node.ItemManager;
                manager.ConfigurationChangedByUser += (sender, e) => saveButton.Enabled = manager == _activeManager;
            }
            EventServerControl.Instance.StatusChanged += OnStatusChanged;
            FillTree();
        }

        private class KindTag
        {
            public ItemNode Node;
            public Item Parent;
        }

        private class ItemTag
        {
            public ItemNode Node;
            public Item Item;
        }

        internal static IEnumerable<ItemNode> AllNodes(IEnumerable<ItemNode> nodes)
        {
            foreach (ItemNode node in nodes)
            {
                yield return node;
                foreach (ItemNode child in AllNodes(node.Children))
                    yield return child;
            }
        }

        private void FillTree()
        {
            var selected = itemTreeView.SelectedNode != null ? itemTreeView.SelectedNode.Tag as ItemTag : null;
            itemTreeView.BeginUpdate();
            itemTreeView.Nodes.Clear();
            var root = new TreeNode(_definition.Name) { Tag = _definition };
            AddKinds(root.Nodes, _definition.ItemNodes, null);
            itemTreeView.Nodes.Add(root);
            itemTreeView.ExpandAll();
            itemTreeView.EndUpdate();
            if (selected != null)
                SelectItem(selected.Item.FQID);
        }

        private static void AddKinds(TreeNodeCollection nodes, IEnumerable<ItemNode> itemNodes, Item parent)
        {
            foreach (ItemNode itemNode in itemNodes)
            {
                var kindNode = new TreeNode(itemNode.NamePlural) { Tag = new KindTag { Node = itemNode, Parent = parent } };
                List<Item> items = parent == null ? itemNode.ItemManager.GetItems() : itemNode.ItemManager.GetItems(parent);
                foreach (Item item in items)
                {
                    var itemTreeNode = new TreeNode(item.Name) { Tag = new ItemTag { Node = itemNode, Item = item } };
                    AddKinds(itemTreeNode.Nodes, itemNode.Children, item);
                    kindNode.Nodes.Add(itemTreeNode);
                }
                nodes.Add(kindNode);
            }
        }

        private void SelectItem(FQID fqid)
        {
            TreeNode found = Flatten(itemTreeView.Nodes).FirstOrDefault(n => n.Tag is ItemTag && ((ItemTag)n.Tag).Item.FQID.Equals(fqid));
            if (found != null)
                itemTreeView.SelectedNode = found;
        }

        private static IEnumerable<TreeNode> Flatten(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in Flatten(node.Nodes))
                    yield return child;
            }
        }

        private void ClearDetail()
        {
            if (_activeManager != null)
                _activeManager.ClearUserControl();
            _activeManager = null;
            _activeItem = null;
            detailPanel.Controls.Clear();
            saveButton.Enabled = false;
            statusLabel.Text = "";
        }

        private void itemTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ClearDetail();
            UserControl control = null;
            if (e.Node.Tag is PluginDefinition)
            {
                control = _definition.GenerateUserControl();
            }
            var tag = e.Node.Tag as ItemTag;
            if (tag != null)
            {
                ItemManager manager = tag.Node.ItemManager;
                if (!_controls.TryGetValue(manager, out control))
                {
                    control = manager.GenerateDetailUserControl();
                    _controls[manager] = control;
                }
                manager.FillUserControl(tag.Item);
                _activeManager = manager;
                _activeItem = tag.Item;
                ShowStatus();
            }
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                detailPanel.Controls.Add(control);
            }
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            if (_activeManager != null && _activeManager.ValidateAndSaveUserControl())
            {
                saveButton.Enabled = false;
                FillTree();
            }
        }

        private void itemTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            itemTreeView.SelectedNode = e.Node;
            nodeContextMenu.Items.Clear();
            var kind = e.Node.Tag as KindTag;
            if (kind != null)
            {
                var add = nodeContextMenu.Items.Add("Add " + kind.Node.Name, null, (s, a) => AddItem(kind));
                add.Enabled = kind.Node.ItemManager.IsContextMenuValid("ADD");
            }
            var tag = e.Node.Tag as ItemTag;
            if (tag != null)
            {
                var delete = nodeContextMenu.Items.Add("Delete", null, (s, a) => DeleteItem(tag.Node, tag.Item));
                delete.Enabled = tag.Node.ItemManager.IsContextMenuValid("DELETE");
                if (tag.Node.ContextMenu != null)
                {
                    foreach (MapAlarmContextMenu entry in tag.Node.ContextMenu)
                    {
                        string command = entry.Command;
                        nodeContextMenu.Items.Add(entry.DisplayText, null, (s, a) => SendCommand(tag.Item, command));
                    }
                }
            }
            if (nodeContextMenu.Items.Count > 0)
                nodeContextMenu.Show(itemTreeView, e.Location);
        }

        private void AddItem(KindTag kind)
        {
            Item item = Create(kind.Node, kind.Parent, _hostServerId);
            if (item == null)
                return;
            FillTree();
            SelectItem(item.FQID);
        }

        /// <summary>
        /// Has the kind's manager create an item under the parent, suggesting a new id.
        /// </summary>
        internal static Item Create(ItemNode node, Item parent, ServerId hostServerId)
        {
            var suggested = new FQID(hostServerId, parent != null ? parent.FQID.ObjectId : Guid.Empty,
                Guid.NewGuid(), FolderType.No, node.Kind);
            return node.ItemManager.CreateItem(parent, suggested);
        }

        /// <summary>
        /// The detail of the deleted item, or of a child of it, is cleared.
        /// </summary>
        private void DeleteItem(ItemNode node, Item item)
        {
            Delete(node, item);
            if (_activeItem != null && (_activeItem.FQID.Equals(item.FQID) || _activeItem.FQID.ParentId == item.FQID.ObjectId))
                ClearDetail();
            FillTree();
        }

        /// <summary>
        /// Deletes the item's children first, through their own managers.
        /// </summary>
        internal static void Delete(ItemNode node, Item item)
        {
            foreach (ItemNode childNode in node.Children)
            {
                foreach (Item child in childNode.ItemManager.GetItems(item))
                    Delete(childNode, child);
            }
            node.ItemManager.DeleteItem(item);
        }

        /// <summary>
        /// An operator command, as a map context menu sends it.
        /// </summary>
        internal static void SendCommand(Item item, string command)
        {
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand) { Data = command }, item.FQID, null);
        }

        private void ShowStatus()
        {
            if (_activeItem != null)
                statusLabel.Text = StatusText(_activeManager, _activeItem);
        }

        /// <summary>
        /// The operational state and the status details that are set.
        /// </summary>
        internal static string StatusText(ItemManager manager, Item item)
        {
            string text = item.Name + ": " + manager.GetOperationalState(item);
            // The status details are always asked for in en-US here, whatever the user's language,
            // whereas the real host passes the language of its user interface.
            string details = manager.GetItemStatusDetails(item, "en-US");
            if (!string.IsNullOrEmpty(details))
            {
                var doc = new XmlDocument { XmlResolver = null };
                doc.LoadXml(details);
                var set = doc.SelectNodes("/details/detail[detail_integer='1']").Cast<XmlElement>().Select(d => d.GetAttribute("detailname"));
                text += " [" + string.Join(", ", set) + "]";
            }
            return text;
        }

        /// <summary>
        /// Item managers are called from the window's thread only.
        /// </summary>
        private void OnStatusChanged(Item item)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action(() => PrintStatus(item)));
        }

        private void PrintStatus(Item item)
        {
            ItemNode node = AllNodes(_definition.ItemNodes).FirstOrDefault(n => n.Kind == item.FQID.Kind);
            if (node == null)
                return;
            Console.Out.WriteLine("STATUS " + StatusText(node.ItemManager, item));
            ShowStatus();
        }

        private void HostForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            EventServerControl.Instance.StatusChanged -= OnStatusChanged;
        }
    }
}

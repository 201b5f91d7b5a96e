/*
 * Links Net2 event types to Milestone events for one door and device, and stores the links on the
 * view item configuration. On load, FillEventTree copies the system-defined Milestone items into
 * the visible tree and records the names of leaf events. FillNet2Box then builds the hidden
 * eventTreeView: one node for each shown Net2 event, whose children are its mapped Milestone
 * events. The arrow buttons add or remove children under the hidden nodes whose indices match the
 * list box selection, and the list view shows the events shared by every selected Net2 event. Only
 * closing with OK writes the hidden tree back as the mapping table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AccessControl.Classes;
using AccessControl.Panels;
using VideoOS.Platform;

namespace AccessControl.Admin
{
    public partial class CameraEventMapper : Form
    {
        // ReSharper disable once InconsistentNaming

        private static Point _lastMouseLocation = new Point(0, 0);

        /// <summary>
        /// Registry value name under which the window's size and position are saved on closing and
        /// restored in the constructor.
        /// </summary>
        private const string Geometry = "CameraEventMapperWindowGeometry";

        // ReSharper disable once InconsistentNaming

        private readonly string _door;
        private readonly string _deviceName;
        /// <summary>
        /// FQID to display name, filled only for Milestone items without children, so FillNet2Box
        /// drops any stored FQID that is no longer present.
        /// </summary>
        private Hashtable _milestoneEventsNames;
        /// <summary>
        /// Every FQID kept by AddEvent, including device containers; it is the starting set that
        /// the list box selection narrows down.
        /// </summary>
        private List<FQID> _milestoneEventFqid;
        private ListViewItem _selectItem;



        // ReSharper disable once InconsistentNaming

        private readonly ViewItemConfiguration _viewItem;
        /// <summary>
        /// Separate window that displays eventTreeView; it can be null, hidden by opacity, or
        /// closed by the user.
        /// </summary>
        private EventMapTree _tree;
            

        public CameraEventMapper(string door, string deviceName,ViewItemConfiguration viewItem)
        {
            // Double buffering reduces flicker while the trees and lists are refilled.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            InitializeComponent();

            // The saved geometry is applied before the fields are set, so it depends only on the
            // registry value.
            Util.GeometryFromString(Util.GetRegistryString(Geometry), this);
            _door = door;
            _deviceName = deviceName;
            _viewItem = viewItem;
        }

        private void CameraEventMapper_Load(object sender, EventArgs e)
        {
            Text = string.Format("Door {0}: map events to device {1}", _door, _deviceName);
            // Must run before FillNet2Box, which reads _milestoneEventsNames; that field is still
            // null until FillEventTree assigns it.
            FillEventTree();
            FillNet2Box();
        }
        private void Save()
        {

            // ReSharper disable once UseObjectOrCollectionInitializer
            var mappingTable = new Hashtable();
            // Each top-level node is one Net2 event; its leaf children become that event's
            // Milestone list.
            foreach (TreeNode groupNode in eventTreeView.Nodes)
            {
                FetchMapping(groupNode, mappingTable);
            }
            // The table is replaced as a whole, so Net2 events that are hidden (Show false) and
            // absent from the tree are dropped from it.
            _viewItem.EventMappingTable = mappingTable;
        }

        private void FillNet2Box()
        {
            // The hidden tree and the list box are refilled together because the handlers use list
            // box index i to reach eventTreeView.Nodes[i].
            eventTreeView.BeginUpdate();
            eventTreeView.Nodes.Clear();
            net2ListBox.BeginUpdate();
            net2ListBox.Items.Clear();

            // ReSharper disable once UseObjectOrCollectionInitializer
            List<FQID> fqIds = new List<FQID>();

            foreach (Panels.EventMapping.Net2EventType et in Panels.EventMapping.Net2Events)
            {
                // Hidden Net2 events get neither a list entry nor a node, which keeps the two
                // index sequences aligned.
                if (et.Show)
                {
                    net2ListBox.Items.Add(et);
                    // ReSharper disable once UseObjectOrCollectionInitializer
                    TreeNode node = new TreeNode(et.Name, 0, 0);
                    // Default mapping with an empty list, used when the view item has no stored
                    // entry under this ID.
                    Classes.EventMapping mapping = new Classes.EventMapping(et.Id, et.Name, fqIds);
                    if (_viewItem.EventMappingTable[mapping.ID] is Classes.EventMapping storedMapping)
                        mapping = storedMapping;
                    node.Tag = mapping;


                    // A stored mapping without a list still gets its node, so the tree keeps the
                    // list box's order.
                    foreach (FQID id in mapping.MileEventList ?? fqIds)
                    {
                        // Skips IDs whose Milestone event no longer exists in the configuration or
                        // does not belong to this device.
                        if (!_milestoneEventsNames.ContainsKey(id))
                            continue;
                        var name = _milestoneEventsNames[id].ToString();
                        TreeNode child = new TreeNode(name, 1, 1)
                        {
                            Tag = id,
                            Name = name
                        };
                        node.Nodes.Add(child);
                    }
                    eventTreeView.Nodes.Add(node);
                }
            }
            // The list box has Sorted set and the tree is sorted by text here, so both orders must
            // agree for the index mapping to hold.
            eventTreeView.Sort();
            eventTreeView.EndUpdate();
            net2ListBox.EndUpdate();
        }

        

        private void FillEventTree()
        {
            _milestoneEventsNames = new Hashtable();
            _milestoneEventFqid = new List<FQID>();
            treeViewMilestoneEvents.Nodes.Clear();
            foreach (var item in Configuration.Instance.GetItems(ItemHierarchy.SystemDefined))
            {
                // Only items whose server type is one of these two strings become groups in the
                // Milestone tree.
                if (item.FQID.ServerId.ServerType == "XPCO" ||
                    item.FQID.ServerId.ServerType == "XPE")
                {
                    treeViewMilestoneEvents.Nodes.Add(AddGroup(item));
                }
            }
            treeViewMilestoneEvents.Sort();
            treeViewMilestoneEvents.ExpandAll();
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private TreeNode AddGroup(Item server)
        {
            // Image 4 marks a server group; group nodes carry no Tag, so clicking them is ignored.
            var node = new TreeNode(server.Name) { ImageIndex = 4, SelectedImageIndex = 4 };
            var children = server.GetChildren();
            foreach (var item in children)
            {
                // Only trigger event folders are searched, and their children are handed to
                // AddEvent.
                if (item.FQID.Kind != Kind.TriggerEvent)
                    continue;
                foreach (var child in item.GetChildren())
                {
                    var newNode = AddEvent(child);
                    if (newNode != null)
                        node.Nodes.Add(newNode);
                }
            }
            return node;
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private TreeNode AddEvent(Item child)
        {
            var childList = child.GetChildren();
            // An item with children is a container, and it is kept only when its name equals the
            // device being mapped; every other container is dropped along with its subtree.
            if (childList.Count > 0)
            {
                if (child.Name != _deviceName)
                    return null;
            }
            var newNode = new TreeNode(child.Name, 1, 1)
            {
                Tag = child
            };
            // Only leaves are named events that can be mapped.
            if (childList.Count == 0)
                _milestoneEventsNames[child.FQID] = child.Name;
            _milestoneEventFqid.Add(child.FQID);
            foreach (var childItem in childList)
            {
                // Image 7 marks a container, which also keeps OnEventNodeClicked from treating it
                // as an event.
                newNode.ImageIndex = newNode.SelectedImageIndex = 7;

                var childNode = AddEvent(childItem);
                if (childNode != null)
                    newNode.Nodes.Add(childNode);
            }
            return newNode;
        }

        private void OnEventNodeClicked(object sender, TreeNodeMouseClickEventArgs e)
        {
            copyRightButton.Enabled = false;
            // Only leaf event nodes (image 1 with an Item tag) can be selected for copying.
            if (e.Node.Tag == null || e.Node.ImageIndex != 1) return;
            Item item = (Item)e.Node.Tag;
            _selectItem = new ListViewItem(item.Name)
            {
                Tag = item.FQID,
                Name = item.Name,
                ImageIndex = 1
            };
            bool exist = false;
            // Duplicates are found by name, not by FQID.
            for (int i = 0; i < eventListView.Items.Count; i++)
            {
                ListViewItem listViewItem = eventListView.Items[i];
                if (_selectItem.Name != listViewItem.Name) continue;
                exist = true;
                break;
            }
            // Copying needs both a new event and at least one selected Net2 event.
            if (!exist && net2ListBox.SelectedIndices.Count > 0)
            {
                copyRightButton.Enabled = true;
            }
        }

        /// <summary>
        /// Builds the mapping for one Net2 node from its image-1 children that carry an FQID tag.
        /// </summary>
        private static void FetchMapping(TreeNode parent, Hashtable mappingTable)
        {
            List<FQID> eventFqIds = new List<FQID>();

            foreach (TreeNode child in parent.Nodes)
            {
                if ((child.ImageIndex == 1) && (child.Tag != null) && (child.Tag is FQID))
                {
                    eventFqIds.Add(child.Tag as FQID);
                } 
            }
            // Only Net2 nodes (image 0) that carry an EventMapping are written; a node with no
            // children stores an empty list.
            if ((parent.ImageIndex != 0) || (parent.Tag == null)) return;
            var mapping = (Classes.EventMapping)parent.Tag;

            mapping.MileEventList = eventFqIds;
            mappingTable[mapping.ID] = mapping;
        }

        private void net2ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            eventListView.Items.Clear();
            copyLeftButton.Enabled = false;
            copyRightButton.Enabled = false;
            if (net2ListBox.SelectedIndices.Count == 0)
                return;
            // Starts from all known Milestone FQIDs and narrows the set to those mapped to every
            // selected Net2 event. For example, A mapped to {x, y} and B mapped to {y} shows only
            // y.
            IEnumerable<FQID> fqIds = _milestoneEventFqid;


            foreach (int index in net2ListBox.SelectedIndices)
            {

                TreeNodeCollection nodes = eventTreeView.Nodes[index].Nodes;
                List<FQID> ids = new List<FQID>();
                foreach (TreeNode node in nodes)
                {
                    if (node.Tag is FQID id)
                        ids.Add(id);
                }

                // Intersect is lazy, so the chained filters run only in the loop below and also
                // remove duplicates.
                fqIds = fqIds.Intersect(ids);
            }

            foreach (FQID id in fqIds)
            {
                string name = _milestoneEventsNames[id].ToString();
                ListViewItem item = new ListViewItem(name)
                {
                    Tag = id,
                    Name = name
                };
                eventListView.Items.Add(item);
            }
        }

        private void copyLeftButton_Click(object sender, EventArgs e)
        {
            // Removes the selected list view events from each selected Net2 node, matching by
            // FQID.
            foreach (int index in net2ListBox.SelectedIndices)
            {

                TreeNodeCollection nodes = eventTreeView.Nodes[index].Nodes;
                foreach (TreeNode node in nodes)
                {
                    if (node == null) continue;
                    FQID fqId = node.Tag as FQID;
                    foreach (ListViewItem item in eventListView.SelectedItems)
                    {
                        if (item.Tag is FQID listViewId && listViewId.Equals(fqId))
                        {
                            nodes.Remove(node);
                        }
                    }
                }
            }

            foreach (ListViewItem item in eventListView.SelectedItems)
            {
                item.Remove();
                if (EventTreeAccessible())
                {
                    _tree.DrawTree(eventTreeView);
                }
            }
            // The first remaining item is reselected, which lets the user keep removing items
            // without clicking again.
            copyLeftButton.Enabled = eventListView.Items.Count > 0;
            if (!copyLeftButton.Enabled) return;
            foreach (ListViewItem item in eventListView.Items)
            {
                item.Selected = true;
                break;
            }
        }

        private void copyRightButton_Click(object sender, EventArgs e)
        {
            if (_selectItem == null)
                return;
            if (EventTreeAccessible())
            {
                _tree.CollapseAll();
            }

            // Placeholder that is replaced on the first pass; the loop runs only when a Net2 event
            // is selected.
            ListViewItem copyItem = new ListViewItem("MustNotBeShown");

            for (int index = 0; index < net2ListBox.SelectedIndices.Count; index++)
            {
                // The list view item is added once, however many Net2 events are selected.
                if (index == 0)
                {
                    copyItem = eventListView.Items.Add(_selectItem);
                    copyItem.Selected = true;
                    copyLeftButton.Enabled = true;
                }



                // ReSharper disable once UseObjectOrCollectionInitializer
                TreeNode newMap = new TreeNode(copyItem.Name, 1, 1)
                {
                    Name = copyItem.Name,
                    Tag = copyItem.Tag
                };

                int selIndex = net2ListBox.SelectedIndices[index];
                var treeNodeCollection = eventTreeView.Nodes[selIndex].Nodes;

                var nodes = from TreeNode node in treeNodeCollection select node;
                // A node with the same name already under this Net2 event prevents a duplicate
                // child.
                bool found = nodes.Any(node => node.Name == newMap.Name);
                if (!found)
                    eventTreeView.Nodes[selIndex].Nodes.Add(newMap);
            }

            if (EventTreeAccessible())
            {
                _tree.DrawTree(eventTreeView);
            }
            // Disabled until another leaf is clicked, which creates a fresh _selectItem.
            copyRightButton.Enabled = false;
        }

        private void CameraEventMapper_FormClosing(object sender, FormClosingEventArgs e)
        {
            Util.PutRegistryString(Geometry, Util.GeometryToString(this));
        }
        /// <summary>
        /// Helper to check that the EventTree exists and has not been closed by the user
        /// </summary>
        /// <returns></returns>
        private bool EventTreeAccessible()
        {
            return (_tree != null) && !_tree.IsClosed;
        }

        private void showAllButton_Click(object sender, EventArgs e)
        {
            if (!EventTreeAccessible())
            {
                // A new window is created whenever none exists or the previous one was closed.
                _tree = new EventMapTree(Text, eventTreeView, "CameraEventMapTreeWindowGeometry");
                _tree.Show(this);
                hideAllButton.Enabled = true;
            }
            else
            {
                // A visible window is only expanded; a window hidden by opacity is shown again.
                if (_tree.Opacity > 0d)
                {
                    _tree.ExpandAll();
                    return;
                }

                _tree.Opacity = 1d;
            }

        }

        private void hideAllButton_Click(object sender, EventArgs e)
        {
            if (_tree == null)
                return;

            // Hiding sets opacity to zero and leaves the window open, so showAllButton_Click can
            // restore it.
            if (!(_tree.Opacity > 0d)) return;
            _tree.Opacity = 0d;
            _tree.CollapseAll();
        }

        private void CameraEventMapper_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Edits exist only in the hidden tree nodes, so Cancel or the close box discards them.
            if (DialogResult == DialogResult.OK)
            {
                Save();
            }
            if (_tree != null)
            {
                _tree.Close();
            }
        }

        private void eventListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Removing items needs a selected map entry and at least one selected Net2 event.
            copyLeftButton.Enabled = ((eventListView.SelectedItems.Count > 0) && (net2ListBox.SelectedIndices.Count > 0));
        }
        private void net2ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // The static location is shared by all instances and skips MouseMove events where the
            // pointer has not moved.
            if (_lastMouseLocation == e.Location) return;
            _lastMouseLocation = e.Location;
            // IndexFromPoint returns a negative value when the pointer is not over an item, and in
            // that case the tooltip is left unchanged.
            var i = net2ListBox.IndexFromPoint(_lastMouseLocation);
            if (i >= 0)
            {
                toolTip1.SetToolTip(net2ListBox, net2ListBox.Items[i].ToString());
            }
        }
    }
}

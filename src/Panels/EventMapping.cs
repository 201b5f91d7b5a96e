/*
 * Lets a user map each shown Net2 event type to trigger events from the video platform. Fill loads
 * the platform's trigger events into treeViewMilestoneEvents and a name table. It then lists the
 * shown Net2 events and builds a hidden tree, eventTreeView, whose top nodes carry each mapping
 * and whose children carry the mapped FQIDs. The arrow buttons edit that hidden tree for the Net2
 * events selected in the list box, the list view shows the events mapped to all of them, and an
 * optional EventMapTree window draws the tree. Save rebuilds the mapping table from the tree into
 * the view item.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using AccessControl.Admin;
using AccessControl.Classes;
using VideoOS.Platform;

namespace AccessControl.Panels
{
	public partial class EventMapping : UserControl
	{
		/// <summary>
		/// Starts at the origin, so a first move that lands exactly on (0,0) is skipped and sets no
		/// tooltip.
		/// </summary>
		private static Point _lastMouseLocation = new Point(0,0);
        private ViewItemConfiguration _viewItem;
        /// <summary>
        /// Maps the FQID of each leaf trigger event (one with no children) to its name; filled by
        /// AddEvent and read to label mapped events.
        /// </summary>
        private Hashtable _milestoneEventsNames;
        /// <summary>
        /// Floating window that draws eventTreeView; null until Show all is pressed, and set back
        /// to null when focus leaves the control.
        /// </summary>
        private EventMapTree _tree;
        private ListViewItem _selectItem;

        #region User change action event

        /// <summary>
        /// Raised after a mapping is added or removed through the arrow buttons.
        /// </summary>
        internal event EventHandler ConfigurationChangedByUser;

        /// <summary>
        /// Ignores its own arguments and always sends this control with fresh, empty EventArgs.
        /// </summary>
        private void OnUserChange(object sender, EventArgs e)
        {
            if (ConfigurationChangedByUser != null)
            {
                ConfigurationChangedByUser(this, new EventArgs());
            }
        }
        #endregion

        public EventMapping()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
        }

        /// <summary>
        /// Builds a new table from every top node of eventTreeView and replaces the view item's
        /// table, so mappings for Net2 events with Show false, which never get a node, are not
        /// carried over.
        /// </summary>
        public void Save()
		{
            Hashtable mappingTable = new Hashtable();
            foreach (TreeNode node in eventTreeView.Nodes)
            {
                FetchMapping(node, mappingTable);
            }
            _viewItem.EventMappingTable = mappingTable;
        }

		/// <summary>
		/// Closes the map window when focus leaves the control, so the next Show all opens a fresh
		/// one; Hide all is disabled because no window is left to hide.
		/// </summary>
		private void OnLeave(object sender, EventArgs e)
		{
			if (_tree!=null) 
			{
				_tree.Close();
				_tree = null;
                hideAllButton.Enabled = false;
			}
		}

		private void OnEnter(object sender, EventArgs e)
		{
		}

        /// <summary>
        /// FillEventTree must run first, because FillNet2Box looks up names in
        /// _milestoneEventsNames, which FillEventTree rebuilds. Calling Fill again clears and
        /// rebuilds both trees and the list box.
        /// </summary>
        public void Fill(ViewItemConfiguration viewItem)
        {
            _viewItem = viewItem;
            FillEventTree();
            FillNet2Box();
        }

        private void FillNet2Box()
		{
            eventTreeView.BeginUpdate();
            eventTreeView.Nodes.Clear();
            net2ListBox.BeginUpdate();
            net2ListBox.Items.Clear();


            // One list instance handed to every default mapping built below.
            List<FQID> mappedEventFqids = new List<FQID>();

            foreach (var net2Event in Net2Events)
            {
                if (net2Event.Show)
                {
                    net2ListBox.Items.Add(net2Event);
                    var node = new TreeNode(net2Event.Name, 0, 0);

                    var eventMapping = new Classes.EventMapping(net2Event.Id, net2Event.Name, mappedEventFqids);
                    // A saved mapping under the same ID replaces the default one and keeps its
                    // stored event list.
                    var savedMapping = _viewItem.EventMappingTable[eventMapping.ID] as Classes.EventMapping;
                    if (savedMapping!=null)
                    {
                        eventMapping = savedMapping;
                    }
                    node.Tag = eventMapping;
                    if (eventMapping.MileEventList!=null)
                    {
                        foreach(var fqid in eventMapping.MileEventList)
                        {
                            // FQIDs whose leaf event is not in the current configuration get no
                            // child node, so the next Save drops them from the mapping.
                            if (_milestoneEventsNames.ContainsKey(fqid))
                            {
                                string name = _milestoneEventsNames[fqid].ToString();
                                var evNode = new TreeNode(name, 1, 1)
                                    {
                                        Tag = fqid,
                                        Name = name
                                    };

                                // add a new child
                                node.Nodes.Add(evNode);
                            }
                        }
                    }
                    // Added with or without a list, so the tree keeps the list box's order.
                    eventTreeView.Nodes.Add(node);
                }
            }
            // Sorting by text puts the nodes in the same order as the sorted list box, which shows
            // the same names; the handlers below use a list box index directly as an index into
            // eventTreeView.Nodes.
            eventTreeView.Sort();
            eventTreeView.EndUpdate();

            net2ListBox.EndUpdate();
        }

        private void FillEventTree()
        {
            _milestoneEventsNames = new Hashtable();
            _milestoneEventFqid = new List<FQID>();
            treeViewMilestoneEvents.Nodes.Clear();
            // Only top-level items whose server type matches one of the two values checked below
            // become groups in the tree.
            List<Item> servers = Configuration.Instance.GetItems(ItemHierarchy.SystemDefined);
            foreach (Item item in servers)
            {
                if (item.FQID.ServerId.ServerType == "XPCO" || item.FQID.ServerId.ServerType == "XPE")
                {
                    treeViewMilestoneEvents.Nodes.Add(AddGroup(item));
                    
                }
            }
            treeViewMilestoneEvents.Sort();
        }

        private List<FQID> _milestoneEventFqid;

        /// <summary>
        /// Builds a group node for a server, with one node per event under each of its TriggerEvent
        /// children; image 4 marks the group.
        /// </summary>
        private TreeNode AddGroup(Item server)
        {
            TreeNode sNode = new TreeNode(server.Name);
            sNode.ImageIndex = sNode.SelectedImageIndex = 4;
            List<Item> children = server.GetChildren();
            foreach (Item child in children)
            {
                if (child.FQID.Kind == Kind.TriggerEvent)
                {
                    foreach (Item item in child.GetChildren())
                    {
                        sNode.Nodes.Add(AddEvent(item));
                    }
                }
            }
            sNode.Expand();
            return sNode;
        }

        /// <summary>
        /// Recursively builds the node for one event item. Every item goes into
        /// _milestoneEventFqid, but only leaves get a name in _milestoneEventsNames and keep image
        /// 1. An item with children switches to image 7, which OnEventNodeClicked does not accept.
        /// </summary>
        private TreeNode AddEvent(Item child)
        {
            List<Item> children = child.GetChildren();
            TreeNode eventNode = new TreeNode(child.Name, 1, 1)
            {
                Tag = child                
            };
            if (children.Count == 0)
            {
                _milestoneEventsNames[child.FQID] = child.Name;
            }
            _milestoneEventFqid.Add(child.FQID);
            

            foreach (Item item in children)
            {
                eventNode.ImageIndex = eventNode.SelectedImageIndex = 7;
                eventNode.Nodes.Add(AddEvent(item));
            }
            return eventNode;
        }

        private void OnEventNodeClicked(object sender, TreeNodeMouseClickEventArgs e)
        {
            copyRightButton.Enabled = false;
            // Image 1 marks a leaf event node with an Item tag; group nodes and events with
            // children (image 7) leave the copy button disabled.
            if (e.Node.Tag != null && e.Node.ImageIndex == 1)
            {
                var item = (Item)e.Node.Tag;

                _selectItem = new ListViewItem(item.Name)
                                {
                                    Tag = item.FQID,
                                    Name = item.Name,
                                    ImageIndex=1,
                                };

                // The copy button stays disabled if an entry with this name is already in the list
                // view or no Net2 event is selected.
                bool found = false;
                for (int f = 0; f < eventListView.Items.Count; f++)
                {
                    var listItem = eventListView.Items[f];
                    if (_selectItem.Name == listItem.Name)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found && net2ListBox.SelectedIndices.Count>0)
                {
                    copyRightButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Collects the FQIDs of a Net2 node's image-1 children into a new list, stores that list
        /// on the node's mapping and puts the mapping into the table under its ID. Nodes that lack
        /// image 0 or a tag are skipped.
        /// </summary>
        private static void FetchMapping(TreeNode parent, Hashtable mappingTable)
        {
            List<FQID> eventList = new List<FQID>();
            foreach (TreeNode node in parent.Nodes)
            {
                if (node.ImageIndex == 1 && node.Tag != null && node.Tag is FQID)
                {
                    eventList.Add(node.Tag as FQID);
                }
            }
            if (parent.ImageIndex == 0 && parent.Tag!=null)
            {
                Classes.EventMapping mapping = (Classes.EventMapping) parent.Tag;
                mapping.MileEventList = eventList;
                mappingTable[mapping.ID] = mapping;
            }
        }

        /// <summary>
        /// Shows the events mapped to every selected Net2 event. The set starts as all known
        /// trigger event FQIDs and is intersected with each selected node's children: with one Net2
        /// event mapped to {A, B} and another to {B, C}, only B is listed, and with one selected,
        /// all of its mapped events are.
        /// </summary>
        private void net2ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            eventListView.Items.Clear();
            copyLeftButton.Enabled = false;
            copyRightButton.Enabled = false;
            if (net2ListBox.SelectedIndices.Count == 0)
            {
                return;
            }
            IEnumerable<FQID> availableEvents = _milestoneEventFqid;
            foreach (int index in net2ListBox.SelectedIndices)
            {
                // A selected index beyond the tree's node count narrows nothing.
                if (index< eventTreeView.Nodes.Count)
                {
                    var nodes = eventTreeView.Nodes[index].Nodes;
                    List<FQID> fqidList = new List<FQID>();
                    foreach (TreeNode node in nodes)
                    {
                        var fqid = node.Tag as FQID;
                        if (fqid != null)
                        {
                            fqidList.Add(fqid);
                        }
                    }
                    // Intersect is deferred and only runs when the loop below enumerates it.
                    availableEvents = availableEvents.Intersect(fqidList);
                }
            }
            foreach (FQID fqid in availableEvents)
            {
                string name = _milestoneEventsNames[fqid].ToString();
                var item = new ListViewItem(name)
                {
                    Tag = fqid,
                    Name = name,
                    ImageIndex = 1
                };
                eventListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Removes each selected list view event from every selected Net2 node, then drops the list
        /// items whose FQID was removed. A list item that matched no node stays and shows a message
        /// instead.
        /// </summary>
        private void copyLeftButton_Click(object sender, EventArgs e)
        {
            List<FQID> deletedFqids = new List<FQID>();
            foreach (int index in net2ListBox.SelectedIndices)
            {
                var nodes = eventTreeView.Nodes[index].Nodes;
                foreach (TreeNode node in nodes)
                {
                    if (node != null)
                    {
                        var fqid = node.Tag as FQID;
                        if (fqid != null)
                        {
                            foreach (ListViewItem listItem in eventListView.SelectedItems)
                            {
                                var checkFqid = listItem.Tag as FQID;
                                if (checkFqid != null && checkFqid.Equals(fqid))
                                {
                                    nodes.Remove(node);
                                    deletedFqids.Add(fqid);
                                }
                            }
                        }
                    }
                }
            }
            foreach (ListViewItem listItem in eventListView.SelectedItems)
            {
                var fqid = listItem.Tag as FQID;

                if (deletedFqids.Contains(fqid))
                {
                    listItem.Remove();
                    OnUserChange(null,null);
                    
                }
                else
                {
                    MessageBox.Show("Sorry, can't remove due to internal data inconsistency. Report this to your network admin.");
                }
                // A map window that is still open is redrawn after each handled list item.
                if (EventTreeAccessible())
                {
                    _tree.DrawTree(eventTreeView);
                }
            }

            // Selects the first remaining entry so that further clicks can keep removing.
            copyLeftButton.Enabled = eventListView.Items.Count > 0;
            if (copyLeftButton.Enabled)
            {
                foreach (ListViewItem listItem in eventListView.Items)
                {
                    listItem.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Adds the event from the last tree click to the list view once, and adds it as a child to
        /// every selected Net2 node that does not already have a child of that name.
        /// </summary>
        private void copyRightButton_Click(object sender, EventArgs e)
        {
            if (_selectItem== null)
            {
                return;
            }
            if (EventTreeAccessible())
            {
                _tree.CollapseAll();
            }

            // Placeholder only: it is replaced by the added entry on the first pass, and never
            // used if no Net2 event is selected.
            ListViewItem item = new ListViewItem("MustNotBeShown");

            for (int f = 0; f < net2ListBox.SelectedIndices.Count ; f++)
            {
                if (f == 0)
                {
                    // The list view receives _selectItem itself; the button is disabled at the
                    // end, and only a new tree click, which builds a fresh item, enables it again.
                    item = eventListView.Items.Add(_selectItem);
                    item.Selected = true;
                    copyLeftButton.Enabled = true;
                }
              
                var newMap = new TreeNode(item.Name, 1, 1)
                                 {
                                     Name = item.Name,
                                     Tag = item.Tag
                                 };


                var node = eventTreeView.Nodes[net2ListBox.SelectedIndices[f]];
                // Duplicates are detected by node name, not by FQID.
                var anyExist = node.Nodes.Cast<TreeNode>().Any(child => child.Name == newMap.Name);

                if (!anyExist)
                {
                    node.Nodes.Add(newMap);
                    OnUserChange(null,null);
                }
            }
            if (EventTreeAccessible())
            {
                _tree.DrawTree(eventTreeView);
            }
            copyRightButton.Enabled = false;
        }

        /// <summary>
        /// True only while a map window exists and has not been closed.
        /// </summary>
        private bool EventTreeAccessible()
        {
            return _tree != null && _tree.IsClosed == false;
        }

        /// <summary>
        /// Opens a new map window when none is usable; otherwise it expands a visible window, or
        /// makes a hidden one (opacity 0) visible again without expanding it.
        /// </summary>
        private void showAllButton_Click(object sender, EventArgs e)
        {
            if (EventTreeAccessible() == false)
            {
                _tree = new EventMapTree("Event map", eventTreeView, "EventMapTreeWindowGeometry");
                _tree.Show();
                hideAllButton.Enabled = true;
            }
            else
            {
                if (_tree.Opacity > 0.0d)
                {
                    _tree.ExpandAll();
                }
                else
                {
                    _tree.Opacity = 1.0d;
                }
            }
        }

        /// <summary>
        /// Hides by making the window fully transparent and collapsing it rather than closing it,
        /// so Show all can bring back the same window.
        /// </summary>
        private void hideAllButton_Click(object sender, EventArgs e)
        {
            if (_tree == null) return;

            if (_tree.Opacity > 0.0d)
            {
                _tree.Opacity = 0.0d;
                _tree.CollapseAll();
            }
        }

        /// <summary>
        /// Removal needs both a selected mapped event and at least one selected Net2 event.
        /// </summary>
        private void eventListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            copyLeftButton.Enabled = eventListView.SelectedItems.Count > 0 && net2ListBox.SelectedIndices.Count > 0;
        }

        #region Static

        /// <summary>
        /// Appends the fixed Net2 event types to the static list without clearing it, so each call
        /// adds another full set. Event 1 has Show false: it stays out of the list box and
        /// GetNet2Alarms, but GetNet2Event still finds it.
        /// </summary>
        public static  void LoadAlarms()
        {
            Net2Events.Add(new Net2EventType(1, "Control Unit Reset", false));
            Net2Events.Add(new Net2EventType(12, "Valid code entered", true));
            Net2Events.Add(new Net2EventType(13, "Valid pin entered", true));
            Net2Events.Add(new Net2EventType(14, "Door Closed", true));
            Net2Events.Add(new Net2EventType(20, "Access permitted - token only", true));
            Net2Events.Add(new Net2EventType(21, "Access permitted - token + PIN", true));
            Net2Events.Add(new Net2EventType(22, "Access permitted - token + code", true));
            Net2Events.Add(new Net2EventType(23, "Access denied - invalid token", true));
            Net2Events.Add(new Net2EventType(24, "Access denied - invalid PIN", true));
            Net2Events.Add(new Net2EventType(25, "Access denied - invalid code", true));
            Net2Events.Add(new Net2EventType(26, "Access permitted - PIN only", true));
            Net2Events.Add(new Net2EventType(27, "Access permitted - code only", true));
            Net2Events.Add(new Net2EventType(28, "Door opened 1", true));
            Net2Events.Add(new Net2EventType(29, "Door relock", true));
            Net2Events.Add(new Net2EventType(30, "Access permitted - ANPR", true));
            Net2Events.Add(new Net2EventType(31, "Access denied - ANPR", true));
            Net2Events.Add(new Net2EventType(38, "Output 1", true));
            Net2Events.Add(new Net2EventType(39, "Output 2", true));
            Net2Events.Add(new Net2EventType(40, "Output 3", true));
            Net2Events.Add(new Net2EventType(41, "Output 4", true));
            Net2Events.Add(new Net2EventType(46, "Door opened 2", true));
            Net2Events.Add(new Net2EventType(47, "Door closed", true));
            Net2Events.Add(new Net2EventType(48, "Lock opened", true));
            Net2Events.Add(new Net2EventType(49, "Lock closed", true));
            Net2Events.Add(new Net2EventType(52, "Door bell pressed", true));
            Net2Events.Add(new Net2EventType(61, "Door not opened", true));
            Net2Events.Add(new Net2EventType(75, "Intruder alarm", true));
            Net2Events.Add(new Net2EventType(76, "Intruder alarm on partition", true));
            Net2Events.Add(new Net2EventType(85, "Fire alarm input", true));
            Net2Events.Add(new Net2EventType(87, "PIN not valid", true));
            Net2Events.Add(new Net2EventType(88, "Token not valid", true));
            Net2Events.Add(new Net2EventType(90, "Tamper", true));
            Net2Events.Add(new Net2EventType(91, "Mains failed", true));
            Net2Events.Add(new Net2EventType(92, "Door forced", true));
            Net2Events.Add(new Net2EventType(93, "Door left open", true));
            Net2Events.Add(new Net2EventType(96, "Keypad hacker", true));
            Net2Events.Add(new Net2EventType(100, "Input pressed", true));
            Net2Events.Add(new Net2EventType(101, "Input released", true));
            Net2Events.Add(new Net2EventType(112, "Access Denied - Lockdown in Progress", true));
            Net2Events.Add(new Net2EventType(500, "ACU not responding", true));
            Net2Events.Add(new Net2EventType(501, "ACU online", true));
            Net2Events.Add(new Net2EventType(550, "Operator", true));
            Net2Events.Add(new Net2EventType(551, "Alarm actioned", true));
            Net2Events.Add(new Net2EventType(576, "Anti-passback", true));
            Net2Events.Add(new Net2EventType(722, "Low battery", true));
            Net2Events.Add(new Net2EventType(723, "Battery critically low", true));
        }

        /// <summary>
        /// Linear search that returns the first entry with this id, or null if there is none; for
        /// example, 14 gives the entry named "Door Closed (14)".
        /// </summary>
        public static Net2EventType GetNet2Event(int id)
        {
            foreach (Net2EventType net2EventType in Net2Events)
            {
                if (net2EventType.Id == id)
                {
                    return net2EventType;
                }
            }

            
            return null;
        }

        /// <summary>
        /// Prefixes each shown event's display name, which already ends in its id, so prefix "P "
        /// and event 14 give "P Door Closed (14)"; before LoadAlarms runs, the result is empty.
        /// </summary>
        public static System.Collections.ObjectModel.Collection<string> GetNet2Alarms(string prefix)
        {
            var names = new System.Collections.ObjectModel.Collection<string>();
            foreach (var net2Event in Net2Events)
            {
                if (net2Event.Show)
                {
                    names.Add(prefix + net2Event.Name);
                }
            }
            return names;
        }

        #endregion

        private void net2ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // MouseMove fires repeatedly at the same spot; skipping unchanged points avoids
            // resetting the tooltip each time. _lastMouseLocation is static and shared by all
            // instances.
            if (_lastMouseLocation == e.Location)
            {
                return;
            }
            _lastMouseLocation = e.Location;
            // IndexFromPoint returns a negative value when the pointer is not over an item, for
            // example below the last one, so no tooltip is set there.
            int index = net2ListBox.IndexFromPoint(_lastMouseLocation);
            if (index >= 0)
            {
                toolTip1.SetToolTip(net2ListBox, net2ListBox.Items[index].ToString());
            }
        }

    }
}

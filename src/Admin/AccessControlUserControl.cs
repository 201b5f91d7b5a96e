/*
 * Edits one door item in an admin panel: the door is picked from a combo box, and up to 15 related
 * cameras or microphones are attached to it, each with its own event-mapping configuration.
 * FillList fills the door choices, FillContent loads the device list and configurations from the
 * item's properties, and UpdateItem writes them back. The hidden cameraListBox holds the Item
 * objects in the same order as the visible cameraListView, so a list view index is used directly
 * as a list box index. Programmatic fills set _ignoreChanges so that only user actions raise
 * ConfigurationChangedByUser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Xml;
using System.Text;
using System.IO;
using VideoOS.Platform;
using VideoOS.Platform.UI;
using AccessControl.Classes;

using Paxton.Net2.OemClientLibrary;

namespace AccessControl.Admin
{
    /// <summary>
    /// User control for Paxton Access Control plug-in
    /// </summary>
    public partial class AccessControlUserControl : UserControl
    {
        /// <summary>
        /// Checked only when adding through the pickers; FillContent loads as many stored devices
        /// as it finds.
        /// </summary>
        const int maxDevices = 15;

        /// <summary>
        /// The last picked device, reused as the preselection of the next picker; cameras and
        /// microphones share it.
        /// </summary>
        private Item _selectedDeviceItem;
        /// <summary>
        /// Follows the list box count: set by FillContent, raised on add, lowered per removed list
        /// view entry, and reset by ClearContent.
        /// </summary>
        private int _deviceCount;
        /// <summary>
        /// True while FillContent or FillList runs, so selection changes they cause do not reach
        /// ConfigurationChangedByUser.
        /// </summary>
        private bool _ignoreChanges;
        private OemClient _net2Client;
        /// <summary>
        /// Device ObjectId to ViewItemConfiguration; built by FillContent, filled lazily by map
        /// events, reset on delete and read by UpdateItem.
        /// </summary>
        private Hashtable _paxtonConfig;


        internal event EventHandler ConfigurationChangedByUser;

        public AccessControlUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// doorNames and doorSerials are parallel lists. Each entry is a ListViewItem with Text =
        /// name, Name = "name - serial" and Tag = serial; for example "Front" and "1234" give the
        /// Name "Front - 1234". When several serials match selectedSerial, the last one stays
        /// selected.
        /// </summary>
        private void FillListView(List<string> doorNames, List<string> doorSerials, string selectedSerial)
        {
            doorComboBox.Items.Clear();
            for (int i = 0; i < doorNames.Count; i++)
            {
                string itemName = String.Format("{0} - {1}", doorNames[i], doorSerials[i]);
                ListViewItem item = new ListViewItem(doorNames[i])
                { Name = itemName, Tag = doorSerials[i] };
                doorComboBox.Items.Add(item);
                if (doorSerials[i] == selectedSerial)
                {
                    doorComboBox.SelectedIndex = i;
                }
            }
        }

        // Property to get and set DisplayName in combo box
        internal string DisplayName
        {
            // Needs a selected entry. The " - serial" suffix is removed from Name, so "Front -
            // 1234" returns "Front".
            get
            {
                ListViewItem selectedItem = (ListViewItem)doorComboBox.SelectedItem;
                // name includes serial number at the end, so strip it off
                return selectedItem.Name.Replace(" - " + selectedItem.Tag, "");
            } 
            // Item 0 is selected as a fallback, then the last entry whose Text equals the value.
            // Only entries already in the combo box can match, so an empty box selects nothing.
            set 
            {
                if (doorComboBox.Items.Count > 0)
                {
                    doorComboBox.SelectedItem = doorComboBox.Items[0];
                }
                foreach (ListViewItem sel in doorComboBox.Items)
                {
                    if (sel.Text == value)
                    {
                        doorComboBox.SelectedItem = sel;
                    }
                }
            }
        }

        // Only used privately
        private int Serial
        {
            // Returns 0 when no door is selected; int.Parse throws if the Tag is not numeric.
            get
            {
                ListViewItem selectedItem = (ListViewItem)doorComboBox.SelectedItem;
                if(selectedItem != null) {
                    return int.Parse(selectedItem.Tag.ToString());
                }
                return 0;
            }
        }
        

        /// <summary>
        /// An event for notifying a change by the user.
        /// </summary>
        private void OnUserChange(object sender, EventArgs e)
        {
            // The event always reports this control as sender with empty arguments, whatever was
            // passed in.
            if (ConfigurationChangedByUser != null && _ignoreChanges == false)
            {
                ConfigurationChangedByUser(this, new EventArgs());
            }
        }

        /// <summary>
        /// A null item leaves the lists unchanged.
        /// </summary>
        internal void FillContent(Item item, Item systemItem)
        {
            if (item == null)
                return;

            _ignoreChanges = true;
            cameraListBox.Items.Clear();    // only used internally to keep track of the devices
            cameraListView.Items.Clear();

            DisplayName = item.Name;
            // A missing or non-numeric count stays 0 and loads no devices.
            int cameraCount = 0;
            if (item.Properties.ContainsKey(AccessControlDefinition.CameraCount))
                int.TryParse(item.Properties[AccessControlDefinition.CameraCount], out cameraCount);
            _paxtonConfig = new Hashtable();
            for (int i = 0; i < cameraCount; i++)
            {
                string id = String.Format(AccessControlDefinition.RelatedFQIDi, i);
                // Loading stops at the first missing index, so with count 3 and only index 0
                // present, one device loads.
                if (!item.Properties.ContainsKey(id))
                    break;

                FQID fqid = new FQID(item.Properties[id]);

                XmlDocument xmldoc = new XmlDocument();
                // No resolver, so parsing the stored XML fetches no external entities or DTDs.
                xmldoc.XmlResolver = null;

                string xmlName = String.Format(AccessControlDefinition.XMLi, i);
                if (item.Properties.ContainsKey(xmlName))
                {
                    // Stored XML is compressed and has its angle brackets replaced by XmlLess and
                    // XmlMore markers; both steps are reversed here. Without a stored XML, the
                    // configuration starts from an empty document.
                    string xmlString = Compress.InflateXml(item.Properties[xmlName]);
                    xmldoc.InnerXml = xmlString.Replace(ViewItemConfiguration.XmlLess, "<").Replace(ViewItemConfiguration.XmlMore, ">");
                }
                ViewItemConfiguration viewItemConfiguration = new ViewItemConfiguration(xmldoc);
                // The configuration is kept even for devices that are not shown below.
                _paxtonConfig[fqid.ObjectId] = viewItemConfiguration;

                // Devices that cannot be found, or whose Enabled property is "No", never enter
                // cameraListBox, so a later UpdateItem does not write them back.
                Item existingItem = VideoOS.Platform.Configuration.Instance.GetItem(fqid);
                if (existingItem != null)
                {
                    bool enabled = true;
                    if (existingItem.Properties != null)
                    {
                        if (existingItem.Properties.ContainsKey("Enabled"))
                        {
                            string isEnabled = existingItem.Properties["Enabled"];
                            if (isEnabled != null && isEnabled == "No")
                                enabled = false;
                        }
                    }
                    if(enabled)
                    {
                        cameraListBox.Items.Add(existingItem);
                        // Image indexes 0, 1 and 2 are the camera, microphone and output icons of
                        // imageList1.
                        if (fqid.Kind == Kind.Camera)
                            cameraListView.Items.Add(existingItem.Name, 0);
                        if (fqid.Kind == Kind.Microphone)
                            cameraListView.Items.Add(existingItem.Name, 1);
                        if (fqid.Kind == Kind.Output)
                            cameraListView.Items.Add(existingItem.Name, 2);
                    }
                }
            }
            _deviceCount = cameraListBox.Items.Count;
            _ignoreChanges = false;
        }

        /// <summary>
        /// Filling the combo box sets SelectedIndex, which would otherwise raise a user change.
        /// </summary>
        internal void FillList(List<string> doorNames, List<string> doorSerials, string serial)
        {
            _ignoreChanges = true;

            FillListView(doorNames, doorSerials, serial);

            _ignoreChanges = false;
        }

        /// <summary>
        /// Devices are renumbered 0..n-1 in list box order, so after a delete the later devices
        /// move down one index. Entries at indexes at or above the new count are left in place;
        /// FillContent never reads past CameraCount.
        /// </summary>
        internal void UpdateItem(Item item)
        {
            item.Name = DisplayName;
            item.Properties[AccessControlDefinition.DOOR + AccessControlDefinition.SERIAL] = Serial.ToString(); 
            item.Properties[AccessControlDefinition.CameraCount] = cameraListBox.Items.Count.ToString();
            for (int i = 0; i < cameraListBox.Items.Count; i++)
            {
                string id = String.Format(AccessControlDefinition.RelatedFQIDi, i);
                Item cam = (Item)cameraListBox.Items[i];
                item.Properties[id] = cam.FQID.ToXmlNode().OuterXml;

                string xmlName = String.Format(AccessControlDefinition.XMLi, i);
                // The Hashtable gives null for an unknown ObjectId, for example a newly added
                // device with no mappings yet, and that leads to the else branch.
                ViewItemConfiguration viewItemConfiguration = _paxtonConfig[cam.FQID.ObjectId] as ViewItemConfiguration;
                if (viewItemConfiguration != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        XmlTextWriter writer = new XmlTextWriter(ms, Encoding.UTF8);
                        viewItemConfiguration.SerializeViewItem(writer);
                        // Flushing pushes the buffered XML into the stream; rewinding lets Deflate
                        // read it from the start.
                        writer.Flush();
                        ms.Position = 0;
                        item.Properties[xmlName] = Compress.Deflate(ms);
                        ms.Close();
                    }
                }
                else
                {
                    // A device without a configuration keeps no XML{i} of a device that stood at
                    // this index before.
                    item.Properties.Remove(xmlName);
                }
            }
        }

        /// <summary>
        /// Also disposes the Net2 client when there is one.
        /// </summary>
        internal void ClearContent()
        {
            doorComboBox.Items.Clear();
            cameraListBox.Items.Clear();
            cameraListView.Items.Clear();
            _deviceCount = 0;
            if (_net2Client != null)
            {
                _net2Client.Dispose();
                _net2Client = null;
            }
        }

        /// <summary>
        /// Open a dialog to allow the user to select a device.
        /// </summary>
        private void OnCameraSelect(object sender, EventArgs e)
        {
            // The check uses _deviceCount, so at 15 devices nothing more can be added.
            if (_deviceCount >= maxDevices)
            {
                string s = string.Format("Your quota of {0} devices is used up!", maxDevices);
                MessageBox.Show(s);
                return;
            }

            var itemPicker = new ItemPickerForm
            {                    
                KindFilter = Kind.Camera, 
                SelectedItem = _selectedDeviceItem,
                AutoAccept = true
            };

            itemPicker.Init();
            if (itemPicker.ShowDialog() == DialogResult.OK)
            {
                _selectedDeviceItem = itemPicker.SelectedItem;
                if (_selectedDeviceItem != null)
                {
                    // Duplicates are detected by Name, not by FQID, so two devices with the same
                    // name cannot both be added.
                    bool add = !cameraListBox.Items.Cast<Item>().Any(item => item.Name == _selectedDeviceItem.Name);
                    if (add)
                    {
                        cameraListBox.Items.Add(_selectedDeviceItem);
                        // No configuration is created here; UpdateItem then stores none for this
                        // device until events are mapped.
                        ListViewItem lvItem = new ListViewItem(_selectedDeviceItem.Name, 0);
                        cameraListView.Items.Add(lvItem);
                        _deviceCount++;
                        OnUserChange(buttonCameraSelect, null);
                    }
                }
            }
            // The picker is disposed on every path after the dialog closes.
            itemPicker.Dispose();
        }

        private void OnMicrophoneSelect(object sender, EventArgs e)
        {   
            // Same flow as OnCameraSelect, but filtered to microphones and shown with image 1.
            if (_deviceCount >= maxDevices)
            {
                string s = string.Format("Your quota of {0} devices is used up!", maxDevices);
                MessageBox.Show(s);
                return;
            }

            var itemPicker = new ItemPickerForm
            {                    
                KindFilter = Kind.Microphone, 
                SelectedItem = _selectedDeviceItem,
                AutoAccept = true
            };

            itemPicker.Init();
            if (itemPicker.ShowDialog() == DialogResult.OK)
            {
                _selectedDeviceItem = itemPicker.SelectedItem;
                if (_selectedDeviceItem != null)
                {
                    bool add = !cameraListBox.Items.Cast<Item>().Any(item => item.Name == _selectedDeviceItem.Name);
                    if (add)
                    {
                        cameraListBox.Items.Add(_selectedDeviceItem);
                        ListViewItem lvItem = new ListViewItem(_selectedDeviceItem.Name, 1);
                        cameraListView.Items.Add(lvItem);
                        _deviceCount++;
                        OnUserChange(buttonMicrophoneSelect, null);
                    }
                }
            }
            itemPicker.Dispose();
        }

        private void AccessControlUserControl_Load(object sender, EventArgs e)
        {
            var servers = VideoOS.Platform.Configuration.Instance.GetItems(ItemHierarchy.SystemDefined);
            // The microphone button stays visible only when some system-defined item has server
            // type "XPCO".
            int xprotectcoreserver = servers.Where(server => server.FQID.ServerId.ServerType == "XPCO").Count();
            buttonMicrophoneSelect.Visible = xprotectcoreserver > 0;
        }

        private void cameraListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Deselection also fires this event; only a new selection opens the menu.
            if (cameraListView.SelectedIndices.Count == 0)
                return;

            Point pt;
            foreach (ListViewItem lvItem in cameraListView.SelectedItems)
            {
                pt = cameraListView.Location;
                // Item positions are relative to the list view; adding its Location turns them
                // into this control's coordinates.
                contextMenuStrip1.Show(this, lvItem.Position.X + pt.X, lvItem.Position.Y + pt.Y);
                break;
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (cameraListView.SelectedIndices.Count == 0)
                return;

            foreach (int index in cameraListView.SelectedIndices)
            {
                // Relies on cameraListBox and cameraListView holding the same devices in the same
                // order.
                Item item = (Item)cameraListBox.Items[index];
                ViewItemConfiguration viewItemConfiguration = _paxtonConfig[item.FQID.ObjectId] as ViewItemConfiguration;
                if (viewItemConfiguration != null)
                {
                    int mileEventCount = 0;
                    foreach (object o in viewItemConfiguration.EventMappings.Values)
                    {
                        EventMapping eventMapping = o as EventMapping;
                        if (eventMapping != null)
                            mileEventCount += eventMapping.MileEventList.Count;
                    }
                    if (mileEventCount > 0)
                    {
                        string s;
                        if (mileEventCount == 1)
                            s = "An Event Mapping will be lost so are you sure?";
                        else
                            s = String.Format("{0} Event Mappings will be lost so are you sure?", mileEventCount);
                        DialogResult w = MessageBox.Show(s, "",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        // Answering No keeps the device and its mappings.
                        if (w == DialogResult.No)
                            continue;
                    }
                }
                // An empty configuration replaces the old one instead of removing it, so re-adding
                // this device starts with no mappings.
                _paxtonConfig[item.FQID.ObjectId] = new ViewItemConfiguration(new XmlDocument());
                cameraListBox.Items.RemoveAt(index);

                // MultiSelect is off, so this removes the single selected entry and lowers the
                // count once.
                foreach (ListViewItem lvItem in cameraListView.SelectedItems)
                {
                    cameraListView.Items.Remove(lvItem);
                    _deviceCount--;
                    OnUserChange(cameraListView, null);
                }
            }
        }

        private void mapEventsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (cameraListView.SelectedIndices.Count == 0)
                return;

            foreach (int index in cameraListView.SelectedIndices)
            {
                Item item = (Item)cameraListBox.Items[index];
                ViewItemConfiguration viewItemConfiguration = (ViewItemConfiguration)_paxtonConfig[item.FQID.ObjectId];
                // Created and stored before the dialog opens, so the entry remains even if the
                // user cancels.
                if (viewItemConfiguration == null)
                {
                    viewItemConfiguration = new ViewItemConfiguration(new XmlDocument());
                    _paxtonConfig[item.FQID.ObjectId] = viewItemConfiguration;
                }

                CameraEventMapper mapForm = new CameraEventMapper(DisplayName, item.Name, viewItemConfiguration);
                DialogResult w = mapForm.ShowDialog();
                mapForm.Dispose();
                // Only OK raises a user change; either way, just the first selected device is
                // handled.
                if (w != DialogResult.OK)
                    break;
                OnUserChange(mapForm, null);

                break;
            }
        }

        private void doorComboBox_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            // Suppressed while FillList runs, because _ignoreChanges is set then.
            OnUserChange(sender, e);
        }

    }
}

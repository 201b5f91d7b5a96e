/*
 * Edits a Net2 server item. FillContent loads the address, password, door list and compressed
 * event mapping from the item's properties into the controls, and UpdateItem writes them back. The
 * refresh button replaces the door list with the doors read from the Net2 server. Text edits,
 * mapping edits and refreshes raise ConfigurationChangedByUser, except while FillContent is
 * setting the controls. Door names and serials are kept in two lists that match by index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using AccessControl.Classes;
using Paxton.Net2.OemClientLibrary;
using VideoOS.Platform;

namespace AccessControl.Admin
{
    /// <summary>
    /// User control of a Net2 server item: address, password, the doors found on the Net2 server
    /// and the system-wide event mapping.
    /// </summary>
    public partial class PaxtonSystemUserControl : UserControl
    {
        /// <summary>
        /// Door n is _doorNames[n] with _doorSerials[n]. Each clear or add touches both lists, so
        /// they keep the same length, which FillDoorList and UpdateItem rely on.
        /// </summary>
        private readonly List<string> _doorNames = new List<string>();
        private readonly List<string> _doorSerials = new List<string>();
        /// <summary>
        /// Set only by FillContent. UpdateItem packs it, so an item must be filled before it is
        /// updated.
        /// </summary>
        private ViewItemConfiguration _viewItem;
        /// <summary>
        /// True while FillContent sets the text boxes, so those changes are not reported as user
        /// edits.
        /// </summary>
        private bool _ignoreChanges;

        internal event EventHandler ConfigurationChangedByUser;

        public PaxtonSystemUserControl()
        {
            InitializeComponent();
            eventMapping.ConfigurationChangedByUser += OnUserChange;
        }

        private void OnUserChange(object sender, EventArgs e)
        {
            if (ConfigurationChangedByUser != null && _ignoreChanges == false)
            {
                ConfigurationChangedByUser(this, new EventArgs());
            }
        }

        /// <summary>
        /// The compressed view item configuration, as the "XML" property holds it.
        /// </summary>
        internal static string Pack(ViewItemConfiguration viewItemConfiguration)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Serializes to UTF-8 XML in memory.
                XmlTextWriter writer = new XmlTextWriter(ms, Encoding.UTF8);
                viewItemConfiguration.SerializeViewItem(writer);
                writer.Flush();
                // The stream is rewound because Deflate reads from the current position to the
                // end. Without this step, nothing would be packed.
                ms.Position = 0;
                return Compress.Deflate(ms);
            }
        }

        internal void FillContent(Item item)
        {
            if (item == null)
                return;

            _ignoreChanges = true;
            string value;
            // A missing property falls back to ServerDefault and an empty password.
            serverTextBox.Text = item.Properties.TryGetValue(AccessControlDefinition.SERVER, out value) ? value : AccessControlDefinition.ServerDefault;
            passwordTextBox.Text = item.Properties.TryGetValue(AccessControlDefinition.PASSWORD, out value) ? value : "";

            _doorNames.Clear();
            _doorSerials.Clear();
            int count;
            // A missing or non-numeric count gives no doors. A door without both its name key and
            // its serial key is skipped. For example, with a count of "3" where door 1 lacks its
            // serial, the lists hold doors 0 and 2 at indexes 0 and 1.
            if (item.Properties.TryGetValue(AccessControlDefinition.DOOR + "S", out value) && int.TryParse(value, out count))
            {
                for (int n = 0; n < count; n++)
                {
                    string nameKey = AccessControlDefinition.DOOR + n;
                    string name, serial;
                    if (item.Properties.TryGetValue(nameKey, out name) && item.Properties.TryGetValue(nameKey + AccessControlDefinition.SERIAL, out serial))
                    {
                        _doorNames.Add(name);
                        _doorSerials.Add(serial);
                    }
                }
            }
            FillDoorList();

            // With XmlResolver set to null, loading the XML resolves no external resources.
            var configData = new XmlDocument { XmlResolver = null };
            if (item.Properties.TryGetValue(AccessControlDefinition.XMLUnadorned, out value))
            {
                // The inflated text has its XmlLess and XmlMore markers turned back into angle
                // brackets before parsing. Without the property, the configuration is built from
                // an empty document.
                configData.InnerXml = Compress.InflateXml(value).Replace(ViewItemConfiguration.XmlLess, "<").Replace(ViewItemConfiguration.XmlMore, ">");
            }
            _viewItem = new ViewItemConfiguration(configData);
            eventMapping.Fill(_viewItem);

            // The license text is read again on each fill.
            licenseLabel.Text = PaxtonLicenseHandler.LicenseInfo();
            _ignoreChanges = false;
        }

        internal void UpdateItem(Item item)
        {
            // The item's name follows the address typed.
            item.Name = serverTextBox.Text;
            item.Properties[AccessControlDefinition.SERVER] = serverTextBox.Text;
            item.Properties[AccessControlDefinition.PASSWORD] = passwordTextBox.Text;
            // The count is written before entries 0 to count-1. Keys of higher numbers from an
            // earlier, longer list remain but are not read back, because FillContent stops at the
            // count.
            item.Properties[AccessControlDefinition.DOOR + "S"] = _doorNames.Count.ToString();
            for (int n = 0; n < _doorNames.Count; n++)
            {
                item.Properties[AccessControlDefinition.DOOR + n] = _doorNames[n];
                item.Properties[AccessControlDefinition.DOOR + n + AccessControlDefinition.SERIAL] = _doorSerials[n];
            }
            // The mapping panel's Save runs before Pack, so anything it writes back into _viewItem
            // is included.
            eventMapping.Save();
            item.Properties[AccessControlDefinition.XMLUnadorned] = Pack(_viewItem);
        }

        internal void ClearContent()
        {
            // Setting these texts fires OnTextChanged while _ignoreChanges is false, so clearing
            // raises ConfigurationChangedByUser. The event mapping panel is left as it was.
            serverTextBox.Text = "";
            passwordTextBox.Text = "";
            _doorNames.Clear();
            _doorSerials.Clear();
            doorListBox.Items.Clear();
        }

        private void FillDoorList()
        {
            doorListBox.Items.Clear();
            for (int n = 0; n < _doorNames.Count; n++)
            {
                // Shown as "name - serial".
                doorListBox.Items.Add(String.Format("{0} - {1}", _doorNames[n], _doorSerials[n]));
            }
        }

        /// <summary>
        /// Asks the Net2 server for its doors (ACUs). When it cannot be reached or refuses the
        /// password, a message says so and the door list stays as it was.
        /// </summary>
        private void refreshButton_Click(object sender, EventArgs e)
        {
            // The client uses the address as typed and the fixed RemotePort. Disposing it at the
            // end of the block disconnects it.
            using (var client = new OemClient(serverTextBox.Text, AccessControlDefinition.RemotePort))
            {
                var session = client.AuthenticateUser(AccessControlDefinition.UserDefaultId, passwordTextBox.Text);
                // A null session (server not reached) or an empty one (password refused) skips
                // ViewDoors. ViewDoors may also give null itself. In each case LastErrorMessage
                // holds the reason shown.
                IDoors doors = session != null && session.Count > 0 ? client.ViewDoors() : null;
                if (doors == null)
                {
                    MessageBox.Show("Cannot read the doors from the Net2 server: " + client.LastErrorMessage, "Refresh doors",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The lists are replaced only after the read succeeded. The serial kept is the
                // door's ACU address as text.
                _doorNames.Clear();
                _doorSerials.Clear();
                foreach (IDoorView door in doors.DoorsList())
                {
                    _doorNames.Add(door.Name);
                    _doorSerials.Add(door.Address.ToString());
                }
                // The data set is released once the names and addresses are copied.
                doors.DoorsDataSource.Dispose();
            }
            FillDoorList();
            // The new list is only on screen. It reaches the item in UpdateItem, so a change is
            // signalled.
            OnUserChange(refreshButton, null);
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            OnUserChange(sender, e);
        }
    }
}

/*
 * Exercises the door item manager through its detail control and the host form. A new door takes
 * the first Net2 ACU that no other door holds; the operator can switch its ACU and add cameras and
 * microphones, each with its own event mappings. The saved item is then read back and filled into
 * the control again. The site's ACUs are Front door, Back door and Store room, which appear as
 * 1001, 1002 and 1003 in the Net2 calls. Each test deletes its doors in finally, so the next one
 * starts with every ACU free.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PluginHost;
using VideoOS.Platform;
using Xunit;

namespace AccessControl.Tests
{
    [Collection("Plugin")]
    public class DoorTests
    {
        private readonly PluginFixture _plugin;

        public DoorTests(PluginFixture plugin)
        {
            _plugin = plugin;
        }

        [Fact]
        public void Door_gets_a_free_acu_and_its_devices_and_comes_back_as_saved()
        {
            var manager = _plugin.DoorNode.ItemManager;
            try
            {
                Assert.True(manager.IsContextMenuValid("ADD"));
                Item door;
                using (var form = PluginFixture.Show(manager.GenerateDetailUserControl()))
                {
                    // NewItem names the door after the first free ACU, Front door here, since none
                    // is taken yet.
                    door = _plugin.NewItem(_plugin.DoorNode, _plugin.Server);
                    Assert.Equal("Front door", door.Name);
                    manager.FillUserControl(door);
                    var combo = PluginFixture.Find<ComboBox>(form, "doorComboBox");
                    combo.SelectedItem = combo.Items.Cast<ListViewItem>().Single(i => i.Text == "Back door");
                    // FrontCamera is picked twice but listed once, so a device already on the door
                    // is not added again.
                    foreach (Item device in new Item[] { _plugin.FrontCamera, _plugin.BackCamera, _plugin.Microphone, _plugin.FrontCamera })
                        PluginFixture.Pick(form, device);
                    var devices = PluginFixture.Find<ListView>(form, "cameraListView");
                    Assert.Equal(new[] { "Front door camera", "Back door camera", "Front door microphone" }, devices.Items.Cast<ListViewItem>().Select(i => i.Text));

                    // Device 0, the front camera, maps event 92 to the recording event; device 1,
                    // the back camera, maps it to the alarm event.
                    PluginFixture.MapDevice(form, 0, dialog => PluginFixture.Map(dialog, "Door forced (92)", "Door forced recording"), "OKButton");
                    PluginFixture.MapDevice(form, 1, dialog => PluginFixture.Map(dialog, "Door forced (92)", "Door forced alarm"), "OKButton");
                    // Deleting a device that has a mapping asks first; answering Yes removes the
                    // front camera, and the back camera moves to index 0.
                    devices.Items[0].Selected = true;
                    var warning = Modal.AnswerMessage(DialogResult.Yes);
                    PluginFixture.Field<ToolStripMenuItem>(form.Controls[0], "deleteToolStripMenuItem").PerformClick();
                    Assert.Equal("An Event Mapping will be lost so are you sure?", warning());
                    Assert.True(manager.ValidateAndSaveUserControl());
                }

                // The save stores the chosen ACU's serial, the device count and each device's FQID
                // under RelatedFQID plus its index; index 0 now holds the back camera.
                door = manager.GetItems(_plugin.Server).Single();
                Assert.Equal("Back door", door.Name);
                Assert.Equal("1002", door.Properties["DOORSERIAL"]);
                Assert.Equal("2", door.Properties["CameraCount"]);
                Assert.Equal(_plugin.BackCamera.FQID, new FQID(door.Properties["RelatedFQID0"]));

                using (var form = PluginFixture.Show(manager.GenerateDetailUserControl()))
                {
                    manager.FillUserControl(door);
                    Assert.Equal("Back door", ((ListViewItem)PluginFixture.Find<ComboBox>(form, "doorComboBox").SelectedItem).Text);
                    var devices = PluginFixture.Find<ListView>(form, "cameraListView");
                    Assert.Equal(new[] { "Back door camera", "Front door microphone" }, devices.Items.Cast<ListViewItem>().Select(i => i.Text));
                    // The back camera's alarm mapping moved with it from index 1 to index 0.
                    PluginFixture.MapDevice(form, 0, dialog =>
                        Assert.Equal(new[] { "Door forced alarm" }, PluginFixture.Mapped(dialog, "Door forced (92)")), "cancelButton");

                    // The site's other cameras fill the door up to 15 devices; then neither
                    // picker opens.
                    foreach (Item camera in PluginFixture.SiteItems.Where(i => i.FQID.Kind == Kind.Camera && !i.Equals(_plugin.BackCamera)))
                        PluginFixture.Pick(form, camera);
                    // Fifteen is the cap: once it is reached, both the camera and the microphone
                    // buttons show the quota message instead of a picker.
                    Assert.Equal(15, devices.Items.Count);
                    foreach (string button in new[] { "buttonCameraSelect", "buttonMicrophoneSelect" })
                    {
                        var refusal = Modal.AnswerMessage(DialogResult.OK);
                        PluginFixture.Find<Button>(form, button).PerformClick();
                        Assert.Equal("Your quota of 15 devices is used up!", refusal());
                    }
                }
                HostForm.Delete(_plugin.DoorNode, door);
                Assert.Empty(manager.GetItems(_plugin.Server));
            }
            finally
            {
                _plugin.DeleteDoors();
            }
        }

        [Fact]
        public void A_device_put_in_place_of_a_removed_one_gets_none_of_its_mapping()
        {
            var manager = _plugin.DoorNode.ItemManager;
            try
            {
                Item door = _plugin.AddDoor("Front door", new[] { _plugin.FrontCamera }, "Door forced (92)", "Door forced recording");
                using (var form = PluginFixture.Show(manager.GenerateDetailUserControl()))
                {
                    manager.FillUserControl(door);
                    PluginFixture.Find<ListView>(form, "cameraListView").Items[0].Selected = true;
                    Modal.AnswerMessage(DialogResult.Yes);
                    PluginFixture.Field<ToolStripMenuItem>(form.Controls[0], "deleteToolStripMenuItem").PerformClick();
                    // The back camera takes the removed front camera's index 0, yet its dialog
                    // must show no mapping for event 92, so mappings follow the device and not its
                    // position.
                    PluginFixture.Pick(form, _plugin.BackCamera);
                    Assert.True(manager.ValidateAndSaveUserControl());

                    manager.FillUserControl(manager.GetItem(door.FQID));
                    PluginFixture.MapDevice(form, 0, dialog =>
                        Assert.Empty(PluginFixture.Mapped(dialog, "Door forced (92)")), "cancelButton");
                }
            }
            finally
            {
                _plugin.DeleteDoors();
            }
        }

        [Fact]
        public void No_door_is_made_when_every_acu_has_one()
        {
            var manager = _plugin.DoorNode.ItemManager;
            try
            {
                foreach (string acu in new[] { "Front door", "Back door", "Store room" })
                    _plugin.AddDoor(acu, new Item[0]);
                // With every ACU held by a door, ADD is refused and NewItem returns null after the
                // message, so no fourth door is made.
                Assert.False(manager.IsContextMenuValid("ADD"));
                var message = Modal.AnswerMessage(DialogResult.OK);
                Assert.Null(_plugin.NewItem(_plugin.DoorNode, _plugin.Server));
                Assert.Equal("No free Access Control Units found. Try to refresh ACUs!", message());
                Assert.Equal(3, manager.GetItems().Count);
            }
            finally
            {
                _plugin.DeleteDoors();
            }
        }

        [Fact]
        public void An_edited_door_lists_its_own_acu_and_the_free_ones()
        {
            var manager = _plugin.DoorNode.ItemManager;
            try
            {
                Item front = _plugin.AddDoor("Front door", new Item[0]);
                _plugin.AddDoor("Back door", new Item[0]);
                using (var form = PluginFixture.Show(manager.GenerateDetailUserControl()))
                {
                    manager.FillUserControl(front);
                    var combo = PluginFixture.Find<ComboBox>(form, "doorComboBox");
                    // Back door, which the other door holds, is left out; the edited door's own
                    // ACU stays listed and selected.
                    Assert.Equal(new[] { "Front door", "Store room" }, combo.Items.Cast<ListViewItem>().Select(i => i.Text));
                    Assert.Equal("Front door", ((ListViewItem)combo.SelectedItem).Text);
                }
            }
            finally
            {
                _plugin.DeleteDoors();
            }
        }

        [Fact]
        public void Door_status_comes_from_net2_and_acu_events()
        {
            var manager = _plugin.DoorNode.ItemManager;
            try
            {
                Item door = _plugin.AddDoor("Store room", new Item[0]);
                var details = new XmlDocument();
                details.LoadXml(manager.GetItemStatusDetails(door, "en-US"));
                // Reads one status detail's integer by its detailname from the XML the manager
                // returns.
                string Flag(string name) => details.SelectSingleNode("/details/detail[@detailname='" + name + "']/detail_integer").InnerText;
                Assert.Equal("1", Flag("DoorClosed"));
                Assert.Equal("0", Flag("DoorOpen"));

                // A door that was added but not yet saved has no ACU, and does not stop the alarm.
                Assert.True(manager.IsContextMenuValid("ADD"));
                _plugin.NewItem(_plugin.DoorNode, _plugin.Server);
                int events = _plugin.Events.Count;
                // Event 500 on ACU 1003 raises an analytics event and turns the saved door's state
                // to Error; event 501 brings it back to Ok, which is polled because the change
                // comes asynchronously.
                _plugin.Net2.RaiseAccessEvent(1003, 500);
                Wait.Until(() => _plugin.Events.Count > events);
                Assert.Equal(OperationalState.Error, manager.GetOperationalState(door));
                _plugin.Net2.RaiseAccessEvent(1003, 501);
                Wait.Until(() => manager.GetOperationalState(door) == OperationalState.Ok);

                // Known event types carry the Net2 prefix and the event number, and list only
                // shown events: forced (92) is included and reset (1) is not.
                var known = manager.GetKnownEventTypes();
                Assert.Contains("Net2 Door forced (92)", known);
                Assert.DoesNotContain("Net2 Control Unit Reset (1)", known);
            }
            finally
            {
                _plugin.DeleteDoors();
            }
        }
    }
}

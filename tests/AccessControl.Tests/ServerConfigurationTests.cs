/*
 * Configures a second server item through its detail control. A refresh with a wrong password
 * shows a message and lists no doors, while the right password lists the site's three doors. The
 * save stores the doors and a new mapping, and the background plugin then follows that mapping.
 * The finally block deletes the added doors and the server, leaving only the fixture's server.
 */
using System.Linq;
using System.Windows.Forms;
using PluginHost;
using VideoOS.Platform;
using Xunit;

namespace AccessControl.Tests
{
    [Collection("Plugin")]
    public class ServerConfigurationTests
    {
        private readonly PluginFixture _plugin;

        public ServerConfigurationTests(PluginFixture plugin)
        {
            _plugin = plugin;
        }

        [Fact]
        public void Server_refreshes_its_doors_saves_its_mapping_and_is_deleted()
        {
            var manager = _plugin.ServerNode.ItemManager;
            // The fixture's server must be Ok before a second one is added.
            Assert.Equal(OperationalState.Ok, manager.GetOperationalState(_plugin.Server));
            Item server;
            using (var form = PluginFixture.Show(manager.GenerateDetailUserControl()))
            {
                server = _plugin.NewItem(_plugin.ServerNode, null);
                Assert.Equal("LocalHost", server.Properties["SERVER"]);
                manager.FillUserControl(server);
                var doors = PluginFixture.Find<ListBox>(form, "doorListBox");

                PluginFixture.Find<TextBox>(form, "passwordTextBox").Text = "wrong";
                // The answer is armed before the click, since the error message box would block
                // the refresh.
                var message = Modal.AnswerMessage(DialogResult.OK);
                PluginFixture.Find<Button>(form, "refreshButton").PerformClick();
                Assert.Contains("Cannot read the doors", message());
                Assert.Empty(doors.Items);

                PluginFixture.Find<TextBox>(form, "passwordTextBox").Text = PluginFixture.Password;
                PluginFixture.Find<Button>(form, "refreshButton").PerformClick();
                // Doors keep this order when saved, so index 1 gives DOOR1 as "Back door" with
                // serial "1002".
                Assert.Equal(new[] { "Front door - 1001", "Back door - 1002", "Store room - 1003" }, doors.Items.Cast<string>());
                PluginFixture.Map(PluginFixture.Find<Control>(form, "eventMapping"), "Access permitted - token only (20)", "Door forced recording");
                Assert.True(manager.ValidateAndSaveUserControl());
            }
            try
            {
                // The item is read again from the manager so the checks see the saved properties.
                server = manager.GetItem(server.FQID);
                Assert.Equal("3", server.Properties["DOORS"]);
                Assert.Equal("Back door", server.Properties["DOOR1"]);
                Assert.Equal("1002", server.Properties["DOOR1SERIAL"]);

                // The saved mapping, of the latest server, is the one the background plugin now
                // follows.
                _plugin.AddDoor("Back door", new Item[0]);
                int triggers = _plugin.Triggers.Count;
                // Event 20 on ACU 1002 is the newly mapped "Access permitted - token only (20)".
                // The wait passes only for a trigger whose second FQID is the recording event's,
                // counted from before the event.
                _plugin.Net2.RaiseAccessEvent(1002, 20);
                Wait.Until(() => _plugin.Since(_plugin.Triggers, triggers).Any(t => t.Item2.Equals(_plugin.RecordEvent.FQID)));
            }
            finally
            {
                _plugin.DeleteDoors();
                // The doors are deleted before the server that holds them.
                HostForm.Delete(_plugin.ServerNode, server);
            }
            // Only the fixture's own server is left after the deletion.
            Assert.Equal(new[] { _plugin.Server }, manager.GetItems());
        }
    }
}

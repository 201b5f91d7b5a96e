/*
 * Checks what the plug-in definition builds on load. There is one server kind with one door kind,
 * and each has its security actions, context menu commands and map icon. The definition's own user
 * control is a help page.
 */
using System.Linq;
using VideoOS.Platform;
using Xunit;

namespace AccessControl.Tests
{
    [Collection("Plugin")]
    public class PluginLoadTests
    {
        private readonly PluginFixture _plugin;

        public PluginLoadTests(PluginFixture plugin)
        {
            _plugin = plugin;
        }

        [Fact]
        public void Init_builds_server_and_door_kinds_with_menus_and_actions()
        {
            var server = _plugin.Definition.ItemNodes.Single();
            var door = server.Children.Single();
            Assert.Equal("Net2 Server", server.Name);
            Assert.Equal("Door", door.Name);
            // Assert.Equal compares sequences in order, so the order of the actions matters as
            // well as their contents.
            Assert.Equal(new[] { "SILENCEALARMS", "INITIATELOCKDOWN", "ENDLOCKDOWN", "GENERIC_WRITE", "GENERIC_READ" },
                server.SecurityActions.Select(a => a.Action));
            Assert.Equal(new[] { "OPENDOOR", "CLOSEDOOR", "SILENCEALARM", "GENERIC_WRITE", "GENERIC_READ" },
                door.SecurityActions.Select(a => a.Action));
            // Each menu holds the first three actions of its kind, without GENERIC_WRITE and
            // GENERIC_READ.
            Assert.Equal(new[] { "SILENCEALARMS", "INITIATELOCKDOWN", "ENDLOCKDOWN" }, server.ContextMenu.Select(m => m.Command));
            Assert.Equal(new[] { "OPENDOOR", "CLOSEDOOR", "SILENCEALARM" }, door.ContextMenu.Select(m => m.Command));
            Assert.NotNull(server.MapIcon);
            Assert.NotNull(door.MapIcon);
            using (var form = PluginFixture.Show(_plugin.Definition.GenerateUserControl()))
            {
                // Show adds the control as the form's only child, so Controls[0] is the control
                // the definition generated.
                Assert.IsType<HelpPage>(form.Controls[0]);
            }
        }
    }
}

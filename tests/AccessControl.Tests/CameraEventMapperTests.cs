/*
 * Tests the camera event-mapping dialog and panel against a view item's EventMappingTable, which
 * is keyed by Net2 event number and holds, for each number, the FQIDs of the host events it is
 * mapped to. Open queues the actions to run on the modal dialog and the button that closes it,
 * then shows the dialog. What the view item holds afterwards shows what the OK and cancel paths
 * kept.
 */
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AccessControl.Admin;
using AccessControl.Classes;
using Xunit;

namespace AccessControl.Tests
{
    [Collection("Plugin")]
    public class CameraEventMapperTests
    {
        private readonly PluginFixture _plugin;

        public CameraEventMapperTests(PluginFixture plugin)
        {
            _plugin = plugin;
        }

        private static void Open(ViewItemConfiguration viewItem, System.Action<Form> action, string button)
        {
            // The answer is queued before ShowDialog because ShowDialog does not return until the
            // dialog closes, and only the queued callback closes it.
            Modal.Answer(dialog =>
            {
                action(dialog);
                PluginFixture.Find<Button>(dialog, button).PerformClick();
            });
            using (var mapper = new CameraEventMapper("Front door", "Front door camera", viewItem))
            {
                mapper.ShowDialog();
            }
        }

        [Fact]
        public void Ok_keeps_the_mapping_cancel_drops_it_and_the_window_comes_back_where_it_was()
        {
            var viewItem = new ViewItemConfiguration();
            Open(viewItem, dialog =>
            {
                PluginFixture.Map(dialog, "Door forced (92)", "Door forced alarm");
                PluginFixture.Map(dialog, "Door forced (92)", "Door forced recording");
            }, "OKButton");
            // OK stores both host events for event 92, in the order they were mapped.
            var mapping = (EventMapping)viewItem.EventMappingTable[92];
            Assert.Equal(new[] { _plugin.AlarmEvent.FQID, _plugin.RecordEvent.FQID }, mapping.MileEventList);

            Open(viewItem, dialog =>
            {
                Assert.Equal(new[] { "Door forced alarm", "Door forced recording" }, PluginFixture.Mapped(dialog, "Door forced (92)"));
                PluginFixture.Map(dialog, "Door Closed (14)", "Door forced alarm");

                // Show all opens an EventMapTree listing the mapped events; hide all only makes it
                // transparent, and the later empty check shows that cancel closes it.
                PluginFixture.Find<Button>(dialog, "showAllButton").PerformClick();
                var tree = Application.OpenForms.OfType<EventMapTree>().Single();
                Assert.Contains("Door forced (92)", PluginFixture.Nodes(PluginFixture.Find<TreeView>(tree, "mapTreeView").Nodes).Select(n => n.Text));
                PluginFixture.Find<Button>(dialog, "hideAllButton").PerformClick();
                Assert.Equal(0d, tree.Opacity);
                dialog.SetBounds(40, 50, 700, 400);
            }, "cancelButton");
            // Cancel leaves event 14 with an empty event list, so the mapping made in the
            // cancelled dialog is dropped.
            Assert.Empty(((EventMapping)viewItem.EventMappingTable[14]).MileEventList);
            Assert.Empty(Application.OpenForms.OfType<EventMapTree>());

            // The bounds set before cancelling are the ones the reopened dialog starts with.
            Open(viewItem, dialog => Assert.Equal(new Rectangle(40, 50, 700, 400), dialog.Bounds), "cancelButton");
        }

        [Fact]
        public void A_stored_mapping_without_an_event_list_keeps_both_editors_in_step()
        {
            // "Access denied - ANPR (31)" is listed first, so every Net2 event after it would
            // address the wrong mapping.
            var viewItem = new ViewItemConfiguration { EventMappingTable = new Hashtable { { 31, new EventMapping(31, "Access denied - ANPR", null) } } };
            Open(viewItem, dialog => PluginFixture.Map(dialog, "Door forced (92)", "Door forced alarm"), "OKButton");
            Assert.Equal(new[] { _plugin.AlarmEvent.FQID }, ((EventMapping)viewItem.EventMappingTable[92]).MileEventList);

            viewItem.EventMappingTable = new Hashtable { { 31, new EventMapping(31, "Access denied - ANPR", null) } };
            var panel = new Panels.EventMapping();
            using (PluginFixture.Show(panel))
            {
                // The panel is checked through Fill and Save on the same stored entry, so the
                // dialog and the panel must agree on which mapping each Net2 event addresses.
                panel.Fill(viewItem);
                PluginFixture.Map(panel, "Door forced (92)", "Door forced recording");
                panel.Save();
            }
            Assert.Equal(new[] { _plugin.RecordEvent.FQID }, ((EventMapping)viewItem.EventMappingTable[92]).MileEventList);
        }
    }
}

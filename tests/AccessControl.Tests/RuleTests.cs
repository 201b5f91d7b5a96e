using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using AccessControl.Background;
using AccessControl.Classes;
using VideoOS.Platform;
using Xunit;

namespace AccessControl.Tests
{
    [Collection("Plugin")]
    public class RuleTests
    {
        private readonly PluginFixture _plugin;

        public RuleTests(PluginFixture plugin)
        {
            _plugin = plugin;
        }

        [Fact]
        public void Queue_hands_on_every_item_in_order_on_its_own_thread_past_a_failing_one_before_close_returns()
        {
            var handled = new List<int>();
            var threads = new HashSet<int>();
            var queue = new ReactiveQueue<int>();
            queue.DequeueHandler += item =>
            {
                handled.Add(item);
                threads.Add(Thread.CurrentThread.ManagedThreadId);
                if (item == 50)
                    throw new InvalidOperationException("bad item");
            };
            for (int i = 1; i <= 100; i++)
                queue.Enqueue(i);
            queue.Close();
            Assert.Equal(100, handled.Count);
            for (int i = 0; i < 100; i++)
                Assert.Equal(i + 1, handled[i]);
            Assert.DoesNotContain(Thread.CurrentThread.ManagedThreadId, threads);
            Assert.Single(threads);
        }

        [Fact]
        public void Mapping_comes_back_from_its_compressed_item_property()
        {
            var written = new ViewItemConfiguration
            {
                EventMappingTable = new Hashtable
                {
                    { 92, new EventMapping(92, "Door forced (92)", new List<FQID> { _plugin.AlarmEvent.FQID, _plugin.RecordEvent.FQID }) },
                    { 20, new EventMapping(20, "Access permitted - token only (20)", new List<FQID>()) }
                }
            };
            string property;
            using (var ms = new MemoryStream())
            {
                var writer = new XmlTextWriter(ms, Encoding.UTF8);
                written.SerializeViewItem(writer);
                writer.Flush();
                ms.Position = 0;
                property = Compress.Deflate(ms);
            }

            Hashtable read = PluginFixture.Mapping(property).EventMappingTable;
            Assert.Equal(2, read.Count);
            Assert.Equal(new[] { _plugin.AlarmEvent.FQID, _plugin.RecordEvent.FQID }, ((EventMapping)read[92]).MileEventList);
            Assert.Empty(((EventMapping)read[20]).MileEventList);
        }
    }
}

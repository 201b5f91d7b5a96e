/*
 * Tests two parts that need no fixture. One is the queue that hands items to a handler on its own
 * thread. The other is the XML round trip of a view item's configuration and event mapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using AccessControl.Background;
using AccessControl.Classes;
using VideoOS.Platform;
using Xunit;

namespace AccessControl.Tests
{
    public class RuleTests
    {
        [Fact]
        public void Queue_hands_on_every_item_in_order_on_its_own_thread_past_a_failing_one_before_close_returns()
        {
            var handled = new List<int>();
            var threads = new HashSet<int>();
            var queue = new ReactiveQueue<int>();
            // The handler throws for item 50; a count of 100 afterwards shows one failing item
            // does not stop the queue.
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
            // The results are checked straight after Close without waiting, so Close must not
            // return before every item has been handled.
            Assert.Equal(100, handled.Count);
            for (int i = 0; i < 100; i++)
                Assert.Equal(i + 1, handled[i]);
            Assert.DoesNotContain(Thread.CurrentThread.ManagedThreadId, threads);
            // One thread id, different from the test's, means all items ran on a single thread of
            // the queue's own.
            Assert.Single(threads);
        }

        private static ViewItemConfiguration Read(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return new ViewItemConfiguration(document);
        }

        private static string Write(ViewItemConfiguration viewItem)
        {
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
                viewItem.SerializeViewItem(writer);
            return text.ToString();
        }

        [Fact]
        public void A_view_item_writes_its_own_xml_and_reads_back_what_it_wrote()
        {
            ViewItemConfiguration first = Read("<iteminfo><paxtontomilestone>first</paxtontomilestone></iteminfo>");
            // The result of this second read is discarded. The final check for "first" fails if
            // reading one configuration changes one read before.
            Read("<iteminfo><paxtontomilestone>second</paxtontomilestone></iteminfo>");
            // The '&' in the name has to be escaped in XML and read back intact.
            var fqid = new FQID(new ServerId("XPCO", "localhost", 7563, Guid.NewGuid()), Guid.Empty, "Doors & gates", FolderType.No, Kind.TriggerEvent);
            first.EventMappingTable = new Hashtable { { 92, new EventMapping(92, "Door forced", new List<FQID> { fqid }) } };
            // Two rounds show that what is written can be read, written and read again.
            for (int i = 0; i < 2; i++)
                first = Read(Write(first));
            Assert.Contains("<paxtontomilestone>first</paxtontomilestone>", Write(first));
            // FQID equality after both rounds shows the mapped event survives whole.
            Assert.Equal(fqid, ((EventMapping)first.EventMappingTable[92]).MileEventList.Single());
        }
    }
}

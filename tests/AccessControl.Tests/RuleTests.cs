using System;
using System.Collections.Generic;
using System.Threading;
using AccessControl.Background;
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
    }
}

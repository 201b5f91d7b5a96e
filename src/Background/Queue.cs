using System;
using System.Collections.Concurrent;
using System.Threading;
using VideoOS.Platform;

namespace AccessControl.Background
{
    /// <summary>
    /// Contravariant, so a handler for a base type can be used for a derived item type.
    /// </summary>
    public delegate void DequeueEventHandler<in T>(T item);

    /// <summary>
    /// Hands each enqueued item, in order, to DequeueHandler on a worker thread of its own, so the
    /// thread that enqueues never waits for the handling.
    /// </summary>
    public class ReactiveQueue<T>
    {
        private readonly BlockingCollection<T> _items = new BlockingCollection<T>();
        private readonly Thread _worker;

        public event DequeueEventHandler<T> DequeueHandler;

        public ReactiveQueue()
        {
            _worker = new Thread(Work) { Name = "ReactiveQueue", IsBackground = true };
            _worker.Start();
        }

        public void Enqueue(T item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Takes no more items, lets the worker hand on those already queued, and waits for it.
        /// </summary>
        public void Close()
        {
            _items.CompleteAdding();
            if (Thread.CurrentThread != _worker)
                _worker.Join();
        }

        private void Work()
        {
            foreach (T item in _items.GetConsumingEnumerable())
            {
                var handler = DequeueHandler;
                if (handler == null)
                    continue;
                // A failing item is logged, so the worker lives on for the items after it.
                try
                {
                    handler(item);
                }
                catch (Exception e)
                {
                    EnvironmentManager.Instance.Log(true, "ReactiveQueue", e.Message);
                }
            }
        }
    }
}

/*
 * Exercises the utility types through their behaviour: KeyGenerator's keys under parallel calls,
 * and ObjectQueue's order, signal, blocking dequeue and disposal. It also checks ObjectStorage's
 * lookups, its disposal of removed and remaining items, and its per-instance key numbering.
 */
namespace Norvevex.Tests
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Fentavio.WelviTo.Fma.Utils;
    using Xunit;

    public class UtilsTests
    {
        /// <summary>
        /// Records whether Dispose ran, so tests can see that a container disposes the items it
        /// owns.
        /// </summary>
        private class Disposable : IDisposable
        {
            public bool Disposed { get; private set; }

            public void Dispose() => Disposed = true;
        }

        [Fact]
        public void KeyGeneratorGivesUniqueKeysFromOneUnderConcurrency()
        {
            var generator = new KeyGenerator();
            var keys = new int[1000];
            // Runs 1000 concurrent NewKey calls. After sorting, the keys must be exactly 1 to
            // 1000, so no key may be repeated or skipped.
            Parallel.For(0, keys.Length, i => keys[i] = generator.NewKey());

            Assert.Equal(Enumerable.Range(1, keys.Length), keys.OrderBy(k => k));
        }

        [Fact]
        public void ObjectQueueIsFirstInFirstOutAndEmptyGivesNullAndClearsTheSignal()
        {
            using (var queue = new ObjectQueue<string>())
            {
                queue.Enqueue("a");
                queue.Enqueue("b");
                // WaitOne(0) reads the signal without blocking; it must be set once items are
                // queued.
                Assert.True(queue.ObjectQueueEvent.WaitOne(0));

                Assert.Equal("a", queue.Dequeue());
                Assert.Equal("b", queue.Dequeue());
                Assert.Null(queue.Dequeue());
                // Taking the last item from an empty queue also resets the signal.
                Assert.False(queue.ObjectQueueEvent.WaitOne(0));
            }
        }

        [Fact]
        public async Task ObjectQueueWaitAndDequeueBlocksUntilAnObjectArrives()
        {
            using (var queue = new ObjectQueue<string>())
            {
                var waiting = Task.Run(() => queue.WaitAndDequeue());
                // The delay gives the task time to reach the blocking call before the test checks
                // that it hasn't finished.
                await Task.Delay(100);
                Assert.False(waiting.IsCompleted);

                queue.Enqueue("walker");
                // WaitAsync throws after 5 seconds, so a dequeue that never wakes fails the test
                // instead of hanging it.
                Assert.Equal("walker", await waiting.WaitAsync(TimeSpan.FromSeconds(5)));
            }
        }

        [Fact]
        public void ObjectQueueDisposeDisposesTheQueuedObjects()
        {
            var item = new Disposable();
            // There is no using block here, because the explicit Dispose call is what the test
            // checks.
            var queue = new ObjectQueue<Disposable>();
            queue.Enqueue(item);

            queue.Dispose();

            Assert.True(item.Disposed);
            Assert.Empty(queue.Storage);
        }

        [Fact]
        public void ObjectStorageStoresByKeyAndGivesNullForAMissingKey()
        {
            var storage = new ObjectStorage<string, string>();
            storage["a"] = "1";
            storage.StoreObject("b", "2");

            Assert.Equal("1", storage.GetObject("a"));
            // A missing key gives null rather than throwing.
            Assert.Null(storage["missing"]);
            Assert.Equal(new[] { "1", "2" }, storage.GetAllObjects().OrderBy(o => o));
        }

        [Fact]
        public void ObjectStorageDisposesWhatItRemovesAndAllOnDispose()
        {
            var removed = new Disposable();
            var kept = new Disposable();
            var storage = new ObjectStorage<Disposable>();
            // Storing without a key returns a generated key, which is used later to remove the
            // item.
            var removedKey = storage.StoreObject(removed);
            storage.StoreObject(kept);

            storage.RemoveObject(removedKey);
            Assert.True(removed.Disposed);
            Assert.False(kept.Disposed);
            Assert.Null(storage[removedKey]);

            storage.Dispose();
            Assert.True(kept.Disposed);
            Assert.Empty(storage.GetAllObjects());
        }

        [Fact]
        public void GeneratedStorageKeysStartAtOneInEachStorage()
        {
            var first = new ObjectStorage<string>();
            var second = new ObjectStorage<string>();

            // Key numbering belongs to each storage, so the second storage starts again at 1.
            Assert.Equal(1, first.StoreObject("a"));
            Assert.Equal(2, first.StoreObject("b"));
            Assert.Equal(1, second.StoreObject("c"));
        }
    }
}

/*
 * Checks the generic business caches of the Fma library through three minimal subclasses: a list
 * found by entity id, a list found by generated key, and a single record. Each test starts from a
 * reset container with a service and a local object storage registered for each entity type. The
 * service methods throw if called, so these flows run on memory and local storage. Initialize
 * empties the in-memory cache, which makes a later GetAllAsync or GetAsync read what
 * PersistLocalAsync wrote. NextMessage subscribes before the call under test so the published
 * message is awaited and not missed.
 */
namespace Norvevex.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Cirrious.CrossCore;
    using Fentavio.WelviTo.Fma.Mvx.Business;
    using Fentavio.WelviTo.Fma.Mvx.Data;
    using Fentavio.WelviTo.Fma.Mvx.Message;
    using Fentavio.WelviTo.Fma.Mvx.Services;
    using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
    using Xunit;

    public class ListItem : ObjectBase
    {
        public string Name { get; set; }
    }

    public class KeyedItem : ObjectBase
    {
    }

    public class SingleItem : ObjectBase
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Fills the service type parameter; both methods throw NotImplementedException if called.
    /// </summary>
    public class UnusedService<T> : IBaseService<T>
    {
        public Task<IList<T>> GetEntitiesAsync() => throw new NotImplementedException();

        public Task<T> GetEntityAsync() => throw new NotImplementedException();
    }

    public class ListItems : BaseListBusiness<ListItems, ListItem, UnusedService<ListItem>>
    {
    }

    public class KeyedItems : BaseListBusinessGenKey<KeyedItems, KeyedItem, UnusedService<KeyedItem>>
    {
    }

    public class SingleItems : BaseSingleBusiness<SingleItems, SingleItem, UnusedService<SingleItem>>
    {
    }

    public class FmaBusinessTests
    {
        public FmaBusinessTests()
        {
            TestContainer.Reset();
            Register<ListItem>();
            Register<KeyedItem>();
            Register<SingleItem>();
        }

        private static void Register<T>() where T : ObjectBase, new()
        {
            Mvx.RegisterSingleton<UnusedService<T>>(new UnusedService<T>());
            // Given as a factory, so the storage is created only when first resolved.
            Mvx.RegisterSingleton<ILocalObjectStorageService<T>>(() => new LocalObjectStorageService<T>());
        }

        private static Task<T> NextMessage<T>()
        {
            var received = new TaskCompletionSource<T>();
            var token = TestContainer.Messenger.Subscribe<MessageBase<T>>(m => received.TrySetResult(m.Object));
            // Using the token in the continuation keeps it reachable until the wait ends, since
            // MvvmCross messenger subscriptions are weak by default. The wait gives up after five
            // seconds.
            return received.Task.WaitAsync(TimeSpan.FromSeconds(5)).ContinueWith(t => { GC.KeepAlive(token); return t.Result; });
        }

        [Fact]
        public async Task AListIsSavedPersistedAndReloadedFromStorageForSubscribers()
        {
            ListItems.Initialize();
            ListItems.Save(new ListItem { Id = 1, Name = "a" });
            ListItems.Save(new ListItem { Id = 2, Name = "b" });
            // Saving id 2 again replaces the earlier entry instead of adding a third.
            ListItems.Save(new ListItem { Id = 2, Name = "b2" });
            Assert.Equal("b2", ListItems.GetById("2").DomainEntity.Name);
            await ListItems.PersistLocalAsync();

            ListItems.Initialize();
            var published = NextMessage<IList<ListItems>>();
            await ListItems.GetAllAsync();

            // Only what was persisted comes back: "a" and "b2", and not the replaced "b".
            Assert.Equal(new[] { "a", "b2" }, (await published).Select(i => i.DomainEntity.Name).OrderBy(n => n));
            // Remove matches on Id alone, so no name is needed.
            ListItems.Remove(new ListItem { Id = 1 });
            Assert.Equal("b2", Assert.Single(ListItems.GetAll()).DomainEntity.Name);
        }

        [Fact]
        public async Task AFilledListIsPublishedAtOnceOnGetAll()
        {
            ListItems.Initialize();
            ListItems.Save(new ListItem { Id = 3, Name = "c" });
            var published = NextMessage<IList<ListItems>>();

            await ListItems.GetAllAsync();

            // With the cache already holding "c", the published list is exactly that one item.
            Assert.Equal("c", Assert.Single(await published).DomainEntity.Name);
        }

        [Fact]
        public async Task AGeneratedKeyListIsSavedPersistedReloadedAndRemovesByEntityId()
        {
            KeyedItems.Initialize();
            KeyedItems.Save(new KeyedItem { Id = 10 });
            KeyedItems.Save(new KeyedItem { Id = 20 });
            // GetById takes the generated key, not the entity Id: the first saved item, Id 10, has
            // key 1.
            Assert.Equal(10, KeyedItems.GetById(1).DomainEntity.Id);
            await KeyedItems.PersistLocalAsync();

            KeyedItems.Initialize();
            var published = NextMessage<IList<KeyedItems>>();
            await KeyedItems.GetAllAsync();
            Assert.Equal(2, (await published).Count);

            // Remove matches the entity Id 10, not the key 1.
            KeyedItems.Remove(new KeyedItem { Id = 10 });
            Assert.Equal(20, Assert.Single(KeyedItems.GetAll()).DomainEntity.Id);
        }

        [Fact]
        public async Task ASingleRecordIsSavedPersistedAndReloadedForSubscribers()
        {
            SingleItems.Initialize();
            SingleItems.Save(new SingleItem { Id = 1, Name = "walker" });
            await SingleItems.PersistLocalAsync();

            SingleItems.Initialize();
            // After Initialize the wrapper exists but holds no entity until GetAsync loads one.
            Assert.Null(SingleItems.Get().DomainEntity);
            var published = NextMessage<SingleItems>();
            await SingleItems.GetAsync();

            Assert.Equal("walker", (await published).DomainEntity.Name);
            SingleItems.Remove();
            Assert.Null(SingleItems.Get().DomainEntity);
        }
    }
}

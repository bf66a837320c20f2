using Fentavio.WelviTo.Fma.Mvx.Data;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Fentavio.WelviTo.Fma.Utils;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fentavio.WelviTo.Fma.Mvx.Business
{
    /// <summary>
    /// Used as a base for all business model classes that also has implemented the <see cref="IListItem"/> interface.
    /// </summary>
    /// <typeparam name="TBusiness">Own class type.</typeparam>
    /// <typeparam name="TDomain">Domain model the business is constructed from.</typeparam>
    /// <typeparam name="TService">Generic service type. Must implement the <see cref="IBaseService{TDomain}"/> interface.</typeparam>
    public abstract class BaseListBusinessGenKey<TBusiness, TDomain, TService> : BaseBusiness<TDomain>
        where TBusiness : BaseBusiness<TDomain>, new()
        where TDomain : ObjectBase
        where TService : class, IBaseService<TDomain>
    {
        /// <summary>
        /// One store per closed generic type; it stays null until Initialize runs, and every static
        /// member below depends on it.
        /// </summary>
        private static ObjectStorage<TBusiness> _storage;
        protected static ObjectStorage<TBusiness> Storage
        {
            get
            {
                return _storage;
            }
        }

        /// <summary>
        /// Performs initialization of the <see cref="BaseListBusinessGenKey{TBusiness,TDomain,TService}"/> class. Must be called prior to constructing any inheriting classes.
        /// </summary>
        public static void Initialize()
        {
            _storage = new ObjectStorage<TBusiness>();

            // Resolving TService here means a service implementing it must already be registered
            // when Initialize is called.
            Service = Cirrious.CrossCore.Mvx.Resolve<TService>();
        }

        /// <summary>
        /// Gets list of business objects.
        /// If list of objects is empty it fills it first with data from local storage, otherwise it publishes the stored objects.
        /// </summary>
        public static async Task GetAllAsync()
        {
            // An empty store is treated as not loaded, so a type that truly has no records reloads
            // local storage on every call.
            if (!Storage.GetAllObjects().Any())
            {
                await RefreshFromStorageAsync().ConfigureAwait(false);
            }
            else
            {
                // Send a message with data
                Messenger.Publish(new MessageBase<IList<TBusiness>>(Storage, Storage.GetAllObjects()));
            }
        }

        /// <summary>
        /// Gets all the items from the <see cref="ObjectStorage{TBusiness}"/>.
        /// </summary>
        /// <returns>Returns all the items from the Storage</returns>
        public static IList<TBusiness> GetAll()
        {
            return Storage.GetAllObjects();
        }

        /// <summary>
        /// Gets the item from the <see cref="ObjectStorage{TBusiness}"/> by identifier.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <returns>Returns the item with given identifier.</returns>
        public static TBusiness GetById(int identifier)
        {
            return Storage[identifier];
        }

        /// <summary>
        /// Persists current state of objects from the <see cref="Storage"/> to local storage.
        /// </summary>
        public static async Task PersistLocalAsync()
        {
            // Writes every domain entity held in the store, not only changed ones.
            await Cirrious.CrossCore.Mvx.Resolve<ILocalObjectStorageService<TDomain>>().StoreObjectsAsync(Storage.GetAllObjects().Select(x => x.DomainEntity).ToList()).ConfigureAwait(false);
        }

        /// <summary>
        /// Saves the specified domain entity as a new Business object
        /// </summary>
        /// <param name="domainEntity">The domain entity.</param>
        public static void Save(TDomain domainEntity)
        {
            // Each call wraps the entity in a new business object; what happens to an existing Id
            // depends on ObjectStorage.
            Storage.StoreObject(new TBusiness()
            {
                DomainEntity = domainEntity
            });
        }

        /// <summary>
        /// Removes the specified identifier from the ObjectStorage
        /// </summary>
        /// <param name="domainEntity">identifier.</param>
        public static void Remove(TDomain domainEntity)
        {
            // Entries are stored under generated keys, so the key is found by the entity's Id.
            Storage.RemoveObject(Storage.Storage.FirstOrDefault(x => x.Value.DomainEntity.Id == domainEntity.Id).Key);
        }

        /// <summary>
        /// Gets domain entities from WS.
        /// </summary>
        /// <returns>List of domain entities.</returns>
        protected static async Task<IList<TBusiness>> RefreshFromServiceAsync()
        {
            var domainEntities = await Service.GetEntitiesAsync().ConfigureAwait(false);
            // An empty result still replaces the store, so data already in memory is dropped when
            // the service returns nothing.
            RefreshStorage(domainEntities.Any() ? domainEntities : new List<TDomain>());
            // Persisting before publishing means subscribers only hear about data that is already
            // saved locally.
            await PersistLocalAsync().ConfigureAwait(false);

            PublishToSubscribers();
            return Storage.GetAllObjects();
        }

        /// <summary>
        /// Gets domain entities from local storage.
        /// </summary>
        /// <returns>List of domain entities.</returns>
        protected static async Task<IList<TBusiness>> RefreshFromStorageAsync()
        {
            var domainEntities = await Cirrious.CrossCore.Mvx.Resolve<ILocalObjectStorageService<TDomain>>().GetAllObjectsAsync().ConfigureAwait(false);
            // Unlike the service refresh, this does not write back to local storage, since the
            // data came from there.
            RefreshStorage(domainEntities.Any() ? domainEntities : new List<TDomain>());
            PublishToSubscribers();
            return Storage.GetAllObjects();
        }

        /// <summary>
        /// Initializes <see cref="Storage"/> with list of domain entities.
        /// </summary>
        /// <param name="domainEntities">List of domain entities.</param>
        protected static void RefreshStorage(IList<TDomain> domainEntities)
        {
            // A new store instance replaces the old one rather than clearing it, so a caller
            // holding the old list keeps its previous contents.
            _storage = new ObjectStorage<TBusiness>();
            var businessItems = domainEntities.Select(domainEntity => new TBusiness { DomainEntity = domainEntity });
            foreach (var businessItem in businessItems)
            {
                Storage.StoreObject(businessItem);
            }
        }

        /// <summary>
        /// Publish messenger methods from subscribers to the Storage..
        /// </summary>
        public static void PublishToSubscribers()
        {
            // Publishing runs on a pool thread and is not awaited, so callers return before
            // subscribers are notified; subscribers may need to marshal to the UI thread, and
            // exceptions are not observed.
            Task.Factory.StartNew(() =>
                Messenger.Publish(new MessageBase<IList<TBusiness>>(Storage, Storage.GetAllObjects()))
            ).ConfigureAwait(false);
        }
    }
}

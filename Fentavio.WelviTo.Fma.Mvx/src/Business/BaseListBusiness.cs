namespace Fentavio.WelviTo.Fma.Mvx.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Fentavio.WelviTo.Fma.Mvx.Data;
    using Fentavio.WelviTo.Fma.Mvx.Message;
    using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
    using Fentavio.WelviTo.Fma.Utils;

    using Cirrious.CrossCore;

    /// <summary>
    ///     <example>
    ///         <code language="C#" title="Example use">
    ///             <![CDATA[
    /// public class ContactBusiness : BaseListBusiness<ContactBusiness, Contact, ContactMvxService>
    /// {
    /// }
    ///             ]]>
    ///         </code>
    ///     </example>
    /// </summary>
    public abstract class BaseListBusiness<TBusiness, TDomain, TService> : BaseBusiness<TDomain>
        where TBusiness : BaseBusiness<TDomain>, new() where TService : class, IBaseService<TDomain>
        where TDomain : ObjectBase
    {
        #region Static Fields

        /// <summary>
        ///     The storage for the current domain objects.
        /// </summary>
        private static ObjectStorage<string, TBusiness> _storage;

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the storage.
        /// </summary>
        protected static ObjectStorage<string, TBusiness> Storage
        {
            get
            {
                return _storage;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Gets all domain objects.
        /// </summary>
        /// <returns>
        ///     All stored domain objects.
        /// </returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static async Task GetAllAsync()
        {
            // With a non-empty cache, subscribers get the current list without I/O. With an empty
            // cache, local storage is reloaded, and that reload publishes too.
            if (Storage.GetAllObjects().Any())
            {
                // Publishes synchronously on the caller's thread, unlike PublishToSubscribers.
                Messenger.Publish(new MessageBase<IList<TBusiness>>(Storage, Storage.GetAllObjects()));
            }
            else
            {
                await RefreshFromStorageAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        ///     Gets all domain objects.
        /// </summary>
        /// <returns>
        ///     All stored domain objects.
        /// </returns>
        public static IList<TBusiness> GetAll()
        {
            return Storage.GetAllObjects();
        }

        /// <summary>
        ///     Gets the object with the indentifier specified.
        /// </summary>
        /// <param name="identifier">
        ///     The object identifier.
        /// </param>
        /// <returns>
        ///     The business entity with the specified identifier.
        /// </returns>
        public static TBusiness GetById(string identifier)
        {
            return Storage[identifier];
        }

        /// <summary>
        ///     Persists the domain objects stored locally.
        /// </summary>
        /// <returns>
        ///     The Task.
        /// </returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static async Task PersistLocalAsync()
        {
            // Writes the whole current cache in one call. The local store receives the full list
            // each time, not just what changed.
            await Mvx.Resolve<ILocalObjectStorageService<TDomain>>().StoreObjectsAsync(
                Storage.GetAllObjects().Select(x => x.DomainEntity).ToList()).ConfigureAwait(false);
        }

        /// <summary>
        ///     Saves the specified <paramref name="domainEntity" /> to storage.
        /// </summary>
        /// <param name="domainEntity">The domain entity to save.</param>
        public static void Save(TDomain domainEntity)
        {
            // Keyed by the string form of Id, so saving an entity with an existing Id replaces its
            // wrapper. The change stays in memory until PersistLocalAsync runs.
            Storage[domainEntity.Id.ToString()] = new TBusiness { DomainEntity = domainEntity };
        }

        /// <summary>
        ///     Removes the specified <paramref name="domainEntity" /> from storage.
        /// </summary>
        /// <param name="domainEntity">The domain entity to remove.</param>
        public static void Remove(TDomain domainEntity)
        {
            Storage.RemoveObject(domainEntity.Id.ToString());
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Gets all objects using the service and stores them in storage.
        /// </summary>
        /// <returns>
        ///     A Task with a list of business entities.
        /// </returns>
        [System.Diagnostics.DebuggerStepThrough]
        protected static async Task<IList<TBusiness>> RefreshFromServiceAsync()
        {
            var domainEntities = await Service.GetEntitiesAsync().ConfigureAwait(false);

            // An empty result still rebuilds storage, so a service that returns nothing clears the
            // cache, and the next GetAllAsync reloads from local storage.
            RefreshStorage(domainEntities.Any() ? domainEntities : new List<TDomain>());

            // Persists only after storage is rebuilt, so the local copy mirrors the service
            // result, and an empty result overwrites it with an empty list.
            await PersistLocalAsync().ConfigureAwait(false);

            PublishToSubscribers();

            return Storage.GetAllObjects();
        }

        /// <summary>
        ///     Refreshes the storage from.
        /// </summary>
        /// <returns>
        ///     All the business entities in storage.
        /// </returns>
        [System.Diagnostics.DebuggerStepThrough]
        protected static async Task<IList<TBusiness>> RefreshFromStorageAsync()
        {
            var domainEntities = await Mvx.Resolve<ILocalObjectStorageService<TDomain>>().GetAllObjectsAsync().ConfigureAwait(false);

            // A local store with no objects leaves the cache empty. Nothing here falls back to the
            // service.
            RefreshStorage(domainEntities.Any() ? domainEntities : new List<TDomain>());

            PublishToSubscribers();

            return Storage.GetAllObjects();
        }

        /// <summary>
        ///     Refreshes the storage.
        /// </summary>
        /// <param name="domainEntities">
        ///     The domain entities.
        /// </param>
        protected static void RefreshStorage(IList<TDomain> domainEntities)
        {
            // Replaces the dictionary rather than clearing it, so a caller still holding the old
            // Storage instance keeps the previous set. Duplicate identifiers in the input collapse
            // to one entry, and the last one wins.
            _storage = new ObjectStorage<string, TBusiness>();

            foreach (var businessEntity in domainEntities.Select(
                domainEntity =>
                    {
                        var businessEntity = new TBusiness();
                        businessEntity.DomainEntity = domainEntity;
                        return businessEntity;
                    }))
            {
                // Key format must match Save, Remove and GetById, which all use Id.ToString().
                Storage[businessEntity.DomainEntity.Id.ToString()] = businessEntity;
            }
        }

        /// <summary>
        ///     Publishes the stored objects to subscriber.
        /// </summary>
        public static void PublishToSubscribers()
        {
            // Publishes on a pool thread and nothing awaits it. The message reads Storage when the
            // task runs, so it may show a later refresh than the one that queued it.
            Task.Factory.StartNew(
                () => { Messenger.Publish(new MessageBase<IList<TBusiness>>(Storage, Storage.GetAllObjects())); }).ConfigureAwait(false);
        }

        /// <summary>
        ///     Initializes this instance.
        /// </summary>
        public static void Initialize()
        {
            // Must run before any other member is used. Storage starts null, and Service would
            // stay unset until this runs.
            _storage = new ObjectStorage<string, TBusiness>();
            Service = Mvx.Resolve<TService>();
        }

        #endregion
    }
}

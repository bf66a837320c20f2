using System.Threading.Tasks;
using Fentavio.WelviTo.Fma.Mvx.Data;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;
using Newtonsoft.Json;

namespace Fentavio.WelviTo.Fma.Mvx.Business
{
	/// <summary>
	/// Static state is per closed generic type, so each TBusiness/TDomain/TService combination
	/// keeps its own single record and service.
	/// </summary>
	public abstract class BaseSingleBusiness<TBusiness, TDomain, TService> : BaseBusiness<TDomain> where TBusiness : BaseBusiness<TDomain>, new() where TDomain : ObjectBase where TService : class, IBaseService<TDomain>
	{

		private static TBusiness _storage = null;
		protected static TBusiness Storage {
			get { return _storage; }
		}

		/// <summary>
		/// Initializes the business
		/// </summary>
		public static void Initialize()
		{
			_storage = new TBusiness();
			Service = Cirrious.CrossCore.Mvx.Resolve<TService>();
		}

		/// <summary>
		/// Gets all the entities asynchronously
		/// </summary>
		/// <returns>The entities.</returns>
		public static async Task GetAsync()
        {
            // Requires Initialize to have run first; before that _storage is null and this line
            // throws.
            if(_storage.DomainEntity != null) 
            {
                // A record already in memory is republished synchronously on the caller's thread
                // instead of reloading it from the device.
                Messenger.Publish(new MessageBase<TBusiness>(Storage, Storage));
            }
            else 
            {
                await RefreshFromStorageAsync().ConfigureAwait(false);
            }
		}

        /// <summary>
        /// Gets all the entities asynchronously
        /// </summary>
        /// <returns>The entities.</returns>
        public static TBusiness Get()
        {
            return Storage;
        }

		/// <summary>
		/// Saves the given location asynchronously
		/// </summary>
		/// <returns>The async.</returns>
        public static async Task PersistLocalAsync()
        {
            var localStorageService = Cirrious.CrossCore.Mvx.Resolve<ILocalObjectStorageService<TDomain>>();
            // Stores whatever is in memory, including a null DomainEntity after Remove.
            await localStorageService.StoreObjectAsync(Storage.DomainEntity).ConfigureAwait(false);
        }

        /// <summary>
        /// Saves the given location to the in-memory storage
        /// </summary>
        /// <param name="domainEntity">Domain entity.</param>
        public static void Save(TDomain domainEntity)
        {
            var business = new TBusiness();
            business.DomainEntity = domainEntity;
            _storage = business;
        }

        /// <summary>
        /// Clear the in-memory storage
        /// </summary>
        public static void Remove()
        {
            // Replaces the record with an empty business rather than null, so Get and GetAsync
            // still have an instance to read.
            _storage = new TBusiness();
        }

        /// <summary>
        /// Gets the locations from the service and saves it local
        /// </summary>
        /// <returns></returns>
        protected static async Task<TBusiness> RefreshFromServiceAsync()
        {
            var serviceResult = await Service.GetEntityAsync().ConfigureAwait(false);

            RefreshStorage(serviceResult);

            // Runs after RefreshStorage so the service result, not the previous record, is written
            // to the device.
            await PersistLocalAsync().ConfigureAwait(false);

            PublishToSubscribers();

            return _storage;
        }

        /// <summary>
        /// Gets the locations from local storage.
        /// </summary>
        /// <returns>The locations from storage.</returns>
        protected static async Task<TBusiness> RefreshFromStorageAsync()
        {
            var localStorageService = Cirrious.CrossCore.Mvx.Resolve<ILocalObjectStorageService<TDomain>>();
            var localObject = await localStorageService.GetObjectAsync().ConfigureAwait(false);

            RefreshStorage(localObject);

            PublishToSubscribers();

            return _storage;
        }

        /// <summary>
        /// Refreshes the storg with the locations.
        /// </summary>
        /// <param name="domainEntity">Domain entity.</param>
        protected static void RefreshStorage(TDomain domainEntity)
		{
			var business = new TBusiness();
			business.DomainEntity = domainEntity;
			_storage = business;
        }

        public static void PublishToSubscribers()
        {
            // Publishing runs on a pool thread and is not awaited, so subscribers may be notified
            // after the calling method returns. Storage is read when the task runs, so a Save or
            // Remove made before then is what gets sent.
            Task.Factory.StartNew(() =>
            {
                Messenger.Publish(new MessageBase<TBusiness>(Storage, Storage));
            }).ConfigureAwait(false);
        }




	}
}

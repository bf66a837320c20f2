/*
 * Keeps an in-memory, string-keyed cache of wrappers around Cms.CmsFile records and mirrors it to
 * the local object storage service. Initialize creates an empty cache and sets the sync service's
 * download callback, so each finished download writes the whole cache back to storage. Refresh
 * loads the stored records and rebuilds the cache through RefreshStorage. Save, Remove and the
 * getters work on the cache, keyed by the record Id as text, so Initialize or Refresh must run
 * before any of them.
 */
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Fentavio.WelviTo.Fma.Utils;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fentavio.WelviTo.Fma.Mvx.Business
{
    public sealed class CmsFile
    {
        /// <summary>
        /// Shared by every static member; null until Initialize runs, and replaced with a new
        /// storage on each refresh.
        /// </summary>
        private static ObjectStorage<string, CmsFile> _cmsFiles;

        public static void Initialize()
        {
            _cmsFiles = new ObjectStorage<string, CmsFile>();
            // This is an assignment rather than a subscription, so calling Initialize again still
            // leaves a single callback.
            SyncService.FilesDownloadedAsyncCallback = FilesDownloadedAsyncCallback;
        }

        private static async void FilesDownloadedAsyncCallback()
        {
            await PersistLocal().ConfigureAwait(false);
        }

        public static ObjectStorage<string, CmsFile> CmsFiles
        {
            get { return _cmsFiles; }
        }

        public async static System.Threading.Tasks.Task Refresh()
        {
            // The service comes from the IoC container, so CmsBindings.RegisterBindings must have
            // run first.
            IList<Cms.CmsFile> cmsFiles = await Cirrious.CrossCore.Mvx.Resolve<ILocalObjectStorageService<Cms.CmsFile>>().GetAllObjectsAsync().ConfigureAwait(false);
            // Both branches rebuild the cache, so an empty store leaves an empty cache rather than
            // keeping the old entries.
            if (cmsFiles.Any())
            {
                RefreshStorage(cmsFiles);
            }
            else
            {
                RefreshStorage(new List<Cms.CmsFile>());
            }
        }

        private static void RefreshStorage(IList<Cms.CmsFile> cmsFiles)
        {
            // Initialize creates a fresh storage, which drops all previous entries before the
            // stored records are added back.
            Initialize();

            foreach (var cmsFile in cmsFiles.Select(cmsFileEntity => new CmsFile
                                                                         {
                                                                             CmsFileEntity =
                                                                                 cmsFileEntity
                                                                         }))
            {
                // Id 42 becomes key "42"; a later record with the same Id overwrites the earlier
                // one.
                CmsFiles[cmsFile.CmsFileEntity.Id.ToString()] = cmsFile;
            }
        }

        public async static System.Threading.Tasks.Task PersistLocal()
        {
            // Writes every cached record, not only the ones that changed.
            await
                Cirrious.CrossCore.Mvx.Resolve<ILocalObjectStorageService<Cms.CmsFile>>()
                    .StoreObjectsAsync(CmsFiles.GetAllObjects().Select(x => x.CmsFileEntity).ToList()).ConfigureAwait(false);
        }

        public static void Save(Cms.CmsFile cmsFile)
        {
            // A null record is ignored; an existing entry with the same Id is replaced by a new
            // wrapper.
            if (cmsFile != null)
            {
                CmsFiles[cmsFile.Id.ToString()] = new CmsFile { CmsFileEntity = cmsFile };
            }
        }

        public static void Remove(Cms.CmsFile cmsFile)
        {
            // Unlike Save, there is no null check here, so cmsFile must be non-null.
            CmsFiles.RemoveObject(cmsFile.Id.ToString());
        }

        public static CmsFile GetById(string cmsFileIdentifier)
        {
            return CmsFiles[cmsFileIdentifier];
        }

        public static Cms.CmsFile GetEntityById(string cmsFileIdentifier)
        {
            // When the stored value is null, callers get a new blank record with Id 0 instead of
            // null.
            return CmsFiles[cmsFileIdentifier] != null ? CmsFiles[cmsFileIdentifier].CmsFileEntity : new Cms.CmsFile();
        }

        public static IList<CmsFile> GetAllCmsFiles()
        {
            return CmsFiles.GetAllObjects();
        }

        public Cms.CmsFile CmsFileEntity { get; set; }
    }
}

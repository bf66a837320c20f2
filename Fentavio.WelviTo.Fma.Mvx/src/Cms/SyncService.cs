/*
 * Runs a content sync as a list of caller-supplied steps, then downloads the binary and thumbnail
 * for each pending CmsFile into local storage, reporting each stage through static callbacks.
 * ProcessSyncAsync runs the steps in order, persisting the CmsFile store after each, then calls
 * DownloadAndProcessFilesAsync. Errors travel through the static RequestExceptionStatus and
 * ServiceExceptionResult, which steps and downloads set and which the error callback receives.
 * Static state is shared by every instance, so one sync runs at a time, enforced by the lock
 * around _isSyncing. CheckAndUpdateCmsFileAsync and DeleteCmsFileAsync let derived steps merge
 * downloaded records with local ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Cms.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;
using Melrivan.Uncommon.Net;
using Melrivan.Uncommon.Security;

namespace Fentavio.WelviTo.Fma.Mvx.Cms
{
    public class SyncService : ISyncService
    {
        #region "Protected/Private/Static Fields" 

        /// <summary>
        /// Guards only _isSyncing; the callback properties and error state are not locked.
        /// </summary>
        private static object _lockObject = new object();
        private const string FilesFolder = "files";
        /// <summary>
        /// True from the moment a sync passes the entry check in ProcessSyncAsync until it returns
        /// through one of its exits.
        /// </summary>
        private static bool _isSyncing;

        #endregion


        #region "Static Properties"

        /// <summary>
        /// Passed with Authorized set in every file and thumbnail request, so it must be assigned
        /// before a sync reaches the download stage.
        /// </summary>
        public static ISecurityContext SecurityContext { get; set; }
        public static Action<SyncProgress> SyncStartedAsyncCallback { get; set; }
        public static Action SyncObjectsSuccessAsyncCallback { get; set; }
        public static Action<SyncProgress> SyncSuccessAsyncCallback { get; set; }
        public static Action<EUncommonRequestExceptionStatus, ServiceExceptionResult> SyncErrorAsyncCallback { get; set; }
        public static Action SyncInProgressAsyncCallback { get; set; }
        public static Action<SyncProgress> SyncProgessIndicatorAsyncCallback { get; set; }
        public static Action<FileSyncProgress> FileDownloadedAsyncCallback { get; set; }
        public static Action FilesDownloadedAsyncCallback { get; set; }
        /// <summary>
        /// The setter is protected, so outside code can read the flag but only this class and
        /// derived classes can clear it.
        /// </summary>
        public static bool IsSyncing  
        {
            get { lock (_lockObject) { return _isSyncing; } }
            protected set { lock (_lockObject) { _isSyncing = value; } }
        }
        /// <summary>
        /// Shared error state for the current run: ProcessSyncAsync resets it at the start, then
        /// steps and downloads set it, and the error callback receives both values.
        /// </summary>
        protected static EUncommonRequestExceptionStatus RequestExceptionStatus { get; set; }
        protected static ServiceExceptionResult ServiceExceptionResult { get; set; }
        /// <summary>
        /// When false, the objects-success callback fires before any file is downloaded, whatever
        /// the number of files.
        /// </summary>
        protected static bool WaitForFileDownloads { get; set; }

        #endregion


        #region "Callback Invokes"

        private static void InvokeSyncStartedAsyncCallback(SyncProgress syncProgress)
        {
            // Copying the delegate to a local first means a handler set to null by another thread
            // between the check and the call cannot cause a NullReferenceException; the other
            // Invoke methods use the same pattern.
            var asyncCallback = SyncStartedAsyncCallback;
            if (asyncCallback != null) { asyncCallback(syncProgress); }
        }

        private static void InvokeSyncInProgressAsyncCallback()
        {
            var asyncCallback = SyncInProgressAsyncCallback;
            if (asyncCallback != null) { asyncCallback(); }
        }

        private static void InvokeSyncObjectsSuccessAsyncCallback()
        {
            var asyncCallback = SyncObjectsSuccessAsyncCallback;
            if (asyncCallback != null) { asyncCallback(); }
        }

        private static void InvokeSyncSuccessAsyncCallback(SyncProgress syncProgress)
        {
            var asyncCallback = SyncSuccessAsyncCallback;
            if (asyncCallback != null) { asyncCallback(syncProgress); }
        }

        private static void InvokeSyncErrorAsyncCallback()
        {
            var asyncCallback = SyncErrorAsyncCallback;
            if (asyncCallback != null) { asyncCallback(RequestExceptionStatus, ServiceExceptionResult); }
        }

        private static void InvokeSyncProgessIndicatorAsyncCallback(SyncProgress syncProgress)
        {
            var asyncCallback = SyncProgessIndicatorAsyncCallback;
            if (asyncCallback != null) { asyncCallback(syncProgress); }
        }

        private static void InvokeFileDownloadedAsyncCallback(FileSyncProgress fileSyncProgress)
        {
            var asyncCallback = FileDownloadedAsyncCallback;
            if (asyncCallback != null) { asyncCallback(fileSyncProgress); }
        }

        private static void InvokeFilesDownloadedAsyncCallback()
        {
            var asyncCallback = FilesDownloadedAsyncCallback;
            if (asyncCallback != null) { asyncCallback(); }
        }

        /// <summary>
        /// Sets the callback properties assigned below to null, so handlers from an earlier screen
        /// stop receiving events.
        /// </summary>
        public static void ResetCallbackState()
        {
            SyncStartedAsyncCallback = null;
            SyncObjectsSuccessAsyncCallback = null;
            SyncErrorAsyncCallback = null;
            SyncSuccessAsyncCallback = null;
            SyncInProgressAsyncCallback = null;
            SyncProgessIndicatorAsyncCallback = null;
            FileDownloadedAsyncCallback = null;
        }
        #endregion


        #region "Public Interface Methods"

        /// <summary>
        /// Each action is awaited in sequence and the CmsFile store is persisted after it; a step
        /// reports failure either by throwing or by setting RequestExceptionStatus.
        /// </summary>
        public async Task ProcessSyncAsync(IEnumerable<Func<Task>> actions, bool waitForFileDownloads = true)
        {
            // Only one sync can run at a time. A second call reports that a sync is in progress
            // and returns without running its actions. The check and the set are one lock
            // acquisition, so of two calls at the same moment only one passes.
            bool isSyncing;
            lock (_lockObject)
            {
                isSyncing = _isSyncing;
                //Set the Progress Indicator;
                _isSyncing = true;
            }

            if (isSyncing)
            {
                InvokeSyncInProgressAsyncCallback();
                return;
            }
            // The error state is cleared here, after the in-progress check, so a rejected second
            // call cannot wipe the state of the run already going.
            WaitForFileDownloads = waitForFileDownloads;
            RequestExceptionStatus = default(EUncommonRequestExceptionStatus);
            ServiceExceptionResult = null;

            var syncProgress = new SyncProgress();
            syncProgress.Message = "CmsStartingSync";
            // Progress runs 1 at start, 50 when file downloading begins, then rises to 100 as
            // files complete.
            syncProgress.Progress = 1;
            InvokeSyncStartedAsyncCallback(syncProgress);


            var failed = false;
            try
            {
                foreach (var action in actions)
                {
                    // One action's failure skips the rest, because the exception ends the loop.
                    await action().ConfigureAwait(false);
                    await Business.CmsFile.PersistLocal().ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                failed = true;
            }

            // A failure during the sync steps stops the run before any file downloads start:
            // an error an action records in RequestExceptionStatus, or one it throws.
            if (failed || RequestExceptionStatus != default(EUncommonRequestExceptionStatus))
            {
                InvokeSyncErrorAsyncCallback();
                IsSyncing = false;
                return;
            }

            syncProgress = new SyncProgress();
            syncProgress.Message = "CmsSyncingfiles";
            syncProgress.Progress = 50;
            InvokeSyncProgessIndicatorAsyncCallback(syncProgress);

            // Download failures do not throw out of this call; they only set the shared error
            // state checked below.
            await DownloadAndProcessFilesAsync().ConfigureAwait(false);

            // After downloads, a NotFound response is treated as success. Other failures, also one
            // without a ServiceExceptionResult, reach the error callback.
            if (RequestExceptionStatus != default(EUncommonRequestExceptionStatus) &&
                (ServiceExceptionResult == null || ServiceExceptionResult.HttpStatusCode != HttpStatusCode.NotFound))
            {
                //Let the Callback find out what went wrong.
                InvokeSyncErrorAsyncCallback();
            }
            else
            {
                // Both callbacks receive 100 here even when there were no files to download.
                InvokeSyncProgessIndicatorAsyncCallback(new SyncProgress { Message = "CmsRefreshingData", Progress = 100 });
                InvokeSyncSuccessAsyncCallback(new SyncProgress
                {
                    Message = "CmsSynchronizeSuccessful",
                    Progress = 100
                });
            }

            // Also reached after the error callback on the download path, so the flag is cleared
            // whichever callback ran.
            IsSyncing = false;
        }

        #endregion

        #region "Private / Protected Methods"

        /// <summary>
        /// Only records marked Syncable and not yet FilesSynced are fetched; one whose download
        /// failed stays unsynced and is picked up by the next run.
        /// </summary>
        private async Task DownloadAndProcessFilesAsync()
        {
            var cmsFiles = Business.CmsFile.CmsFiles.GetAllObjects().Select(x => x.CmsFileEntity).Where(x => x.Syncable && !x.FilesSynced).ToList();
            if (cmsFiles.Any())
            {
                var progress = 50d;
                // Splits the remaining 50 points evenly; with 4 files each adds 12.5, giving
                // reported values 62, 75, 87 and 100 after truncation.
                var updateValue = 50 / (double)cmsFiles.Count;
                var itemsCompleted = 1;

                // With fewer than 5 files and waiting enabled, the objects-success callback is not
                // fired by this method.
                if (cmsFiles.Count >= 5 || !WaitForFileDownloads)
                {
                    InvokeSyncObjectsSuccessAsyncCallback();
                }

                foreach (var cmsFile in cmsFiles)
                {
                    progress += updateValue;

                    var syncProgress = new SyncProgress
                                           {
                                               Progress = (int)progress
                                           };

                    // itemsCompleted is read and then incremented, so the first message shows 1 of
                    // the total and the counter is one ahead of the files finished.
                    syncProgress.SetMessage("CmsSyncDownloadingFile", itemsCompleted++, cmsFiles.Count);

                    InvokeSyncProgessIndicatorAsyncCallback(syncProgress);

                    //Get File
                    try
                    {
                        // A failure here is recorded and the loop continues to the thumbnail and
                        // the next file; a later success does not clear the state, so the most
                        // recent failure is what ProcessSyncAsync sees.
                        var fileResponse = await UncommonRequestHelper.ProcessRawGetRequestAsync(
                            CmsServiceInfo.Default.GetFileEndpoint(cmsFile.Id.ToString()), 
                            new UncommonRequestOptions
                            {
                                SecurityContext = SecurityContext,
                                Authorized = true
                            }).ConfigureAwait(false);

                        // FilesSynced and LocalLocator change only when both the download and the
                        // store succeed.
                        var localLocator = await Cirrious.CrossCore.Mvx.Resolve<ILocalStorageService>().StoreFileAsync(FilesFolder, cmsFile.LocalFileName, fileResponse.Result).ConfigureAwait(false);
                        cmsFile.FilesSynced = true;
                        cmsFile.LocalLocator = localLocator;
                    }
                    catch (UncommonRequestException ucx)
                    {
                        RequestExceptionStatus = ucx.RequestExceptionStatus;
                        ServiceExceptionResult = ucx.ServiceExceptionResult;
                    }
                    catch (Exception ex)
                    {
                        // Any non-request exception is recorded as a status different from the
                        // default, so the check after downloads treats it as a failure with no
                        // ServiceExceptionResult.
                        RequestExceptionStatus = (EUncommonRequestExceptionStatus)(-1);
                        ServiceExceptionResult = null;
                    }

                    //Get Thumbnail

                    try
                    {
                        // The thumbnail uses the same endpoint with "/true" appended.
                        var thumbnailResponse = await UncommonRequestHelper.ProcessRawGetRequestAsync(string.Format("{0}/true",
                            CmsServiceInfo.Default.GetFileEndpoint(cmsFile.Id.ToString())),
                            new UncommonRequestOptions
                            {
                                SecurityContext = SecurityContext,
                                Authorized = true
                            }).ConfigureAwait(false);

                        var localLocator = await Cirrious.CrossCore.Mvx.Resolve<ILocalStorageService>().StoreFileAsync(FilesFolder, cmsFile.LocalThumbnailFileName, thumbnailResponse.Result).ConfigureAwait(false);
                        // FilesSynced is left as the main file's download set it, so a file whose
                        // main download failed is fetched again on the next sync.
                        cmsFile.LocalThumbnailLocator = localLocator;
                    }
                    catch (UncommonRequestException ucx)
                    {
                        RequestExceptionStatus = ucx.RequestExceptionStatus;
                        ServiceExceptionResult = ucx.ServiceExceptionResult;
                    }
                    catch (Exception ex)
                    {
                        RequestExceptionStatus = (EUncommonRequestExceptionStatus)(-1);
                        ServiceExceptionResult = null;
                    }

                    // Saved whether or not either download succeeded, so the record keeps whatever
                    // locators were set.
                    Business.CmsFile.Save(cmsFile);

                    // Because the counter is already one ahead, this persists after the 2nd, 5th,
                    // 8th file and so on, with a final persist after the loop covering the rest.
                    if ((itemsCompleted % 3) == 0)
                    {
                        await Business.CmsFile.PersistLocal().ConfigureAwait(false);
                    }

                    // Fired for every file, including ones whose downloads failed.
                    InvokeFileDownloadedAsyncCallback(new FileSyncProgress
                    {
                        Message = String.Empty,
                        CmsFileId = cmsFile.Id
                    });
                }

                await Business.CmsFile.PersistLocal().ConfigureAwait(false);
                InvokeFilesDownloadedAsyncCallback();
            }
        }

        /// <summary>
        /// Merges a freshly downloaded record with the local one and returns the record that should
        /// be kept.
        /// </summary>
        protected async Task<CmsFile> CheckAndUpdateCmsFileAsync(CmsFile currentCmsFile, CmsFile downloadedCmsFile)
        {
            if (currentCmsFile != null && downloadedCmsFile != null && currentCmsFile.Id == downloadedCmsFile.Id)
            {
                // Dates are compared by their UTC string form, so only differences the default
                // formatting shows count as a change.
                if (currentCmsFile.ModifiedDate.ToUniversalTime().ToString() != downloadedCmsFile.ModifiedDate.ToUniversalTime().ToString())
                {
                    //Something changed, so keep the local information and update the CmsFile; its
                    //files are downloaded again.
                    downloadedCmsFile.LocalFileName = currentCmsFile.LocalFileName;
                    downloadedCmsFile.LocalLocator = currentCmsFile.LocalLocator;
                    downloadedCmsFile.LocalThumbnailFileName = currentCmsFile.LocalThumbnailFileName;
                    downloadedCmsFile.LocalThumbnailLocator = currentCmsFile.LocalThumbnailLocator;
                    downloadedCmsFile.FilesSynced = false;
                    // FilesSynced was set false before saving, so the next download pass fetches
                    // both files again into the same local names.
                    Business.CmsFile.Save(downloadedCmsFile);
                }
                else
                {
                    //Nothing changed, so nothing to be done, just return the current CmsFile
                    return currentCmsFile;
                }
            }
            else
            {
                //Get rid of the old binary files
                await DeleteCmsFileAsync(currentCmsFile).ConfigureAwait(false);
                //And update the CmsFile which will update all the pointers.
                Business.CmsFile.Save(downloadedCmsFile);
            }

            // Reached both when a same-Id record changed and when the Ids differ or either is
            // null; in the latter case the old entry and its files were deleted first.
            return downloadedCmsFile;
        }

        /// <summary>
        /// The entry is removed from the store before its local file and thumbnail are deleted; a
        /// null argument does nothing.
        /// </summary>
        protected async Task DeleteCmsFileAsync(CmsFile currentCmsFile)
        {
            if (currentCmsFile != null)
            {
                //Remove the Entry
                Business.CmsFile.Remove(currentCmsFile);

                //Delete the Files associated with the entry.
                await Cirrious.CrossCore.Mvx.Resolve<ILocalStorageService>().DeleteFileAsync(FilesFolder, currentCmsFile.LocalFileName).ConfigureAwait(false);
                await Cirrious.CrossCore.Mvx.Resolve<ILocalStorageService>().DeleteFileAsync(FilesFolder, currentCmsFile.LocalThumbnailFileName).ConfigureAwait(false);
            }
        }

        #endregion
    }
}

using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Cirrious.CrossCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Melrivan.Uncommon.Net;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.FfeDomain.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Business;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
    /// <summary>
    /// A class to handle syncing data with our backend servers
    /// </summary>
    public class NorvevexSyncService : SyncService, INorvevexSyncService
    {
        // It has not been marked as lowercase private camelcase at the start, because it 
        // we wanted to make this static action globally available and NOT to the instance,
        // we want it to be bound to NorvevexSyncService and it is more human readable to put it
        // in pascal casing then with '_'
        public static Action StartedSyncingNextItemAsyncCallback { get; set; }

        private static void InvokeStartedSyncingNextItemAsyncCallback()
        {
            // The delegate is copied to a local first, so that if another thread clears the
            // property between the null check and the call, the copy is still invoked and no
            // NullReferenceException is thrown.
            Action moveToNextMethodCallback = StartedSyncingNextItemAsyncCallback;

            if (moveToNextMethodCallback != null)
            {
                moveToNextMethodCallback();
            }
        }

        /// <summary>
        /// Syncs all content items.
        /// </summary>
        public async Task ProcessSync()
        {
            // Each entry raises StartedSyncingNextItemAsyncCallback once when it starts, so a
            // listener counting calls sees at most seven per sync, one per entry here.
            List<Func<Task>> sendTasks = new List<Func<Task>>
            {
                GetAndProcessStartBlockAsync,
                GetAndProcessNewsAsync,
                GetAndProcessWeatherAsync,
                GetAndProcessAboutAsync,
                GetAndProcessAlertAsync,
                GetAndProcessRouteInformationAsync,
                GetAndProcessAlmanacAsync
            };

            await ProcessSyncAsync(sendTasks);
        }

        /// <summary>
        /// Syncs all content items, unless a sync is already running.
        /// Returns false when a sync is already running.
        /// </summary>
        public async Task<bool> ProcessPartialSync()
        {
            // Returns false without building or running any sync task when one is already in
            // progress; callers use the result to tell a skipped sync from a completed one.
            if (IsSyncing)
            {
                return false;
            }

            List<Func<Task>> sendTasks = new List<Func<Task>>
            {
                GetAndProcessStartBlockAsync,
                GetAndProcessNewsAsync,
                GetAndProcessWeatherAsync,
                GetAndProcessAboutAsync,
                GetAndProcessAlertAsync,
                GetAndProcessRouteInformationAsync,
                GetAndProcessAlmanacAsync
            };

            // Only reached once every task has been awaited, so true means the whole run has
            // finished, not that every item succeeded; request failures are recorded in
            // RequestExceptionStatus instead.
            await ProcessSyncAsync(sendTasks);
            return true;
        }

        private async Task GetAndProcessNewsAsync()
        {
            try
            {
                InvokeStartedSyncingNextItemAsyncCallback();
                // ConfigureAwait(false) lets the rest of this method, including
                // PublishToSubscribers, continue on a thread-pool thread rather than the calling
                // context, so subscribers must not assume the UI thread.
                var org = await Mvx.Resolve<INewsService>().GetNewsAsync().ConfigureAwait(false);

                foreach (var news in org)
                {
                    // Items marked Published are saved locally and skipped; items marked
                    // Deleted are removed if held locally; items with any other status pass
                    // through this loop without changes.
                    if (news.Status == EStatus.Published)
                    {
                        Business.News.Save(news);
                        continue;
                    }

                    if (news.Status == EStatus.Deleted)
                    {
                        // The lookup uses the string form of the Id; a null result means the item
                        // is not held locally, so there is nothing to remove.
                        var removeDeletedNews = Fentavio.WelviTo.Norvevex.Shared.Core.Business.News.GetById(news.Id.ToString());

                        if (removeDeletedNews != null)
                        {
                            Business.News.Remove(removeDeletedNews.DomainEntity);
                        }

                        continue;
                    }
                }

                // Persisting and publishing happen only when the response held at least one item,
                // so an empty list leaves the local store and subscribers untouched.
                if (org.Any())
                {
                    await Business.News.PersistLocalAsync().ConfigureAwait(false);
                    Business.News.PublishToSubscribers();
                }
            }
            catch (UncommonRequestException ex)
            {
                // Only UncommonRequestException is caught here; any other exception propagates out
                // of this task. A later failing task overwrites these values, so they reflect the
                // last failure of the run.
                ServiceExceptionResult = ex.ServiceExceptionResult;
                RequestExceptionStatus = ex.RequestExceptionStatus;

                // if the exceptionstatus is not set because the result
                // is not IDRequestResult set it to ifrequestresult.
                if (ex.RequestExceptionStatus == EUncommonRequestExceptionStatus.None)
                {
                    // Replacing None guarantees that a caught request failure never leaves
                    // RequestExceptionStatus at None, so callers can test it to detect an error.
                    RequestExceptionStatus = EUncommonRequestExceptionStatus.IfrequestResult;
                }
            }
        }

        private async Task GetAndProcessWeatherAsync()
        {
            try
            {
                InvokeStartedSyncingNextItemAsyncCallback();
                // Weather follows the same status rules as news: Published is saved, Deleted
                // is removed when present, and persisting happens only on a non-empty response.
                var org = await Mvx.Resolve<IWeatherService>().GetWeatherAsync().ConfigureAwait(false);

                foreach (var weather in org)
                {
                    if (weather.Status == EStatus.Published)
                    {
                        Business.Weather.Save(weather);
                        continue;
                    }

                    if (weather.Status == EStatus.Deleted)
                    {
                        var removeDeletedWeather = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Weather.GetById(weather.Id.ToString());

                        if (removeDeletedWeather != null)
                        {
                            Business.Weather.Remove(removeDeletedWeather.DomainEntity);
                        }

                        continue;
                    }
                }

                if (org.Any())
                {
                    await Business.Weather.PersistLocalAsync().ConfigureAwait(false);
                    Business.Weather.PublishToSubscribers();
                }
            }
            catch (UncommonRequestException ex)
            {
                ServiceExceptionResult = ex.ServiceExceptionResult;
                RequestExceptionStatus = ex.RequestExceptionStatus;

                // if the exceptionstatus is not set because the result
                // is not IDRequestResult set it to ifrequestresult.
                if (ex.RequestExceptionStatus == EUncommonRequestExceptionStatus.None)
                {
                    RequestExceptionStatus = EUncommonRequestExceptionStatus.IfrequestResult;
                }
            }
        }

        private async Task GetAndProcessAboutAsync()
        {
            try
            {
                InvokeStartedSyncingNextItemAsyncCallback();
                var about = await Mvx.Resolve<IAboutService>().GetAboutAsync().ConfigureAwait(false);

                // A null response saves and publishes nothing, leaving the previously stored about
                // info in place.
                if (about != null)
                {
                    Business.About.Save(about);
                    await Business.About.PersistLocalAsync().ConfigureAwait(false);
                    Business.About.PublishToSubscribers();
                }
            }
            catch (UncommonRequestException ex)
            {
                ServiceExceptionResult = ex.ServiceExceptionResult;
                RequestExceptionStatus = ex.RequestExceptionStatus;

                // if the exceptionstatus is not set because the result
                // is not IDRequestResult set it to ifrequestresult.
                if (ex.RequestExceptionStatus == EUncommonRequestExceptionStatus.None)
                {
                    RequestExceptionStatus = EUncommonRequestExceptionStatus.IfrequestResult;
                }
            }
        }

        private async Task GetAndProcessAlertAsync()
        {
            try
            {
                InvokeStartedSyncingNextItemAsyncCallback();
                var theAlert = await Mvx.Resolve<IAlertService>().GetAlertAsync().ConfigureAwait(false);

                // A null alert leaves the stored alert and subscribers unchanged.
                if (theAlert != null)
                {
                    Business.Alert.Save(theAlert);
                    await Business.Alert.PersistLocalAsync().ConfigureAwait(false);
                    Business.Alert.PublishToSubscribers();
                }
            }
            catch (UncommonRequestException ex)
            {
                ServiceExceptionResult = ex.ServiceExceptionResult;
                RequestExceptionStatus = ex.RequestExceptionStatus;

                // if the exceptionstatus is not set because the result
                // is not IDRequestResult set it to ifrequestresult.
                if (ex.RequestExceptionStatus == EUncommonRequestExceptionStatus.None)
                {
                    RequestExceptionStatus = EUncommonRequestExceptionStatus.IfrequestResult;
                }
            }
        }

        private async Task GetAndProcessRouteInformationAsync()
        {
            try
            {
                InvokeStartedSyncingNextItemAsyncCallback();
                var org = await Mvx.Resolve<IRouteInformationService>().GetRouteInformationsAsync().ConfigureAwait(false);
                // The language id is read once before the loop, so every image request in this run
                // uses the same language even if it changes meanwhile.
                var langId = Language.Id;

                foreach (var routeInformation in org)
                {
                    // Image requests run one after another, each awaited before the next, and each
                    // item is saved after its image; a request that throws UncommonRequestException
                    // ends the loop and skips persisting and publishing for the whole batch.
                    var request = CmsRequestFactory.RouteInformationImageRequest(routeInformation, "Content", langId.ToString());
                    await request.ProcessFileRequest().ConfigureAwait(false);
                    Business.RouteInformation.Save(routeInformation);
                }

                if (org.Any())
                {
                    await Business.RouteInformation.PersistLocalAsync().ConfigureAwait(false);
                    Business.RouteInformation.PublishToSubscribers();
                }
            }
            catch (UncommonRequestException ex)
            {
                ServiceExceptionResult = ex.ServiceExceptionResult;
                RequestExceptionStatus = ex.RequestExceptionStatus;

                // if the exceptionstatus is not set because the result
                // is not IDRequestResult set it to ifrequestresult.
                if (ex.RequestExceptionStatus == EUncommonRequestExceptionStatus.None)
                {
                    RequestExceptionStatus = EUncommonRequestExceptionStatus.IfrequestResult;
                }
            }
        }

        private async Task GetAndProcessAlmanacAsync()
        {
            try
            {
                InvokeStartedSyncingNextItemAsyncCallback();
                // Almanac entries use the same status rules as news: Published is saved,
                // Deleted is removed only when found locally.
                var org = await Mvx.Resolve<IAlmanacService>().GetAlmanacsAsync().ConfigureAwait(false);

                foreach (var almanac in org)
                {
                    if (almanac.Status == EStatus.Published)
                    {
                        Business.Almanac.Save(almanac);
                        continue;
                    }

                    if (almanac.Status == EStatus.Deleted)
                    {
                        var removeDeletedAlmanac = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Almanac.GetById(almanac.Id.ToString());

                        if (removeDeletedAlmanac != null)
                        {
                            Business.Almanac.Remove(removeDeletedAlmanac.DomainEntity);
                        }

                        continue;
                    }
                }

                if (org.Any())
                {
                    await Business.Almanac.PersistLocalAsync().ConfigureAwait(false);
                    Business.Almanac.PublishToSubscribers();
                }
            }
            catch (UncommonRequestException ex)
            {
                ServiceExceptionResult = ex.ServiceExceptionResult;
                RequestExceptionStatus = ex.RequestExceptionStatus;

                // if the exceptionstatus is not set because the result
                // is not IDRequestResult set it to ifrequestresult.
                if (ex.RequestExceptionStatus == EUncommonRequestExceptionStatus.None)
                {
                    RequestExceptionStatus = EUncommonRequestExceptionStatus.IfrequestResult;
                }
            }
        }

        private async Task GetAndProcessStartBlockAsync()
        {
            try
            {
                InvokeStartedSyncingNextItemAsyncCallback();
                // Start blocks use the same status rules; this task is first in both sync lists,
                // so its callback is the first one raised.
                var org = await Mvx.Resolve<IStartBlockService>().GetStartBlocksAsync().ConfigureAwait(false);

                foreach (var startBlock in org)
                {
                    if (startBlock.Status == EStatus.Published)
                    {
                        Business.StartBlock.Save(startBlock);
                        continue;
                    }

                    if (startBlock.Status == EStatus.Deleted)
                    {
                        var removeDeletedStartBlock = Fentavio.WelviTo.Norvevex.Shared.Core.Business.StartBlock.GetById(startBlock.Id.ToString());

                        if (removeDeletedStartBlock != null)
                        {
                            Business.StartBlock.Remove(removeDeletedStartBlock.DomainEntity);
                        }

                        continue;
                    }
                }

                if (org.Any())
                {
                    await Business.StartBlock.PersistLocalAsync().ConfigureAwait(false);
                    Business.StartBlock.PublishToSubscribers();
                }
            }
            catch (UncommonRequestException ex)
            {
                ServiceExceptionResult = ex.ServiceExceptionResult;
                RequestExceptionStatus = ex.RequestExceptionStatus;

                // if the exceptionstatus is not set because the result
                // is not IDRequestResult set it to ifrequestresult.
                if (ex.RequestExceptionStatus == EUncommonRequestExceptionStatus.None)
                {
                    RequestExceptionStatus = EUncommonRequestExceptionStatus.IfrequestResult;
                }
            }
        }
    }
}

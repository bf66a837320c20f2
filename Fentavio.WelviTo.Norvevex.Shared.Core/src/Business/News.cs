/*
 * Caches news items that apply to the running app and lets callers publish the newest one. Save
 * stores an entity only when its semicolon-separated ShowFor list names the current
 * SessionState.App, and, unless the app is the Follower app, its ShowForRoute list also names the
 * current route type. GetLatestNewsAsync publishes the newest cached item when the cache has
 * entries, and otherwise asks the base class to reload from local storage.
 */
using Acr.MvvmCross.Plugins.DeviceInfo;
using System;
using System.Linq;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Configuration;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Utils;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public class News : BaseListBusiness<News, Domain.News, INewsService>
    {
        public News()
            : base()
        {
        }

        /// <summary>
        /// App and route names are compared using the enum's "G" name, so for example an app value
        /// of Follower matches a ShowFor of "Walker;Follower"; the list entries must match the enum
        /// names exactly.
        /// </summary>
        public static void Save(Domain.News domainEntity)
        {
            if ((((domainEntity.ShowFor.Split(';').Contains(SessionState.App.ToString("G")))) && (SessionState.App == Domain.Enums.EAppType.Follower)) ||
                ((domainEntity.ShowFor.Split(';').Contains(SessionState.App.ToString("G")))) && ((domainEntity.ShowForRoute.Split(';').Contains(SessionState.RouteType.ToString("G")))))
            {
                // Keyed by Id, so saving an entity with an existing Id replaces the earlier entry.
                Storage[domainEntity.Id.ToString()] = new News
                {
                    DomainEntity = domainEntity
                };
            }
        }

        public static async Task GetLatestNewsAsync()
        {
            if (Storage.GetAllObjects().Any())
            {
                Messenger.Publish(new MessageBase<News>(GetLatestNews(), GetLatestNews()));
            }
            else
            {
                await RefreshFromStorageAsync();
            }
        }

        public static News GetLatestNews()
        {
            // Newest by ModifiedDate; returns null when the cache is empty.
            return Storage.GetAllObjects().OrderByDescending(x => x.DomainEntity.ModifiedDate).FirstOrDefault();
        }

        public static async Task ResetAfterLanguageChange()
        {
            // The in-memory cache is cleared first, so the persisted local copy is saved empty.
            Storage.Storage.Clear();
            await PersistLocalAsync().ConfigureAwait(false);
        }
    }
}

using System;
using System.Linq;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    /// <summary>
    /// The routes of the event, with their points of interest and days fetched alongside.
    /// </summary>
    public class Route : BaseListBusinessGenKey<Route, Domain.Route, IRouteService>
    {
        /// <summary>
        /// Null when no stored route has the type.
        /// </summary>
        public static Route GetByRouteType(ERouteType routeType)
        {
            return GetAll().FirstOrDefault(x => x.DomainEntity.RouteType == routeType);
        }

        /// <summary>
        /// Loads the stored points of interest and routes and publishes the routes; the route
        /// screens read the points of interest when the routes arrive.
        /// </summary>
        public static async Task RefreshInitRefesh()
        {
            await Poi.GetAllAsync().ConfigureAwait(false);
            await RefreshFromStorageAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Replaces the routes, points of interest and days with the server's, persists and
        /// publishes them; any exception ends the update and keeps what was stored.
        /// </summary>
        public static async Task UpdateFromService()
        {
            try
            {
                var response = await Mvx.Resolve<IRouteService>().GetCurrentAppRoutes().ConfigureAwait(false);

                await Poi.Store(response.AppPois).ConfigureAwait(false);
                await NorvevexDay.Store(response.NorvevexDays).ConfigureAwait(false);
                RefreshStorage(response.AppRoutes);
                SessionState.LastRouteSyncDate = response.ServerTime;

                await PersistLocalAsync().ConfigureAwait(false);
                PublishToSubscribers();
            }
            catch (Exception)
            {
            }
        }
    }
}

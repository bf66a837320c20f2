using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    /// <summary>
    /// Cached list of route information, reloaded after a language change.
    /// </summary>
    public class RouteInformation : BaseListBusiness<RouteInformation, Domain.RouteInformation, IRouteInformationService>
    {
        /// <summary>
        /// Needed when a new language is chosen to reload this content from server to local 
        /// </summary>
        public static async Task ResetAfterLanguageChange()
        {
            // Clearing before the persist matters: persisting first would keep the old-language
            // items as the local copy.
            Storage.Storage.Clear();

            await PersistLocalAsync().ConfigureAwait(false);
        }
    }
}

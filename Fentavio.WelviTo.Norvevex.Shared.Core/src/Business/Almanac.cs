using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public class Almanac : BaseListBusiness<Almanac, Domain.Almanac, IAlmanacService>
    {
        /// <summary>
        /// Needed when a new language is chosen to reload this content from server to local 
        /// </summary>
        public static async Task ResetAfterLanguageChange()
        {
            // Emptying the list before persisting leaves no old-language entries cached locally,
            // so the next load has to go back to the server.
            Storage.Storage.Clear();

            await PersistLocalAsync().ConfigureAwait(false);
        }
    }
}

using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public class About : BaseSingleBusiness<About, Domain.About, IAboutService>
    {
        /// <summary>
        /// Needed when a new language is chosen to reload this content from server to local 
        /// </summary>
        public static async Task ResetAfterLanguageChange()
        {
            // Clearing the cached entity first means the persist below writes an empty store, so
            // the next load fetches this content again in the new language.
            Storage.DomainEntity = null;

            await PersistLocalAsync().ConfigureAwait(false);
        }
    }
}

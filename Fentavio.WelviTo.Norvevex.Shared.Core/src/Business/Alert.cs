/*
 * Clears the stored alert domain entity after a language change, then persists local storage;
 * callers should await this so the persist completes.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using System.Threading.Tasks;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public class Alert : BaseSingleBusiness<Alert, Domain.Alert, IAlertService>
    {
        public static async Task ResetAfterLanguageChange()
        {
            Storage.DomainEntity = null;
            await PersistLocalAsync().ConfigureAwait(false);

        }
    }
}

using System.Net;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Follower.Core.Domain;
using Fentavio.WelviTo.Norvevex.Follower.Core.Services.Interfaces;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Melrivan.Uncommon.Net;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Services
{
    public class LbmService : ILbmService
    {
        public async Task<bool> SendLbm(LbmRequest lbmRequest)
        {
            // ConfigureAwait(false) lets the rest run on any thread, so callers must marshal back
            // themselves before touching UI state.
            var response = await UncommonRequestHelper.ProcessPostRequestAsync<LbmRequest, bool>(string.Format("{0}/{1}", Shared.Core.Utils.NorvevexConstants.ApiUrl, "norvevex/SendLbm"), lbmRequest).ConfigureAwait(false);
            // A 404 is read as no connection and becomes a NorvevexException; other status codes fall
            // through to the deserialized result.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                throw new NorvevexException("NoConnectionMessage");
            }
            return response.Result;
        }
    }
}

/*
 * Fetches the registered participant's Lbms with an authorized GET request to the API. The
 * participant's id is appended to the route, so an id of 42 gives ApiUrl followed by
 * "/norvevex/lbms/42". The request carries a participant security context and a timeout of 12000.
 * Both base-service members throw NotImplementedException, so GetLbms is the only way to get data
 * here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Participant.Core.Domain;
using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Melrivan.Uncommon.Net;
using Fentavio.WelviTo.Norvevex.Participant.Core.Security;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Services
{
    public class LbmService : ILbmService 
	{
        public async Task<IList<Lbm>> GetLbms()
        {
            const string route = "norvevex/lbms/{0}";
            var urlModifier = Business.ParticipantSessionState.Instance.RegisteredParticipantId;

            var requestUri = string.Format("{0}/{1}", Shared.Core.Utils.NorvevexConstants.ApiUrl, string.Format(route, urlModifier));
            var response = await UncommonRequestHelper.ProcessGetRequestAsync<IList<Lbm>>(requestUri, new UncommonRequestOptions
            {
                Authorized = true,
                SecurityContext = new ApiParticipantSecurityContext(),
                Timeout = 12000
            }).ConfigureAwait(false);

            // Returns the deserialized Result from the response as it is.
            return response.Result;
        }
        #region IBaseService implementation

        public Task<IList<Lbm>> GetEntitiesAsync()
        {
            throw new NotImplementedException();
        }

        public Task<Lbm> GetEntityAsync()
        {
            throw new NotImplementedException();
		}

		#endregion
	}
}

/*
 * Posts validate and register requests to the Norvevex API and returns the participant that the
 * server sends back. Both calls build their URL from NorvevexConstants.ApiUrl plus a fixed path,
 * and both send authorized requests with a new ApiSecurityContext. They map errors differently:
 * Validate turns only a 404 into a NorvevexException, while Login raises UncommonRequestException
 * for 400, 401 and 404.
 */
namespace Fentavio.WelviTo.Norvevex.Participant.Core.Services
{
    using System;
    using System.Net;
    using System.Threading.Tasks;
    using Business;
    using Fentavio.WelviTo.Norvevex.Shared.Core;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Security;
    using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
    using Melrivan.Uncommon.Net;



    public class LoginService : ILoginService
    {

        public LoginService()
        {
        }


        public async Task<Shared.Core.Domain.Participant> Validate(ValidateRequest validateRequest)
        {
            string url = string.Format("{0}/{1}", Shared.Core.Utils.NorvevexConstants.ApiUrl, "norvevex/Validate");

            // Only this call sets a timeout (12000); Login leaves the option at the helper's
            // default.
            var uncommonResponse = await UncommonRequestHelper.ProcessPostRequestAsync<ValidateRequest, Shared.Core.Domain.Participant>(url, validateRequest,
                new UncommonRequestOptions() { Authorized = true, SecurityContext = new ApiSecurityContext(), Timeout = 12000 });

            // A 404 is surfaced as an NorvevexException carrying the key "NoConnectionMessage".
            if (uncommonResponse.StatusCode == HttpStatusCode.NotFound)
                throw new NorvevexException("NoConnectionMessage");

            // Any status other than 404 reaches this line, and Result is returned just as the
            // helper produced it.
            return uncommonResponse.Result;
        }

        /// <summary>
        /// Sends the request to the norvevex/Register path and returns the participant from the
        /// reply.
        /// </summary>
        public async Task<Shared.Core.Domain.Participant> Login(RegisterRequest registerRequest)
        {
            string url = string.Format("{0}/{1}", Shared.Core.Utils.NorvevexConstants.ApiUrl, "norvevex/Register");

            var uncommonResponse = await UncommonRequestHelper.ProcessPostRequestAsync<RegisterRequest, Shared.Core.Domain.Participant>(url, registerRequest,
                new UncommonRequestOptions() { Authorized = true, SecurityContext = new ApiSecurityContext() });

            // The exception carries the exact status code, so callers can tell a bad request, a
            // missing endpoint and a rejected authorization apart. Any other status falls through
            // to Result.
            if (uncommonResponse.StatusCode == HttpStatusCode.BadRequest || uncommonResponse.StatusCode == HttpStatusCode.NotFound || uncommonResponse.StatusCode == HttpStatusCode.Unauthorized)
                throw new UncommonRequestException() { StatusCode = uncommonResponse.StatusCode };

            if (uncommonResponse == null)
                throw new UncommonRequestException() { StatusCode = HttpStatusCode.NotFound };

            return uncommonResponse.Result;
        }
    }
}

/*
 * Loads start blocks from the CMS "StartBlock" endpoint, or returns an empty list when
 * CmsServiceInfo reports no endpoints available. Both header values are read from SessionState at
 * call time, so a changed sync date or language takes effect on the next request.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Net;
using Melrivan.Uncommon.Net;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
    public class StartBlockService : IStartBlockService
    {
        public async Task<IList<Domain.StartBlock>> GetStartBlocksAsync()
        {
            IList<Domain.StartBlock> startBlocks;
            if(await CmsServiceInfo.Default.HasEndpointsAvailable())
            {
                var headers = new UncommonHttpHeaders();
                headers.TryAddWithoutValidation("LastCmsSyncDate", SessionState.LastSyncDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                // Accept-Language carries the tag that Language.GetLanguageTag derives from the
                // session's localized language code, not the raw code itself.
                headers.TryAddWithoutValidation("Accept-Language", Language.GetLanguageTag(SessionState.LocalizedLanguageCode));
                string uriString = CmsServiceInfo.Default.GetApiEndpoint("StartBlock");
                // The request is marked Authorized and given a Timeout of 12000. Without
                // ConfigureAwait(false), the continuation resumes on the caller's context when one
                // is captured.
                var response = await UncommonRequestHelper.ProcessGetRequestAsync<IList<Domain.StartBlock>>(uriString, new UncommonRequestOptions { Authorized = true, Headers = headers, Timeout = 12000 });
                startBlocks = response.Result;
            }
            else
            {
                startBlocks = new List<Domain.StartBlock>();
            }
            
            return startBlocks;
        }

        public Task<IList<Domain.StartBlock>> GetEntitiesAsync()
        {
            throw new NotImplementedException();
        }

        public Task<Domain.StartBlock> GetEntityAsync()
        {
            throw new NotImplementedException();
        }
    }
}

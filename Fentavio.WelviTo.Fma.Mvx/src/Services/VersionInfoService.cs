/*
 * Reads version information from a configured REST endpoint. Requests are authorized only when a
 * security context was given at initialization.
 */
using System.Threading.Tasks;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Fentavio.WelviTo.FfeDomain.Domain;
using Melrivan.Uncommon.Net;
using Melrivan.Uncommon.Security;

namespace Fentavio.WelviTo.Fma.Mvx.Services
{
    class VersionInfoService : IVersionInfoService
    {
        private string _endpointUri;
        private ISecurityContext _versionSecurityContext;

        /// <summary>
        /// InitializeServiceEndpoint must run before RetrieveVersionInfo, which builds its URL from
        /// the stored endpoint.
        /// </summary>
        public void InitializeServiceEndpoint(string versionServiceUri, ISecurityContext versionSecurityContext = null)
        {
            _endpointUri = versionServiceUri;
            _versionSecurityContext = versionSecurityContext;
        }

        public async Task<VersionInformation> RetrieveVersionInfo(string restArgument)
        {
            var options = new UncommonRequestOptions();
            if (_versionSecurityContext != null)
            {
                options.Authorized = true;
                options.SecurityContext = _versionSecurityContext;
            }
            // With endpoint "X" and argument "1.2", the request goes to "X/CheckVersion/1.2".
            var response = await UncommonRequestHelper.ProcessGetRequestAsync<VersionInformation>(GetEndpoint("CheckVersion/" + restArgument), options).ConfigureAwait(false);

            return response.Result;
        }

        private string GetEndpoint(string restArgument)
        {
            return string.Format("{0}/{1}", _endpointUri, restArgument);
        }
    }
}

/*
 * Builds a bearer authorization header from the token given at construction.
 */
using Melrivan.Uncommon.Security;

namespace Fentavio.WelviTo.Fma.Mvx.Cms
{
    public class CmsSecurityInfo : ISecurityContext
    {
        /// <summary>
        /// This is static, so constructing any instance changes the token used by all instances.
        /// </summary>
        private static string _authToken = "";

        public CmsSecurityInfo(string authToken)
        {
            _authToken = authToken;
        }

        public string GenerateAuthorizationHeader()
        {
            return string.Format("{0} {1}", "bearer", _authToken);
        }

    }
}

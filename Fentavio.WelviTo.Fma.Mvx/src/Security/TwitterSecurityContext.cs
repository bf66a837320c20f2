using System;
using Melrivan.Uncommon.Security;

namespace Fentavio.WelviTo.Fma.Mvx.Security
{
    /// <summary>
    /// Authenticate at https://dev.twitter.com/oauth/application-only to acquire bearer token.
    /// Always supply a bearer token, don't use oAuth.
    /// NO no no! Application ONLY, meaning you cannot do *writes* including sending messages!
    /// </summary>
    public class TwitterSecurityContext : ISecurityContext
    {
        private readonly string _twitterConsumerKey;
        private readonly string _twitterConsumerSecret;

        internal bool LoggedIn { get; set; }
        internal string TwitterAccessToken { get; set; }

        public TwitterSecurityContext(string twitterConsumerKey, string twitterConsumerSecret)
        {
            _twitterConsumerKey = twitterConsumerKey;
            _twitterConsumerSecret = twitterConsumerSecret;
        }

        /// <summary>
        /// Before login, the consumer key and secret are sent as Basic credentials to obtain the
        /// bearer token; afterwards only the bearer token is sent.
        /// </summary>
        public string GenerateAuthorizationHeader()
        {
            if (!LoggedIn)
            {
                // A colon inside the key would make the key:secret pair ambiguous when split.
                var credentials = System.Text.Encoding.UTF8.GetBytes(string.Format("{0}:{1}", _twitterConsumerKey,
                    _twitterConsumerSecret));
                var credentialsBase64 = Convert.ToBase64String(credentials);
                return string.Format("Basic {0}", credentialsBase64);
            }

            return string.Format("bearer {0}", TwitterAccessToken);
        }
    }
}

/*
 * Fetches tweets matching a search query from the Twitter REST API. On the first call it logs in
 * with a client-credentials POST to the token endpoint. It stores the access token in the shared
 * security context and marks that context logged in, so later calls go straight to the search GET.
 * Initialize must supply the context before any search.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Fma.Mvx.Domain;
using Fentavio.WelviTo.Fma.Mvx.Security;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Melrivan.Uncommon.Net;
using Melrivan.Uncommon.Security;


namespace Fentavio.WelviTo.Fma.Mvx.Services
{
    public class TwitterService : ITwitterService
    {
        // The base URL is the setting NORVEVEX_TWITTER_URL where set, else Twitter's own host.
        private static readonly string BaseUrl = System.Environment.GetEnvironmentVariable("NORVEVEX_TWITTER_URL") ?? "https://api.twitter.com";
        private static readonly string LoginUrl = BaseUrl + "/oauth2/token";
        private static readonly string SearchUrl = BaseUrl + "/1.1/search/tweets.json?q=";

        /// <summary>
        /// This is set by Initialize. A search before that throws at the LoggedIn check, and the
        /// catch below does not handle that exception.
        /// </summary>
        private TwitterSecurityContext _twitterSecurityContext;

        public void Initialize(TwitterSecurityContext twitterSecurityContext)
        {
            _twitterSecurityContext = twitterSecurityContext;
        }

        public async Task<IList<Status>> GetTweetsBySeachQuery(string searchQuery)
        {
            try
            {
                // Login happens only once per context: after success LoggedIn stays true, so the
                // stored token is reused for every later search.
                if (!_twitterSecurityContext.LoggedIn)
                {
                    var postOptions = new UncommonRequestOptions
                    {
                        RequestSerializer = EUncommonRequestSerializer.UseStringUrlPost,
                        ResponseSerializer = EUncommonResponseSerializer.UseJsonNet,
                        Authorized = true,
                        SecurityContext = _twitterSecurityContext
                    };
                    var response = await UncommonRequestHelper.ProcessPostRequestAsync<string, AccessTokenResponse>(LoginUrl, "grant_type=client_credentials", postOptions).ConfigureAwait(false);
                    _twitterSecurityContext.TwitterAccessToken = response.Result.AccessToken;
                    _twitterSecurityContext.LoggedIn = true;
                }

                // The query is appended right after "q=" with no further processing.
                var completeSearchUrl = string.Format("{0}{1}", SearchUrl, searchQuery);

                var getOptions = new UncommonRequestOptions
                {
                    ResponseSerializer = EUncommonResponseSerializer.UseJsonNet,
                    Authorized = true,
                    SecurityContext = _twitterSecurityContext
                };
                var tweetResponse = await UncommonRequestHelper.ProcessGetRequestAsync<TwitterResponse>(completeSearchUrl, getOptions).ConfigureAwait(false);

                return tweetResponse.Result.Statuses;
            }
            catch (UncommonRequestException exception)
            {
                var trace = Cirrious.CrossCore.Mvx.Resolve<IMvxTrace>();
                trace.Trace(MvxTraceLevel.Error, "LocalStorageService.DeleteFile", exception.Message + " - " + exception.StackTrace);
                return new List<Status>();
            }
        }
    }
}

/*
 * Declares a Twitter client that takes a security context and returns tweets matching a search
 * query.
 */
namespace Fentavio.WelviTo.Fma.Mvx.Services.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Domain;
    using Security;

    public interface ITwitterService
    {
        void Initialize(TwitterSecurityContext twitterSecurityContext);
        Task<IList<Status>> GetTweetsBySeachQuery(string searchQuery);
    }
}

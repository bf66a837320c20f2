/*
 * Declares one asynchronous call that sends an LbmRequest and reports the outcome as a boolean.
 */
namespace Fentavio.WelviTo.Norvevex.Follower.Core.Services.Interfaces
{
    using System.Threading.Tasks;
    using Fentavio.WelviTo.Norvevex.Follower.Core.Domain;

    public interface ILbmService
    {
        Task<bool> SendLbm(LbmRequest lbmRequest);
    }
}

/*
 * Declares a service contract over Lbm domain entities: the shared base service plus a call that
 * asynchronously returns a list of them.
 */
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain = Fentavio.WelviTo.Norvevex.Participant.Core.Domain;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces
{
    public interface ILbmService : IBaseService<Domain.Lbm>
    {
        Task<IList<Domain.Lbm>> GetLbms();
    }
}

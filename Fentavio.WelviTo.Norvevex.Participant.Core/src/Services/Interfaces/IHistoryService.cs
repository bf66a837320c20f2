using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces
{
    /// <summary>
    /// Service for the participant's history; the history itself arrives with the participant.
    /// </summary>
    public interface IHistoryService : IBaseService<Shared.Core.Domain.History>
    {
    }
}

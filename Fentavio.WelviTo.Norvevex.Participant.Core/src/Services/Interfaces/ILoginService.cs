/*
 * Declares the asynchronous participant sign-in contract, where one call takes a validate request
 * and the other a register request, and both yield a participant.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using System.Threading.Tasks;
using ParticipantDomain = Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Participant;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces
{
    public interface ILoginService
    {
        Task<ParticipantDomain> Validate(ValidateRequest validateRequest);
        Task<ParticipantDomain> Login(RegisterRequest registerRequest);
    }
}

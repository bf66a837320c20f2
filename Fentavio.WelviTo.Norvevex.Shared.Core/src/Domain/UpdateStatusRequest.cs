/*
 * Pairs an EStatus with the id of the participant it applies to.
 */
using Fentavio.WelviTo.FfeDomain.Domain.Enums;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class UpdateStatusRequest
    {
        public UpdateStatusRequest()
        {
        }

        public EStatus Status { get; set; }

        public int ParticipantId { get; set; }
    }
}

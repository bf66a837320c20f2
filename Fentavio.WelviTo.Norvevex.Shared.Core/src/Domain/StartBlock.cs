/*
 * A start block: a walk-number identifier, start and stop values kept as strings, and an EStatus.
 */
using Fentavio.WelviTo.FfeDomain.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class StartBlock : ObjectBase
    {
        public StartBlock()
        {
        }

        public string WalkNumberIdentifier { get; set; }

        public string Start { get; set; }

        public string Stop { get; set; }

        public EStatus Status { get; set; }
    }
}

using System.Linq;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    /// <summary>
    /// The start blocks, each for the walk numbers that begin with its identifier.
    /// </summary>
    public class StartBlock : BaseListBusiness<StartBlock, Domain.StartBlock, IStartBlockService>
    {
        /// <summary>
        /// The block whose identifier is the longest start of the walk number; null when none is.
        /// </summary>
        public static StartBlock GetStartBlockForWalkNumber(string walkNumber)
        {
            return GetAll()
                .Where(x => !string.IsNullOrEmpty(walkNumber) && walkNumber.StartsWith(x.DomainEntity.WalkNumberIdentifier))
                .OrderByDescending(x => x.DomainEntity.WalkNumberIdentifier.Length)
                .FirstOrDefault();
        }
    }
}

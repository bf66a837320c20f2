/*
 * Treats every pair of messages as equal, so sorting with it imposes no order.
 */
using Fentavio.WelviTo.Norvevex.Participant.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.Comparers;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Comparers
{
    public class LbmComparer : BaseComparer<Lbm>
    {
        public override int Compare(Lbm x, Lbm y)
        {
            return 0;
        }
    }
}

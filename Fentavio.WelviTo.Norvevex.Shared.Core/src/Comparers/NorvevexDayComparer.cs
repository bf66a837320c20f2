using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.Comparers;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Comparers
{
    public class NorvevexDayComparer : BaseComparer<NorvevexDay>
    {
        /// <summary>
        /// Orders the event days from the first to the last.
        /// </summary>
        public override int Compare(NorvevexDay x, NorvevexDay y)
        {
            return x.NorvevexDayType.CompareTo(y.NorvevexDayType);
        }
    }
}

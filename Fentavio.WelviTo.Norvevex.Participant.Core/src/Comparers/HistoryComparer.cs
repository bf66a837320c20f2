using Fentavio.WelviTo.Norvevex.Participant.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.Comparers;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Comparers
{
    public class HistoryComparer : BaseComparer<History>
    {
        /// <summary>
        /// Orders by event day descending, so later days come first; for example a later NorvevexDay
        /// sorts before an earlier one, and entries of the same day compare as equal.
        /// </summary>
        public override int Compare(History x, History y)
        {
            if (x.NorvevexDay < y.NorvevexDay)
            {
                return 1;
            }
            else if (x.NorvevexDay == y.NorvevexDay)
            {
                return 0;
            }
            else if (x.NorvevexDay > y.NorvevexDay)
            {
                return -1;
            }

            return 0;
        }
    }
}

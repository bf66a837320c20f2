using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.Comparers;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Comparers
{
    public class AlmanacComparer : BaseComparer<Almanac>
    {
        /// <summary>
        /// Orders the almanac alphabetically, by letter and then by title.
        /// </summary>
        public override int Compare(Almanac x, Almanac y)
        {
            var byLetter = string.CompareOrdinal(x.Letter, y.Letter);
            return byLetter != 0 ? byLetter : string.CompareOrdinal(x.Title, y.Title);
        }
    }
}

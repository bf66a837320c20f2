using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.Comparers;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Comparers
{
    public class NewsComparer : BaseComparer<News>
    {
        /// <summary>
        /// Orders by modification date descending, so the latest news comes first.
        /// </summary>
        public override int Compare(News x, News y)
        {
            return y.ModifiedDate.CompareTo(x.ModifiedDate);
        }
    }
}

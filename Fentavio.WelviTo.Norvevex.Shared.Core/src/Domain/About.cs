/*
 * A content object with only a title and a text, plus whatever ObjectBase provides.
 */
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class About : ObjectBase
    {
        #region ctor

        public About()
        {
        }

        #endregion

        #region properties

        public string Title { get; set; }

        public string Text { get; set; }

        #endregion
    }
}

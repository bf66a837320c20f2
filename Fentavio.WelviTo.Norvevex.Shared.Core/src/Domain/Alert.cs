/*
 * A title-and-text object with the same shape as About; it adds nothing to ObjectBase beyond these
 * two.
 */
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class Alert : ObjectBase
    {
        #region ctor

        public Alert()
        {
        }

        #endregion

        #region properties

        public string Title { get; set; }

        public string Text { get; set; }

        #endregion
    }
}

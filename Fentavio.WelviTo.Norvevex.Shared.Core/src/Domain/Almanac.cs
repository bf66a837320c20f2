/*
 * An almanac entry: a title, a text, a Letter string and an EStatus. The Almanac business class
 * keeps a list of these entries.
 */
using Fentavio.WelviTo.FfeDomain.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class Almanac : ObjectBase
    {
        #region ctor

        public Almanac()
        {
        }

        #endregion

        #region properties

        public string Title { get; set; }

        public string Text { get; set; }

        public string Letter { get; set; }
        
        public EStatus Status { get; set; }        

        #endregion
    }    
}

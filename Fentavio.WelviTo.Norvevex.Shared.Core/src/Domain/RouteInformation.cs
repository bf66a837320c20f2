using Fentavio.WelviTo.FfeDomain.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    /// <summary>
    /// Route info text with an image that is looked up from the CMS file cache.
    /// </summary>
    public class RouteInformation : ObjectBase
    {
        #region ctor

        public RouteInformation()
        {
        }

        #endregion
        #region variables

        private int _imageId;

        #endregion

        #region properties

        public string Title { get; set; }

        /// <summary>
        /// The linked Image takes priority: when it is set, its Id is returned and the stored
        /// _imageId is ignored.
        /// </summary>
        public int ImageId
        {
            get
            {
                if (Image == null)
                {
                    return _imageId;
                }
                return Image.Id;
            }
            set
            {
                _imageId = value;
                // Every assignment also runs a CMS lookup, including during deserialization. Ids
                // are looked up as strings, so 5 becomes "5".
                Image = Fma.Mvx.Business.CmsFile.GetEntityById(_imageId.ToString());
            }
        }

        public CmsFile Image { get; set; }
        
        /// <summary>
        /// Status attribute is not necessary for server side but very useful for the app to check because there is only 1 ruleset!
        /// </summary>
        public EStatus Status { get; set; }

        #endregion
    }
}

/*
 * Maps domain route information to its observable form. After the base copy, the image is
 * converted from a CMS file into an observable file with the resolved file mapper. Map and
 * UpdateDestination share this step, so both paths produce the same image type.
 */
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Mappers
{
    public class RouteInformationMapper : BaseObjectMapper<Domain.RouteInformation, Observable.RouteInformation>
    {
        public override Observable.RouteInformation Map(Domain.RouteInformation source)
        {
            var result = base.Map(source);
            Update(source, result);
            return result;
        }

        public override void UpdateDestination(Domain.RouteInformation source, Observable.RouteInformation destination)
        {
            base.UpdateDestination(source, destination);
            Update(source, destination);
        }

        /// <summary>
        /// Returns without changes when either side is null.
        /// </summary>
        static void Update(Domain.RouteInformation source, Observable.RouteInformation destination)
        {
            if (source != null && destination != null)
            {
                // When the source has no image, the destination's current image is kept rather
                // than cleared.
                if (source.Image != null)
                    destination.Image = Mvx.Resolve<IObjectMapper<Fma.Mvx.Cms.CmsFile, Observable.CmsFile>>().Map(source.Image);
            }
        }
    }
}

/*
 * Maps a domain participant location to its observable form. After the base mapper copies the
 * shared members, the nested segment is converted with the segment mapper resolved at call time.
 * Map and UpdateDestination both apply this extra step after their base call.
 */
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Mappers
{
    public class ParticipantLocationMapper : BaseObjectMapper<Domain.ParticipantLocation, Observable.ParticipantLocation>
    {
        public override Observable.ParticipantLocation Map(Domain.ParticipantLocation source)
        {
            var result = base.Map(source);
            Update(source, result);
            return result;
        }

        public override void UpdateDestination(Domain.ParticipantLocation source, Observable.ParticipantLocation destination)
        {
            base.UpdateDestination(source, destination);
            Update(source, destination);
        }

        /// <summary>
        /// Leaves everything alone when either argument is null.
        /// </summary>
        static void Update(Domain.ParticipantLocation source, Observable.ParticipantLocation destination)
        {
            if (source != null && destination != null)
            {
                // A null source segment leaves the destination segment as it is.
                if (source.Segment != null)
                    destination.Segment = Mvx.Resolve<IObjectMapper<Domain.Segment, Observable.Segment>>().Map(source.Segment);
            }
        }
    }
}

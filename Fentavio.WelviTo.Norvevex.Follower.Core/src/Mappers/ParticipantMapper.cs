/*
 * Maps shared domain participants to observable ones. Map and UpdateDestination both run the base
 * mapping first and then the same Update step, so newly created and refreshed observables get
 * identical conversions.
 */
using System;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Cirrious.CrossCore;
using DomainParticipant = Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Participant;
using ObservableParticipant = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Participant;
using DomainParticipantLocation = Fentavio.WelviTo.Norvevex.Shared.Core.Domain.ParticipantLocation;
using ObservableParticipantLocation = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.ParticipantLocation;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Mappers
{
    public class ParticipantMapper : BaseObjectMapper<DomainParticipant, ObservableParticipant>
    {
        public override ObservableParticipant Map(DomainParticipant source)
        {
            // Update runs after the base copy, so its converted values overwrite whatever the base
            // mapper set for those properties.
            var destination = base.Map(source);
            Update(source, destination);
            return destination;
        }

        public override void UpdateDestination(DomainParticipant source, ObservableParticipant destination)
        {
            base.UpdateDestination(source, destination);
            Update(source, destination);
        }

        private static void Update(DomainParticipant source, ObservableParticipant destination)
        {
            // If either side is null, nothing is converted and the destination is left as the base
            // mapping made it.
            if(source != null && destination != null)
            {
                // Each distance is divided by 1000 and rounded to one decimal, e.g. 12345 becomes
                // 12.345 and then 12.3.
                destination.DistanceToFinished = Math.Round(source.DistanceToFinished/1000.0,1);
                destination.DistanceToNextMedical = Math.Round(source.DistanceToNextMedical / 1000.0,1);
                destination.DistanceToNextToilet = Math.Round(source.DistanceToNextToilet / 1000.0,1);
                destination.DistanceToNextWaterPoint = Math.Round(source.DistanceToNextWaterPoint / 1000.0,1);
                destination.DistanceWalked = Math.Round(source.DistanceWalked / 1000.0,1);
                // Speed is not scaled, only converted to double.
                destination.AverageSpeed = Convert.ToDouble(source.AverageSpeed);
                // A null source location leaves the destination's current location unchanged
                // rather than clearing it.
                if (source.LastParticipantLocation != null)
                {
                    // The location mapper is resolved from the Mvx container on every call and
                    // must be registered there.
                    destination.LastParticipantLocation =
                        Mvx.Resolve<IObjectMapper<DomainParticipantLocation, ObservableParticipantLocation>>()
                            .Map(source.LastParticipantLocation);
                }
            }
        }
    }
}

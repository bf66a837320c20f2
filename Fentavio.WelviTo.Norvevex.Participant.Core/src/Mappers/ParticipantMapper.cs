/*
 * Turns a domain participant into its observable form, converting distances from meters to
 * kilometers and taking identity fields from the session state. Map and UpdateDestination both run
 * the base mapping first and then Update, so Update's values replace whatever the base copy set
 * for the same properties. The nested last location goes through its own resolved mapper.
 */
#region Usings

using System;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Cirrious.CrossCore;

#endregion

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Mappers
{
    public class ParticipantMapper :
        BaseObjectMapper<Shared.Core.Domain.Participant, Shared.Core.Observable.Participant>
    {
        public override Shared.Core.Observable.Participant Map(Shared.Core.Domain.Participant source)
        {
            var destination = base.Map(source);

            Update(source, destination);

            return destination;
        }

        public override void UpdateDestination(Shared.Core.Domain.Participant source,
            Shared.Core.Observable.Participant destination)
        {
            base.UpdateDestination(source, destination);
            Update(source, destination);
        }

        private static void Update(Shared.Core.Domain.Participant source, Shared.Core.Observable.Participant destination)
        {
            // Skipped when either object is null. Each distance is divided by 1000 and rounded to
            // one decimal, so 12345 m gives 12.345, which rounds to 12.3 km.
            if (source != null && destination != null)
            {
                // Convert meters to Kilometers
                destination.DistanceToFinished = Math.Round((source.DistanceToFinished/1000d), 1);
                destination.DistanceToNextMedical = Math.Round((source.DistanceToNextMedical/1000d), 1);
                destination.DistanceToNextToilet = Math.Round((source.DistanceToNextToilet/1000d), 1);
                destination.DistanceToNextWaterPoint = Math.Round((source.DistanceToNextWaterPoint/1000d), 1);
                destination.DistanceWalked = Math.Round((source.DistanceWalked/1000d), 1);
                destination.AverageSpeed = Convert.ToDouble(source.AverageSpeed);

                // From the session state
                destination.DateOfBirth = ParticipantSessionState.Instance.DateOfBirth;
                destination.RegistrationNumber = ParticipantSessionState.Instance.RegisteredParticipant;
                destination.MobilePhoneNumber = ParticipantSessionState.Instance.MobilePhoneNumber;

                // The location is mapped only when present; otherwise the destination keeps what
                // the base mapping left. Its mapper is resolved from the Mvx container on each
                // call, so one must be registered for that type pair.
                if (source.LastParticipantLocation != null)
                {
                    destination.LastParticipantLocation =
                        Mvx
                            .Resolve
                            <IObjectMapper<Shared.Core.Domain.ParticipantLocation,
                                Shared.Core.Observable.ParticipantLocation>>().Map(source.LastParticipantLocation);
                }
            }
        }
    }
}

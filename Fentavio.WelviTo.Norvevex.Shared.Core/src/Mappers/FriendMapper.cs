/*
 * Turns a domain friend into its observable form. The base mapper copies the matching members
 * first, and Update then overwrites the distance fields with kilometre values and maps the nested
 * last location through the resolved location mapper. Map and UpdateDestination both run Update
 * after the base call, so new and refreshed objects get the same converted values.
 */
using System;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Mappers
{
    public class FriendMapper : BaseObjectMapper<Domain.Friend, Observable.Friend>
    {
        public override Observable.Friend Map(Domain.Friend source)
        {
            var result = base.Map(source);
            Update(source, result);
            return result;
        }

        public override void UpdateDestination(Domain.Friend source, Observable.Friend destination)
        {
            base.UpdateDestination(source, destination);
            Update(source, destination);
        }

        /// <summary>
        /// Does nothing if either side is null, so a null result from base.Map passes back
        /// unchanged.
        /// </summary>
        static void Update(Domain.Friend source, Observable.Friend destination)
        {
            if (source != null && destination != null)
            {
                // Metres become kilometres with one decimal, for example 12345 becomes 12.345 and
                // rounds to 12.3.
                destination.DistanceToFinished = Math.Round(source.DistanceToFinished / 1000d, 1);
                destination.DistanceToNextMedical = Math.Round(source.DistanceToNextMedical / 1000d, 1);
                destination.DistanceToNextToilet = Math.Round(source.DistanceToNextToilet / 1000d, 1);
                destination.DistanceToNextWaterPoint = Math.Round(source.DistanceToNextWaterPoint / 1000d, 1);
                destination.DistanceWalked = Math.Round(source.DistanceWalked / 1000d, 1);
                destination.AverageSpeed = Convert.ToDouble(source.AverageSpeed);

                // Without a source location this step leaves the destination's current value alone
                // rather than clearing it.
                if (source.LastParticipantLocation != null)
                {
                    destination.LastParticipantLocation =
                            Mvx.Resolve<IObjectMapper<Domain.ParticipantLocation, Observable.ParticipantLocation>>()
                            .Map(source.LastParticipantLocation);
                }

            }
        }
    }
}

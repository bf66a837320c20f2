/*
 * Estimates a participant's or friend's progress by dead reckoning when the last sync is more than
 * a minute old, using the stored average speed in km/h and the time since the last recorded
 * location. Both methods follow the same steps. They add the estimated meters to the distance
 * walked and take them from each remaining-distance counter. They then look up the route by type,
 * and either clamp at the route end or move the last location to a route coordinate. Finally they
 * floor negative distances at zero and restamp the location. The passed object is changed in
 * place, and SessionState.LastSyncDate is the shared state that gates both.
 */
using System;
using System.Linq;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public static class LocalImprove
    {
        /// <summary>
        /// Intended to improve the participant's progress while the participant has no network connection in the device.
        /// </summary>
        public static bool ImproveParticipant(ref Domain.Participant participant)
        {
            // Captured once so the sync check, the elapsed time and the final timestamp all use
            // the same instant.
            var now = DateTime.UtcNow;
            var timeWithoutSync = now - SessionState.LastSyncDate;

            // Returns false and changes nothing unless the status is Started, the last sync is
            // over one minute old, a last location exists and the average speed is positive.
            if (participant.Status != EParticipantStatus.Started || !(timeWithoutSync.TotalMinutes > 1.0) ||
                participant.LastParticipantLocation == null || !(participant.AverageSpeed > 0))
                return false;

            // Speed is taken as km/h and divided by 3.6 to get m/s, so 5 km/h gives about 1.389
            // m/s.
            var mtsPerSec = (double)participant.AverageSpeed / 3.6; // m/s
            var timeFromLastAdvance = now - participant.LastParticipantLocation.Timestamp;
            // With 120 s since the last location at 5 km/h, this gives 120 × 1.3889 ≈ 166.67,
            // rounded to 167 meters.
            var metersTraveled = Convert.ToInt32(Math.Round(timeFromLastAdvance.TotalSeconds * mtsPerSec));
            participant.ImproveType = EImproveType.ExpectedLocation;
            // These counters are adjusted before the route lookup, so the change stays even when
            // no route is found.
            participant.DistanceWalked += metersTraveled;
            participant.DistanceToFinished -= metersTraveled;
            participant.DistanceToNextMedical -= metersTraveled;
            participant.DistanceToNextToilet -= metersTraveled;
            participant.DistanceToNextWaterPoint -= metersTraveled;

            var route = Route.GetByRouteType(participant.RouteType);
            // Without route data the method returns here, before the position and status updates,
            // the zero floors and the timestamp refresh below.
            if (route == null || route.DomainEntity == null)
                return true;

            // A participant who has reached or passed the route length is clamped to it and placed
            // at the route's final coordinate.
            if (participant.DistanceWalked >= route.DomainEntity.RouteLength)
            {
                participant.DistanceWalked = Convert.ToInt32(route.DomainEntity.RouteLength);

                // Last location of route
                if (participant.LastParticipantLocation != null)
                {
                    // Last() throws InvalidOperationException if the coordinate list is empty.
                    var locationEnd = route.DomainEntity.Coordinates.Last();
                    participant.LastParticipantLocation.Segment.SegmentNumber = locationEnd.SegmentNumber;
                    participant.LastParticipantLocation.Lat = locationEnd.Lat;
                    participant.LastParticipantLocation.Lng = locationEnd.Lng;
                }

                // Passing the end sets NearFinish, not a finished status.
                participant.Status = EParticipantStatus.NearFinish;
            }
            else
            {
                // Best approach
                if (participant.LastParticipantLocation != null)
                {
                    // A ref parameter can't be captured by a lambda, so the predicate uses this
                    // local copy.
                    var locParticipant = participant;
                    // Takes the first coordinate in list order whose DistanceFromStart is at least
                    // the distance walked. With points at 2000 and 2500 and 2300 walked, the 2500
                    // point is chosen.
                    var closestLocation = route.DomainEntity.Coordinates.FirstOrDefault(
                        x => x.DistanceFromStart >= locParticipant.DistanceWalked);

                    // If no coordinate qualifies, the last location keeps its previous position.
                    if (closestLocation != null)
                    {
                        participant.LastParticipantLocation.Segment.SegmentNumber = closestLocation.SegmentNumber;
                        participant.LastParticipantLocation.Lat = closestLocation.Lat;
                        participant.LastParticipantLocation.Lng = closestLocation.Lng;
                    }                        
                }
                // With a 10000 m route, any distance of 8500 or more sets NearFinish.
                if (participant.DistanceWalked >= (route.DomainEntity.RouteLength - 1500))
                    participant.Status = EParticipantStatus.NearFinish;
            }

            // The subtractions above can overshoot, so each remaining distance is floored at zero.
            if (participant.DistanceToFinished < 0)
                participant.DistanceToFinished = 0;

            if (participant.DistanceToNextMedical < 0)
                participant.DistanceToNextMedical = 0;

            if (participant.DistanceToNextToilet < 0)
                participant.DistanceToNextToilet = 0;

            if (participant.DistanceToNextWaterPoint < 0)
                participant.DistanceToNextWaterPoint = 0;

            // Resetting the timestamp makes the next call count only the time after this one, so
            // no interval is added twice.
            if (participant.LastParticipantLocation != null)
                participant.LastParticipantLocation.Timestamp = now;

            return true;
        }

        /// <summary>
        /// Intended to improve the friend's progress while the participant has no network connection in the device.
        /// </summary>
        public static bool ImproveFriend(ref Domain.Friend friend)
        {
            // Repeats ImproveParticipant step by step for a Friend, so a change to one method
            // needs the same change in the other.
            var now = DateTime.UtcNow;
            var timeWithoutSync = now - SessionState.LastSyncDate;

            if (friend.Status != EParticipantStatus.Started || !(timeWithoutSync.TotalMinutes > 1.0) ||
                friend.LastParticipantLocation == null || !(friend.AverageSpeed > 0))
                return false;

            var mtsPerSec = (double)friend.AverageSpeed / 3.6; // m/s
            var timeFromLastAdvance = now - friend.LastParticipantLocation.Timestamp;
            var metersTraveled = Convert.ToInt32(Math.Round(timeFromLastAdvance.TotalSeconds * mtsPerSec));
            friend.ImproveType = EImproveType.ExpectedLocation;
            friend.DistanceWalked += metersTraveled;
            friend.DistanceToFinished -= metersTraveled;
            friend.DistanceToNextMedical -= metersTraveled;
            friend.DistanceToNextToilet -= metersTraveled;
            friend.DistanceToNextWaterPoint -= metersTraveled;

            var route = Route.GetByRouteType(friend.RouteType);
            if (route == null || route.DomainEntity == null)
                return true;

            if (friend.DistanceWalked >= route.DomainEntity.RouteLength)
            {
                friend.DistanceWalked = Convert.ToInt32(route.DomainEntity.RouteLength);

                // Last location of route
                if (friend.LastParticipantLocation != null)
                {
                    var locationEnd = route.DomainEntity.Coordinates.Last();
                    friend.LastParticipantLocation.Segment.SegmentNumber = locationEnd.SegmentNumber;
                    friend.LastParticipantLocation.Lat = locationEnd.Lat;
                    friend.LastParticipantLocation.Lng = locationEnd.Lng;
                }

                friend.Status = EParticipantStatus.NearFinish;
            }
            else
            {
                // Best approach
                if (friend.LastParticipantLocation != null)
                {
                    // A local copy is needed because the ref parameter can't be captured by the
                    // lambda below.
                    var locFriend = friend;
                    var closestLocation = route.DomainEntity.Coordinates.FirstOrDefault(
                        x => x.DistanceFromStart >= locFriend.DistanceWalked);

                    if (closestLocation != null)
                    {
                        friend.LastParticipantLocation.Segment.SegmentNumber = closestLocation.SegmentNumber;
                        friend.LastParticipantLocation.Lat = closestLocation.Lat;
                        friend.LastParticipantLocation.Lng = closestLocation.Lng;
                    }
                }

                if (friend.DistanceWalked >= (route.DomainEntity.RouteLength - 1500))
                    friend.Status = EParticipantStatus.NearFinish;
            }

            if (friend.DistanceToFinished < 0)
                friend.DistanceToFinished = 0;

            if (friend.DistanceToNextMedical < 0)
                friend.DistanceToNextMedical = 0;

            if (friend.DistanceToNextToilet < 0)
                friend.DistanceToNextToilet = 0;

            if (friend.DistanceToNextWaterPoint < 0)
                friend.DistanceToNextWaterPoint = 0;

            // This restamp keeps the next call from counting the same elapsed time again.
            if (friend.LastParticipantLocation != null)
                friend.LastParticipantLocation.Timestamp = now;

            return true;
        }
    }
}

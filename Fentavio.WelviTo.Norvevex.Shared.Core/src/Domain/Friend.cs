/*
 * Another participant as this app sees them: walk number, nickname, times, distances, speed,
 * follow settings, statuses, avatar and last location. It matches Participant without the date of
 * birth, registration number, phone number, language and histories.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Data;
using System;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class Friend : ObjectBase
    {
        public Friend()
        {
        }

        public string WalkNumber { get; set; }

        public string Nickname { get; set; }

        /// <summary>
        /// The three times and LastUpdated are nullable, so each may be absent and needs a null
        /// check before use.
        /// </summary>
        public DateTime? FinishEta { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? FinishTime { get; set; }

        public DateTime? LastUpdated { get; set; }

        /// <summary>
        /// The distances are whole ints, so any fraction is lost before a value reaches this
        /// object.
        /// </summary>
        public int DistanceWalked { get; set; }

        public int DistanceToFinished { get; set; }

        public int DistanceToNextMedical { get; set; }

        public int DistanceToNextToilet { get; set; }

        public int DistanceToNextWaterPoint { get; set; }

        public decimal AverageSpeed { get; set; }

        public int FollowedBy { get; set; }

        public bool AllowBeingFollowed { get; set; }

        public EParticipantStatus Status { get; set; }

        public ERouteType RouteType { get; set; }

        public EBlisterStatus BlisterStatus { get; set; }

        public EAvatar Avatar { get; set; }

        public EImproveType ImproveType { get; set; }

        /// <summary>
        /// No instance is created in the constructor, so this is null until assigned.
        /// </summary>
        public ParticipantLocation LastParticipantLocation { get; set; }
    }
}

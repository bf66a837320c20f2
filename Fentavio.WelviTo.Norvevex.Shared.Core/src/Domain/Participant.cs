/*
 * The participant's full record: date of birth and registration data, walk times, distances,
 * speed, follow settings, statuses, language, avatar, past walks and last location. It is a
 * superset of Friend's fields.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.Data;
using System;
using System.Collections.Generic;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class Participant : ObjectBase
    {
        public Participant()
        {
        }

        /// <summary>
        /// Taken from the session's Config.DateOfBirth when the login result is saved and when the
        /// participant is mapped for display.
        /// </summary>
        public DateTime DateOfBirth { get; set; }

        public string WalkNumber { get; set; }

        /// <summary>
        /// RegistrationNumber and MobilePhoneNumber mirror fields of RegisterRequest. WalkNumber is
        /// not part of that request and is a separate identifier.
        /// </summary>
        public string RegistrationNumber { get; set; }

        public string MobilePhoneNumber { get; set; }

        public string Nickname { get; set; }

        /// <summary>
        /// Nullable, like StartTime, FinishTime and LastUpdated, so each can be missing and needs a
        /// null check.
        /// </summary>
        public DateTime? FinishEta { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? FinishTime { get; set; }

        public DateTime? LastUpdated { get; set; }

        public int DistanceWalked { get; set; }

        public int DistanceToFinished { get; set; }

        public int DistanceToNextMedical { get; set; }

        public int DistanceToNextToilet { get; set; }

        public int DistanceToNextWaterPoint { get; set; }

        /// <summary>
        /// A decimal here, while History stores its AverageSpeed as a string.
        /// </summary>
        public decimal AverageSpeed { get; set; }

        public int FollowedBy { get; set; }

        public bool AllowBeingFollowed { get; set; }

        public ERouteType RouteType { get; set; }

        public EParticipantStatus Status { get; set; }

        public EBlisterStatus BlisterStatus { get; set; }

        /// <summary>
        /// Uses EParticipantLanguage, a different enum from Config's ELocalizedLanguageCode.
        /// </summary>
        public EParticipantLanguage Language { get; set; }

        public EAvatar Avatar { get; set; }

        public EImproveType ImproveType { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned and must be checked before enumerating.
        /// </summary>
        public IList<History> Histories { get; set; }

        /// <summary>
       /// When sending a new ParticipantLocation, do not use this attribute!
       /// </summary>
        public ParticipantLocation LastParticipantLocation { get; set; }

    }
}

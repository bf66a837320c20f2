/*
 * A bindable participant model holds a walker's details, status, timing and route distances, and
 * exposes display strings derived from them. Each setter stores its value through SetProperty and
 * then raises change notices for every derived property that reads that value. Derived values are
 * never cached: each read recomputes them from the fields, from Route and StartBlock lookups, and
 * from the NorvevexDay singleton. Messenger subscriptions made in the constructor re-raise
 * progress and start block text when route information or start block lists are broadcast, because
 * those inputs live outside this object.
 */
using System;
using Fentavio.WelviTo.Fma.Mvx.Observable;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using System.Collections.Generic;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class Participant : ObservableBase<Business.Participant>
    {
        /// <summary>
        /// The messenger is resolved from the Mvx IoC container, so IMvxMessenger must be
        /// registered before any Participant is constructed. The tokens are kept in fields because
        /// the MvvmCross messenger drops a subscription once its token is no longer referenced.
        /// </summary>
        public Participant()
        {
            // Any broadcast carrying a route information list triggers UpdateProgress. The payload
            // itself is ignored.
            _token =
                Mvx.Resolve<IMvxMessenger>().Subscribe<MessageBase<IList<Business.RouteInformation>>>(UpdateProgress);

            _startBlockToken = Mvx.Resolve<IMvxMessenger>().Subscribe<MessageBase<IList<Business.StartBlock>>>(UpdateString);

        }

        #region Fields

        /// <summary>
        /// Date of birth defaults to the creation instant until it is set.
        /// </summary>
        private DateTime _dateOfBirth = DateTime.UtcNow;
        private string _walkNumber = string.Empty;
        private string _registrationNumber = string.Empty;
        private string _mobilePhoneNumber = string.Empty;
        private string _nickname = string.Empty;
        private DateTime? _startTime;
        private DateTime? _finishTime;
        /// <summary>
        /// Unlike the start and finish times, the ETA starts non-null, so FinishEtaAsTime shows the
        /// creation time rather than "--:--" until it is set.
        /// </summary>
        private DateTime? _finishEta = DateTime.UtcNow;
        private ERouteType _routeType;
        /// <summary>
        /// A non-null default location means CalculatedProgress goes on to the route lookup instead
        /// of returning its fallback straight away.
        /// </summary>
        private ParticipantLocation _lastParticipantLocation = new ParticipantLocation();
        private double _distanceWalked;
        private double _distanceToNextWaterPoint;
        private double _distanceToNextToilet;
        private double _distanceToNextMedical;
        private double _distanceToFinished;
        private double _averageSpeed;
        private int _followedBy;
        private bool _allowBeingFollowed = true;
        private EParticipantStatus _status;
        private EBlisterStatus _blisterStatus;
        private EParticipantLanguage _language;
        private MvxSubscriptionToken _token;
        private MvxSubscriptionToken _startBlockToken;
        private EAvatar _avatar;
        private EImproveType _improveType;
        private DateTime? _lastUpdated;

        #endregion
        
        #region Methods

        /// <summary>
        /// This is public so outside code can refresh the start block text, whose inputs (the start
        /// block list and the current day type) are not fields here. The Status setter also calls
        /// it.
        /// </summary>
        public void RaiseStartBlockString()
        {
            RaisePropertyChanged(() => WalkNumberStartBlockString);
        }

        #endregion

        #region Properties

        public DateTime DateOfBirth
        {
            get
            {
                return _dateOfBirth;
            }
            set
            {
                SetProperty(ref _dateOfBirth, value,"DateOfBirth");
                // The formatted date string is derived, so it must be raised whenever the
                // underlying date changes.
                RaisePropertyChanged(() => DateOfBirthAsString);
            }
        }
        public string WalkNumber
        {
            get
            {
                return _walkNumber;
            }
            set
            {
                SetProperty(ref _walkNumber, value,"WalkNumber");
                // Both the short number and the start block text are computed from the walk
                // number, so both are re-raised here.
                RaisePropertyChanged(() => WalkNumberShort);
                RaisePropertyChanged(() => WalkNumberStartBlockString);
            }
        }

        public string WalkNumberShort
        {
            get
            {
                // Numbers longer than three characters lose their first two characters: "40123"
                // becomes "123", while "123" is returned unchanged.
                if (WalkNumber.Length > 3)
                {
                    return _walkNumber.Substring(2);
                }
                return _walkNumber;
            }
        }

        /// <summary>
        /// Start block text is shown only before the walker has started, only when a block matches
        /// the walk number, and never on the Day0 or Day5 day types. Otherwise it is empty.
        /// </summary>
        public string WalkNumberStartBlockString
        {
            get
            {
                // The block is looked up on every read, so the result follows whatever start block
                // data is current at that moment.
                Business.StartBlock sb = Core.Business.StartBlock.GetStartBlockForWalkNumber(WalkNumber);

                if (sb != null && !HasStarted && (SingletonBase<Presentation.NorvevexDay>.Instance.CurrentNorvevexDayType != ENorvevexDay.Day0 && SingletonBase<Presentation.NorvevexDay>.Instance.CurrentNorvevexDayType != ENorvevexDay.Day5))
                {
                    // Walk numbers beginning with "40" use the alternative "StartBlockOrString"
                    // template. Both templates receive the block's Start as {0} and its Stop as
                    // {1}.
                    if (WalkNumber.StartsWith("40"))
                    {
                        return
                            string.Format(SharedTextSource.GetText("StartBlockOrString"), sb.DomainEntity.Start,
                                sb.DomainEntity.Stop);
                    }

                    return
                        string.Format(SharedTextSource.GetText("StartBlockString"), sb.DomainEntity.Start, sb.DomainEntity.Stop);
                }

                return string.Empty;
            }
        }
        public string RegistrationNumber
        {
            get
            {
                return _registrationNumber;
            }
            set
            {
                SetProperty(ref _registrationNumber, value,"RegistrationNumber");
            }
        }
        public string MobilePhoneNumber
        {
            get
            {
                return _mobilePhoneNumber;
            }
            set
            {
                SetProperty(ref _mobilePhoneNumber, value,"MobilePhoneNumber");
            }
        }
        public string Nickname
        {
            get
            {
                return _nickname;
            }
            set
            {
                SetProperty(ref _nickname, value,"Nickname");
            }
        }
        public DateTime? FinishEta
        {
            get
            {
                return _finishEta;
            }
            set
            {
                SetProperty(ref _finishEta, value,"FinishEta");
                // The HH:mm text is derived from the ETA, so it is re-raised with it.
                RaisePropertyChanged(() => FinishEtaAsTime);
            }
        }

        public string FinishEtaAsTime
        {
            get
            {
                if (FinishEta != null)
                {
                    // The stored value is converted to device local time before formatting, which
                    // shows the ETA as a 24-hour clock time.
                    return FinishEta.Value.ToLocalTime().ToString("HH:mm");
                }
                return "--:--";
            }
        }
        public DateTime? StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                SetProperty(ref _startTime, value,"StartTime");
                // Elapsed time depends on both StartTime and FinishTime, so each setter re-raises
                // it.
                RaisePropertyChanged(() => CalculatedWalkedElapsed);
            }
        }
        public DateTime? FinishTime
        {
            get
            {
                return _finishTime;
            }
            set
            {
                SetProperty(ref _finishTime, value,"FinishTime");
                RaisePropertyChanged(() => CalculatedWalkedElapsed);
            }
        }
        public DateTime? LastUpdated
        {
            get
            {
                return _lastUpdated;
            }
            set
            {
                SetProperty(ref _lastUpdated, value,"LastUpdated");
                RaisePropertyChanged(() => LastUpdatedAsString);
            }
        }

        public string LastUpdatedAsString
        {
            get
            {
                if (LastUpdated != null)
                {
                    // The localized "LastUpdated" template receives the local HH:mm time. When no
                    // update time exists, the bare "--:--" is returned without the template.
                    return string.Format(SharedTextSource.GetText("LastUpdated"), LastUpdated.Value.ToLocalTime().ToString("HH:mm"));
                }
                return "--:--";
            }
        }

        public double DistanceWalked
        {
            get
            {
                return _distanceWalked;
            }
            set
            {
                SetProperty(ref _distanceWalked, value,"DistanceWalked");
                // Both walked-distance strings read this value. Only DistanceWalkedAsString also
                // depends on HasStarted.
                RaisePropertyChanged(() => DistanceWalkedAsString);
                RaisePropertyChanged(() => DistanceWalkedAsStringKm);
            }
        }

        public string DistanceWalkedAsStringKm
        {
            get
            {
                // The plain ToString() gives an unrounded number here, and there is no HasStarted
                // check, unlike DistanceWalkedAsString.
                return string.Format(SharedTextSource.GetText("DistanceWalkedString"), DistanceWalked.ToString());
            }
        }

        public double DistanceToFinished
        {
            get
            {
                return _distanceToFinished;
            }
            set
            {
                SetProperty(ref _distanceToFinished, value,"DistanceToFinished");
                RaisePropertyChanged(() => DistanceToFinishedAsString);
                // The finish time estimate divides this distance by AverageSpeed, so it must
                // refresh too.
                RaisePropertyChanged(() => CalculatedFinishTimeNeeded);
            }
        }
        public double DistanceToNextMedical
        {
            get
            {
                return _distanceToNextMedical;
            }
            set
            {
                SetProperty(ref _distanceToNextMedical, value,"DistanceToNextMedical");
                RaisePropertyChanged(() => DistanceToNextMedicalAsString);
                RaisePropertyChanged(() => CalculatedMedicalTimeNeeded);
            }
        }
        public double DistanceToNextToilet
        {
            get
            {
                return _distanceToNextToilet;
            }
            set
            {
                SetProperty(ref _distanceToNextToilet, value,"DistanceToNextToilet");
                RaisePropertyChanged(() => DistanceToNextToiletAsString);
                RaisePropertyChanged(() => CalculatedToiletTimeNeeded);
            }
        }
        public double DistanceToNextWaterPoint
        {
            get
            {
                return _distanceToNextWaterPoint;
            }
            set
            {
                SetProperty(ref _distanceToNextWaterPoint, value,"DistanceToNextWaterPoint");
                RaisePropertyChanged(() => DistanceToNextWaterPointAsString);
                RaisePropertyChanged(() => CalculatedWaterTimeNeeded);
            }
        }
        public double AverageSpeed
        {
            get
            {
                return _averageSpeed;
            }
            set
            {
                SetProperty(ref _averageSpeed, value,"AverageSpeed");
                // Every time estimate divides a distance by this speed, so all four are re-raised
                // along with the speed text.
                RaisePropertyChanged(() => AverageSpeedAsString);
                RaisePropertyChanged(() => CalculatedWaterTimeNeeded);
                RaisePropertyChanged(() => CalculatedMedicalTimeNeeded);
                RaisePropertyChanged(() => CalculatedToiletTimeNeeded);
                RaisePropertyChanged(() => CalculatedFinishTimeNeeded);
            }
        }
        public string DistanceWalkedAsString
        {
            get
            {
                if (HasStarted)
                {
                    // One decimal place: 12.345 shows as "12.3". Before the walk has started,
                    // "0.0" is shown whatever the stored distance is.
                    return DistanceWalked.ToString("F1");
                }
                return "0.0";
            }
        }
        public string DistanceToFinishedAsString
        {
            get
            {
                if (HasStarted)
                {
                     return DistanceToFinished.ToString("F1");
                }
                return "0.0";
            }
        }
        public string DistanceToNextMedicalAsString
        {
            get
            {
                if (HasStarted)
                {
                    return DistanceToNextMedical.ToString("F1");
                }
                return "0.0";
            }
        }
        public string DistanceToNextWaterPointAsString
        {
            get
            {
                if (HasStarted)
                {
                    return DistanceToNextWaterPoint.ToString("F1");
                }
                return "0.0";
            }
        }
        public string DistanceToNextToiletAsString
        {
            get
            {

                if (HasStarted)
                {
                    return DistanceToNextToilet.ToString("F1");
                }
                return "0.0";
            }
        }
        public string AverageSpeedAsString
        {
            get
            {
                if (HasStarted)
                {
                    return AverageSpeed.ToString("F1");
                }
                return "0.0";
            }
        }
        public ERouteType RouteType
        {
            get
            {
                return _routeType;
            }
            set
            {
                SetProperty(ref _routeType, value,"RouteType");
            }
        }
        public EParticipantStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                SetProperty(ref _status, value,"Status");
                RaisePropertyChanged(() => StatusAsString);
                // HasStarted is derived from Status, and the distance, speed and start block strings
                // read it, so they are raised with it.
                RaisePropertyChanged(() => HasStarted);
                RaisePropertyChanged(() => DistanceWalkedAsString);
                RaisePropertyChanged(() => DistanceToFinishedAsString);
                RaisePropertyChanged(() => DistanceToNextMedicalAsString);
                RaisePropertyChanged(() => DistanceToNextWaterPointAsString);
                RaisePropertyChanged(() => DistanceToNextToiletAsString);
                RaisePropertyChanged(() => AverageSpeedAsString);
                RaiseStartBlockString();
            }
        }
        public bool HasStarted
        {
            // True for every status except NotStarted and Resigned, so a finished walker still
            // counts as started.
            get { return Status != EParticipantStatus.NotStarted && Status != EParticipantStatus.Resigned; }
        }
        public string StatusAsString
        {
            get
            {
                // The localization key is the enum name plus "String", e.g. status NotStarted
                // looks up "NotStartedString".
                return string.Format(SharedTextSource.GetText(string.Format("{0}String",Status.ToString("G"))));
            }
        }
        public EBlisterStatus BlisterStatus
        {
            get
            {
                return _blisterStatus;
            }
            set
            {
                SetProperty(ref _blisterStatus, value,"BlisterStatus");
            }
        }
        public EParticipantLanguage Language
        {
            get
            {
                return _language;
            }
            set
            {
                SetProperty(ref _language, value,"Language");
            }
        }
        public EAvatar Avatar
        {
            get
            {
                return _avatar;
            }
            set
            {
                SetProperty(ref _avatar, value,"Avatar");
            }
        }
        public EImproveType ImproveType
        {
            get
            {
                return _improveType;
            }
            set
            {
                SetProperty(ref _improveType, value,"ImproveType");
            }
        }
        public bool AllowBeingFollowed
        {
            get
            {
                return _allowBeingFollowed;
            }
            set
            {
                SetProperty(ref _allowBeingFollowed, value,"AllowBeingFollowed");
            }
        }
        public int FollowedBy
        {
            get
            {
                return _followedBy;
            }
            set
            {
                SetProperty(ref _followedBy, value,"FollowedBy");
            }
        }
        public int CalculatedProgress
        {
            get
            {
                // Progress is the last known segment number as a percentage of the route's segment
                // count, with the route looked up from RouteType.
                if (LastParticipantLocation != null)
                {
                    var route = Core.Business.Route.GetByRouteType(RouteType);
                    if (route != null)
                    {
                        // Decimal division avoids integer truncation, and Convert.ToInt32 rounds
                        // halves to even. For example, segment 3 of 8 gives 37.5, which becomes
                        // 38, while segment 5 of 8 gives 62.5, which becomes 62.
                        var result = Convert.ToInt32(LastParticipantLocation.Segment.SegmentNumber / (decimal) route.DomainEntity.NumberOfSegments * 100);

                        return result;
                    }
                }
                // When there is no location or no matching route, 1 is returned rather than 0.
                return 1;
            }
        }
        public string CalculatedWaterTimeNeeded
        {
            get
            {
                if (DistanceToNextWaterPoint > 0 && AverageSpeed > 0)
                {
                    // Distance divided by speed gives hours, times 60 gives minutes. For example,
                    // 3 at a speed of 6 gives 0.5 h, which is 30 minutes, shown as "00:30". A zero
                    // distance or speed falls through to "--:--", which also avoids dividing by
                    // zero.
                    return TimeSpan.FromMinutes(DistanceToNextWaterPoint/AverageSpeed*60).ToString("hh\\:mm");
                }
                return "--:--";
            }
        }
        public string CalculatedMedicalTimeNeeded
        {
            get
            {
                if (DistanceToNextMedical > 0 && AverageSpeed > 0)
                {
                    return TimeSpan.FromMinutes(DistanceToNextMedical / AverageSpeed * 60).ToString("hh\\:mm");
                }
                return "--:--";
            }
        }
        public string CalculatedToiletTimeNeeded
        {
            get
            {
                if (DistanceToNextToilet > 0 && AverageSpeed > 0)
                {
                    return TimeSpan.FromMinutes(DistanceToNextToilet / AverageSpeed * 60).ToString("hh\\:mm");
                }
                return "--:--";
            }
        }
        public string CalculatedFinishTimeNeeded
        {
            get
            {
                if (DistanceToFinished > 0 && AverageSpeed > 0)
                {
                    return TimeSpan.FromMinutes(DistanceToFinished / AverageSpeed * 60).ToString("hh\\:mm");
                }
                return "--:--";
            }
        }
        public string CalculatedWalkedElapsed
        {
            get
            {
                // Without a start time nothing is shown. With a finish time the span is fixed;
                // otherwise it runs up to the current moment.
                if (StartTime != null)
                {
                    if (FinishTime != null)
                    {
                        var difference = FinishTime - StartTime;
                        if (difference != null)
                        {
                            return difference.Value.ToString("hh\\:mm");
                        }
                    }
                    else
                    {
                        // The running span compares against UtcNow, so StartTime is expected in
                        // UTC. The value changes only when something raises
                        // CalculatedWalkedElapsed, which here happens in the StartTime and
                        // FinishTime setters.
                        var difference = DateTime.UtcNow - StartTime;

                        if (difference != null)
                        {
                            return difference.Value.ToString("hh\\:mm");
                        }
                    }
                }
                
                return "--:--";
            }
        }
        public string DateOfBirthAsString
        {
            get
            {
                // Formatted as day-month-year with two-digit day and month and a four-digit year,
                // separated by hyphens.
                return DateOfBirth.ToString("dd-MM-yyyy");
            }
        }
        public ParticipantLocation LastParticipantLocation
        {
            get
            {
                return _lastParticipantLocation;
            }
            set
            {
                SetProperty(ref _lastParticipantLocation, value,"LastParticipantLocation");
                // Progress is computed from the location's segment, so replacing the location
                // re-raises it.
                RaisePropertyChanged(() => CalculatedProgress);
            }
        }

        #endregion

        /// <summary>
        /// The message content is not used. The raise makes bindings re-read CalculatedProgress,
        /// which repeats the route lookup against current data.
        /// </summary>
        private void UpdateProgress(MessageBase<IList<Business.RouteInformation>> message)
        {
            RaisePropertyChanged(() => CalculatedProgress);
        }

        /// <summary>
        /// As with UpdateProgress, the payload is ignored, and the raise causes the start block
        /// lookup to run again on the next read.
        /// </summary>
        private void UpdateString(MessageBase<IList<Business.StartBlock>> message)
        {
            RaisePropertyChanged(() => WalkNumberStartBlockString);
        }
    }
}

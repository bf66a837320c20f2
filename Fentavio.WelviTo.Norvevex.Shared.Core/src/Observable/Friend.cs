/*
 * Wraps a Business.Friend as a bindable view model for one walker. Each settable property stores
 * its value through SetProperty, and many setters also raise change notifications for the display
 * strings derived from that value, so a bound view refreshes them without further calls. The
 * derived strings are rebuilt on every read from the backing fields, the current event day
 * singleton, and lookups of routes and start blocks. The constructor subscribes to two messenger
 * messages, so progress and start block text are re-raised when route information or start blocks
 * change elsewhere. Times that are missing display as "--:--".
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Observable;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
	public class Friend : ObservableBase<Business.Friend>
	{
		private string _walkNumber = string.Empty;
		private string _nickname = string.Empty;
		private DateTime? _startTime;
		private DateTime? _finishTime;
		/// <summary>
		/// Starts at the construction time rather than null, so FinishEtaAsTime shows a clock time
		/// even before any estimate has been assigned.
		/// </summary>
		private DateTime? _finishEta = DateTime.UtcNow;
        private EParticipantStatus _status;
        private ERouteType _routeType;
        private EBlisterStatus _blisterStatus;
        private double _distanceWalked;
        private double _distanceToNextWaterPoint;
        private double _distanceToNextToilet;
        private double _distanceToNextMedical;
        private double _distanceToFinished;
        private double _averageSpeed;
        private int _followedBy;
        private DateTime? _lastUpdated;
        /// <summary>
        /// Starts as an empty instance, so CalculatedProgress passes its null check until null is
        /// explicitly assigned.
        /// </summary>
        private ParticipantLocation _lastParticipantLocation = new ParticipantLocation();
        private bool _allowBeingFollowed = true;
        /// <summary>
        /// The tokens are kept in fields for the object's lifetime. With the MvvmCross messenger, a
        /// subscription only lasts while its token is still referenced.
        /// </summary>
        private readonly MvxSubscriptionToken _token;
        private readonly MvxSubscriptionToken _startBlockToken;
        private EAvatar _avatar;
        private EImproveType _improveType;


	    /// <summary>
	    /// Resolves the messenger through the Mvx container, so the MvvmCross IoC setup must be
	    /// complete before any Friend is constructed.
	    /// </summary>
	    public Friend()
		{
            // subscribe to update on segment change
            _token = Mvx.Resolve<IMvxMessenger>().Subscribe<MessageBase<IList<Business.RouteInformation>>>(OnRouteInformationUpdated);
            _startBlockToken = Mvx.Resolve<IMvxMessenger>().Subscribe<MessageBase<IList<StartBlock>>>(OnStartBlocksUpdated);
		}

        /// <summary>
        /// Exposed so callers can refresh the start block text when something it depends on changes
        /// outside this object. The Status setter also uses it.
        /// </summary>
        public void RaiseStartBlockString()
        {
            RaisePropertyChanged(() => WalkNumberStartBlockString);
        }

		public string WalkNumber
		{
			get { return _walkNumber; }
			set
			{
				// WalkNumber feeds both WalkNumberShort and WalkNumberStartBlockString, so both
				// are raised after the value is stored.
				SetProperty(ref _walkNumber, value);
                RaisePropertyChanged(() => WalkNumberShort);
			    RaisePropertyChanged(() => WalkNumberStartBlockString);
			}
		}

        /// <summary>
        ///     We only show the short walk number to make it easier for people to use and find their friends
        /// </summary>
		public string WalkNumberShort 
		{        
            get {
                // Drops the first two characters when the number is longer than three characters.
                // For example, "40123" becomes "123" and "1234" becomes "34", while "123" is
                // returned unchanged.
                if (WalkNumber.Length > 3)
                {
                    return _walkNumber.Substring(2);
                }
                else
                {
                    return _walkNumber;
                }
            }
		}

        public string WalkNumberStartBlockString
        {
            get
            {
                // The lookup can come back null when no block matches the walk number, and that
                // case yields an empty string.
                var walkStartBlock = Core.Business.StartBlock.GetStartBlockForWalkNumber(this.WalkNumber);
                // The start block text shows only while the walker has not started and the event
                // is running, so it is empty on Day0 and Day5 and once HasStarted is true.
                if (walkStartBlock != null && !this.HasStarted && SingletonBase<Presentation.NorvevexDay>.Instance.CurrentNorvevexDayType != ENorvevexDay.Day0 && SingletonBase<Presentation.NorvevexDay>.Instance.CurrentNorvevexDayType != ENorvevexDay.Day5)
                {
                    // Walk numbers beginning with "40" use the alternative text resource. Both
                    // formats receive the block's Start as {0} and Stop as {1}.
                    if (this.WalkNumber.StartsWith("40"))
                    {
                        return string.Format(SharedTextSource.GetText("FriendStartBlockOrString"), walkStartBlock.DomainEntity.Start, walkStartBlock.DomainEntity.Stop);
                    }
                    else
                    {
                        return string.Format(SharedTextSource.GetText("FriendStartBlockString"), walkStartBlock.DomainEntity.Start, walkStartBlock.DomainEntity.Stop);
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string NorvevexNotActiveString
        {
            get
            {
                // Uses the same Day0 and Day5 checks that suppress the start block text, so these
                // two strings are not shown together on those days.
                if (SingletonBase<Presentation.NorvevexDay>.Instance.CurrentNorvevexDayType == ENorvevexDay.Day0)
                {
                    return SharedTextSource.GetText("NorvevexNotStartedString");
                }
                else if (SingletonBase<Presentation.NorvevexDay>.Instance.CurrentNorvevexDayType == ENorvevexDay.Day5)
                {
                    return SharedTextSource.GetText("NorvevexEndedString");                    
                }
                else
                {
                    return string.Empty;
                }
            }
        }

		public string Nickname
		{
			get { return _nickname; }
			set { SetProperty(ref _nickname, value); RaisePropertyChanged(() => NicknameForMap); }
		}

        public string NicknameForMap 
		{ 
			get 
			{ 
				// A nickname needs more than two characters to produce map initials. "anna" gives
				// "AN", while "al" or a blank value gives an empty string.
				if (!string.IsNullOrWhiteSpace(_nickname) && _nickname.Length > 2)
				{
					return _nickname.Substring(0, 2).ToUpper();
				}

				return string.Empty;
			}
	 	}

        public DateTime? FinishEta
		{
			get { return _finishEta; }
			set { 
				SetProperty(ref _finishEta, value);
                RaisePropertyChanged(() => FinishEtaAsTime);
				}
		}

        public DateTime? StartTime
		{
			get { return _startTime; }
			set
			{
				SetProperty(ref _startTime, value);
				RaisePropertyChanged(() => StartAsTime);
				RaisePropertyChanged(() => ElapsedTime);
			}
		}

        public DateTime? FinishTime
		{
			get { return _finishTime; }
			set
			{				
				SetProperty(ref _finishTime, value);
				RaisePropertyChanged(() => ElapsedTime);
			}
		}

        /// <summary>
        /// Setting LastUpdated also raises LastUpdatedAsString, which formats this value as local
        /// HH:mm inside the "FriendLastUpdated" text.
        /// </summary>
        public DateTime? LastUpdated
		{
			get { return _lastUpdated; }
			set { 							
				SetProperty(ref _lastUpdated, value); 
				RaisePropertyChanged(() => LastUpdatedAsString);
			}
		}

        public string LastUpdatedAsString
        {
            get
            {                
                if (LastUpdated.HasValue)
                {
                    // ToLocalTime converts a UTC or unspecified-kind value to the device time
                    // zone. A value that is already of local kind is left as it is.
                    return string.Format(SharedTextSource.GetText("FriendLastUpdated"), LastUpdated.Value.ToLocalTime().ToString("HH:mm"));
                }
                else
                {
                    return "--:--";
                }

            }
        }

		public double DistanceWalked { 
			get
			{
				return _distanceWalked;
			}
			set { 								
				SetProperty(ref _distanceWalked, value); 				
				RaisePropertyChanged(() => DistanceWalkedAsStringKm);				
				}
		}

        public string DistanceWalkedAsStringKm
        {
            get
            {
				// The distance is formatted with the current culture's default number format, with
				// no fixed number of decimals.
				return string.Format(SharedTextSource.GetText("DistanceWalkedString"), DistanceWalked.ToString());
            }
        }

		public double DistanceToFinished
		{
			get { return _distanceToFinished; }
			set { 
				
				// DistanceToFinished and AverageSpeed both feed FinishEtaTimeNeeded, so both
				// setters raise it.
				SetProperty(ref _distanceToFinished, value); 				
				RaisePropertyChanged(() => FinishEtaTimeNeeded);
				}
		}

		public double DistanceToNextMedical
		{
			get { return _distanceToNextMedical; }
			set { 
				// The distances to facilities raise only their own change notification, because no
				// derived property reads them.
				SetProperty(ref _distanceToNextMedical, value);
                }
		}

		public double DistanceToNextToilet
		{
			get { return _distanceToNextToilet; }
			set {
				SetProperty(ref _distanceToNextToilet, value);
                }
		}

		public double DistanceToNextWaterPoint
		{
			get { return _distanceToNextWaterPoint; }
			set { 
				SetProperty(ref _distanceToNextWaterPoint, value); }
		}

		public double AverageSpeed {
			get { return _averageSpeed; }
			set { SetProperty(ref _averageSpeed, value);
				RaisePropertyChanged(() => FinishEtaTimeNeeded);
 				RaisePropertyChanged(() => AverageSpeedAsString);
				}
 		}

        public string AverageSpeedAsString {
            get { 
                // Before the walker has started, or after resigning, the text is "0.0" whatever
                // speed is stored.
                if(!HasStarted)
                {
                    return "0.0";
                }

				// "F1" rounds to one decimal place, so 4.56 shows as "4.6", using the current
				// culture's decimal separator.
				return AverageSpeed.ToString("F1"); 
				}
		}

		public ERouteType RouteType
		{
			get { return _routeType; }
			set { SetProperty(ref _routeType, value); }
		}

		public EBlisterStatus BlisterStatus
		{
			get { return _blisterStatus; }
			set { SetProperty(ref _blisterStatus, value); }
		}

		public EAvatar Avatar
		{
			get { return _avatar; }
			set { SetProperty(ref _avatar, value); }
		}

		public EParticipantStatus Status 
		{
			get { return _status; }
			set { 
				// ParticipantResigned, HasStarted and StatusAsString are computed from Status, and
				// the speed and start block strings read HasStarted, so every one of them is
				// raised here.
				SetProperty(ref _status, value);	
                // ParticipantResigned, HasStarted and StatusAsString all derive from Status, and the
                // average speed and start block strings read HasStarted: all are raised when it changes.
                RaisePropertyChanged(() => ParticipantResigned);
			    RaisePropertyChanged(() => HasStarted);
				RaisePropertyChanged(() => StatusAsString);			
				RaisePropertyChanged(() => AverageSpeedAsString);
				RaiseStartBlockString();
				}
		}


        public bool HasStarted
        {
            get
            {
                // Only NotStarted and Resigned count as not started. Every other status value
                // counts as started.
                return Status != EParticipantStatus.NotStarted && Status != EParticipantStatus.Resigned;
            }
        }

        public string StatusAsString
        {
			// The text key is built from the enum name, so a status of NotStarted looks up
			// "NotStartedStringFriend". Each status value needs a matching text resource.
			get { return string.Format(SharedTextSource.GetText(string.Format("{0}StringFriend",Status.ToString("G")))) ; }
        }

		public EImproveType ImproveType
		{
			get { return _improveType; }
			set { SetProperty(ref _improveType, value); }
		}

        public bool ParticipantResigned {
			get { return Status == EParticipantStatus.Resigned; }
		}

        public bool AllowBeingFollowed {
            get { return _allowBeingFollowed; }
            set { SetProperty(ref _allowBeingFollowed, value); }
        }

        public int FollowedBy
        {
            get { return _followedBy; }
            set { SetProperty(ref _followedBy, value); }
        }

        public ParticipantLocation LastParticipantLocation
        {
            get { return _lastParticipantLocation; }
		    set {
		        // Progress is computed from the location's segment, so the setter raises
		        // CalculatedProgress.
		        SetProperty(ref _lastParticipantLocation, value);
                RaisePropertyChanged(() => CalculatedProgress);
		    }
        }

        public string StartAsTime
        {
            get
            {
                if (StartTime.HasValue)
                {
                    return StartTime.Value.ToLocalTime().ToString("HH:mm");
                }
                else
                {
                    return "--:--";
                }
            }
        }

        public string ElapsedTime
        {
            // totaltime
            get
            {

                // walked already
                if (StartTime.HasValue)
                {
                    // A finished walker shows FinishTime minus StartTime, for example 08:00 to
                    // 14:30 gives "06:30". Otherwise the time runs up to the current UTC time, so
                    // StartTime is expected to be in UTC.
                    if (FinishTime != null)
                    {
                        var timeElapsed = FinishTime - StartTime;
                        if(timeElapsed.HasValue)
                        {
                            return timeElapsed.Value.ToString(@"hh\:mm");
                        }
                    }
                    else
                    {
                        // This running value is only re-raised when StartTime or FinishTime is
                        // set, not as time passes.
                        var timeElapsed = DateTime.UtcNow - StartTime;
                        if(timeElapsed.HasValue)
                        {
                            return timeElapsed.Value.ToString(@"hh\:mm");
                        }
                    }
                    
                }

                return "--:--";
            }
        }
        public string FinishEtaAsTime
        {
            get
            {
                if (FinishEta.HasValue)
                {
                    return FinishEta.Value.ToLocalTime().ToString("HH:mm");
                }
                else
                {
                    return "--:--";
                }
            }
        }

		public string FinishEtaTimeNeeded
		{
			get {
                // Both values must be positive, which also keeps a zero speed from reaching the
                // division.
                if (DistanceToFinished > 0 && AverageSpeed > 0) {
					// Distance divided by speed gives hours, and multiplying by 60 gives minutes.
					// For example, 15 at a speed of 5 is 3 hours, 180 minutes, shown as "03:00".
					return TimeSpan.FromMinutes(DistanceToFinished / AverageSpeed * 60).ToString(@"hh\:mm");
				} else {
                    return "--:--";
                }
			} 
		}

        public int CalculatedProgress
        {
            get
            {
                if (this.LastParticipantLocation!=null)
                {
                    
                    var route = Core.Business.Route.GetByRouteType(this.RouteType);
                    if (route != null)
                    {
						// The decimal cast prevents integer division. Segment 12 of 40 gives 0.3 ×
						// 100 = 30. Convert.ToInt32 rounds halves to the nearest even number, so
						// 12.5 becomes 12.
						int result = Convert.ToInt32((decimal)this.LastParticipantLocation.Segment.SegmentNumber / route.DomainEntity.NumberOfSegments * 100);
                        return result;	
                    }
                    
                }

                // Returns 1 when there is no location or no route matches the route type.
                return 1;
            }
        }

		private void OnRouteInformationUpdated(MessageBase<IList<Business.RouteInformation>> message)
		{
            // The message payload is ignored, and the handler only asks bindings to re-read the
            // progress.
            RaisePropertyChanged(() => CalculatedProgress);
		}

        private void OnStartBlocksUpdated(MessageBase<IList<Business.StartBlock>> message)
        {
            // As with route updates, only the derived start block text is re-raised, because it
            // looks up the block again on every read.
            RaisePropertyChanged(() => WalkNumberStartBlockString);
        }

	}
}

/*
 * Observable day record built on a Business.NorvevexDay base. It exposes overall and walking start
 * and end times plus the day type. Each property raises a change notification by name through
 * SetProperty.
 */
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class NorvevexDay : ObservableBase<Business.NorvevexDay>
    {
		private DateTime _startTime;
		private DateTime _endTime;
		/// <summary>
		/// The walking window is stored separately from StartTime and EndTime. Nothing here checks
		/// that it lies inside them or that each start precedes its end.
		/// </summary>
		private DateTime _walkingStartTime;
		private DateTime _walkingEndTime;
		private ENorvevexDay _norvevexDayType;

		public DateTime StartTime
		{
			get { return _startTime; }
			set { SetProperty(ref _startTime, value, "StartTime"); }
		}

		public DateTime EndTime
		{
			get { return _endTime; }
			set { SetProperty(ref _endTime, value, "EndTime"); }
		}

		public DateTime WalkingStartTime
		{
			get { return _walkingStartTime; }
			set { SetProperty(ref _walkingStartTime, value, "WalkingStartTime"); }
		}

		public DateTime WalkingEndTime
		{
			get { return _walkingEndTime; }
			set { SetProperty(ref _walkingEndTime, value, "WalkingEndTime"); }
		}

		public ENorvevexDay NorvevexDayType
		{
			get { return _norvevexDayType; }
			set { SetProperty(ref _norvevexDayType, value, "NorvevexDayType"); }
		}
	}
}

/*
 * Tracks which event day is current and whether the event has started, derived from the loaded day
 * list and the local clock. After a successful load it waits on Cde and then recomputes the
 * current day. Other code can also wait on Cde with a time limit or reset its count to one.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Comparers;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.Plugins.Messenger;
using Fentavio.WelviTo.Fma.Mvx.Message;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Presentation
{
    public class NorvevexDay : BaseSortedPresentation<NorvevexDay, NorvevexDayComparer, Business.NorvevexDay, Domain.NorvevexDay, Observable.NorvevexDay>
    {
        private ENorvevexDay _currentNorvevexDayType;
        private Observable.NorvevexDay _currentNorvevexDay;
        private bool _norvevexStarted;
        private MvxSubscriptionToken _friendToken;

        public NorvevexDay() {}

        public ENorvevexDay CurrentNorvevexDayType
        {
            get { return _currentNorvevexDayType; }
            set { SetProperty(ref _currentNorvevexDayType, value); }
        }

        public Observable.NorvevexDay CurrentNorvevexDay
        {
            get { return _currentNorvevexDay; }
            set { SetProperty(ref _currentNorvevexDay, value); }
        }

        public bool NorvevexStarted
        {
            get { return _norvevexStarted; }
            set { SetProperty(ref _norvevexStarted, value); }
        }

        protected override void SuccessAsyncHandler(IList<Business.NorvevexDay> businesses)
        {
            base.SuccessAsyncHandler(businesses);

            Cde.Wait();

                UpdateCurrentNorvevexDay();
        }

        public TimeSpan GetNorvevexStartTime()
        {
            if (!NorvevexStarted && CurrentNorvevexDay != null)
            {
                // Measures from now to Day1's walking start, both in local time. With a walking
                // start of 08:00 and now at 07:30 this gives 30 minutes, and the result turns
                // negative once that time has passed. A Day1 entry must exist, or First throws.
                var start = Observables.First(x => x.NorvevexDayType == ENorvevexDay.Day1).WalkingStartTime.ToLocalTime();
                return start - DateTime.UtcNow.ToLocalTime();
            }

            return new TimeSpan();
        }

		public void UpdateCurrentNorvevexDay()
		{
		    var now = DateTime.UtcNow.ToLocalTime();

			if (Observables != null && Observables.Any())
			{
			    // The window includes its start and excludes its end, so at the exact end time the
			    // next day's entry matches. First throws if no entry covers now.
			    CurrentNorvevexDay = Observables.First(x => x.StartTime.ToLocalTime() <= now && x.EndTime.ToLocalTime() > now);
			    CurrentNorvevexDayType = CurrentNorvevexDay.NorvevexDayType;
			}
			else
			{
			    // On a null or empty list, CurrentNorvevexDay keeps its previous value; only the
			    // type drops to Day0.
			    CurrentNorvevexDayType = ENorvevexDay.Day0;
			}

		    NorvevexStarted = CurrentNorvevexDayType != ENorvevexDay.Day0;
		}

	    public void WaitForCde()
	    {
	        Cde.Wait(1000);
	    }

		public void MakeSureCdeIsInitialized()
		{
			VerifyAndResetCountdown(1);
		}
	}
}

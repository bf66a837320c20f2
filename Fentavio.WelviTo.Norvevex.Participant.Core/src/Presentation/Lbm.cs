/*
 * Keeps every loaded Lbm in a sorted list and copies one day's share of them into DayObservables
 * for display. After loading, SuccessAsyncHandler waits on Cde, marks the instance initialized and
 * fills the day list. The three Select methods move _selectedNorvevexDay and refill that list. The
 * notification helpers test each Lbm against today's day type and the participant's
 * DistanceWalked, and report or set HasNotificationScheduled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Norvevex.Participant.Core.Comparers;
using Fentavio.WelviTo.Norvevex.Participant.Core.Observable;
using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Melrivan.Uncommon.Collections;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Presentation
{
    public class Lbm : BaseSortedPresentation<Lbm, LbmComparer, Business.Lbm, Domain.Lbm, Observable.Lbm>
    {
        private ISortedObservableCollection<Observable.Lbm> _dayObservables = new UncommonSortedObservableCollection<Observable.Lbm>(new LbmComparer());
        /// <summary>
        /// Starts on the day that is current when the instance is built; the Select methods change
        /// it from there.
        /// </summary>
        private ENorvevexDay _selectedNorvevexDay = NorvevexDay.Instance.CurrentNorvevexDayType;

		public Lbm()
        { }

        public bool IsInitialized { get; set; }

		public ISortedObservableCollection<Observable.Lbm> DayObservables
		{
			get { return _dayObservables; }
			set { SetProperty(ref _dayObservables, value); }
		}

		protected override void SuccessAsyncHandler(System.Collections.Generic.IList<Business.Lbm> businesses)
		{
			base.SuccessAsyncHandler(businesses);

            // Blocks with no timeout until Cde is set, so IsInitialized and the day list are only
            // set after that.
            Cde.Wait();

		    IsInitialized = true;
            SetLbmForNorvevexDay();
		}

        private void SetLbmForNorvevexDay()
        {
            // Clearing comes first, so a missing participant or a selected day later than today
            // leaves the list empty.
            DayObservables.Clear();

            var participant = Business.Participant.Get();
            if (participant.DomainEntity != null && _selectedNorvevexDay <= NorvevexDay.Instance.CurrentNorvevexDayType)
            {
                // Only Lbms reached so far are kept: DistanceWalked is divided by 1000 before it
                // is compared with KmFromStart, so a DistanceWalked of 5000 lets in Lbms up to
                // KmFromStart 5.
                foreach (var lbmObservable in Observables.Where(x => x.NorvevexDay == _selectedNorvevexDay).Where(x => x.KmFromStart <= participant.DomainEntity.DistanceWalked / 1000).OrderBy(y => y.KmFromStart).ToList())
                {
                    DayObservables.Add(lbmObservable);
                }
            }
        }

        /// <summary>
        /// Day5 steps back to Day4 and Day0 moves on to Day1. Any other day jumps to the current
        /// day, unless the current day is Day0 or Day5. For example, Day2 goes to Day3 when today
        /// is Day3, but stays Day2 when today is Day5; every branch refills the list.
        /// </summary>
        public ENorvevexDay SelectLbmsForToday()
        {
            if (_selectedNorvevexDay == ENorvevexDay.Day5)
            {
                _selectedNorvevexDay = ENorvevexDay.Day4;
                SetLbmForNorvevexDay();
            }
            else if (_selectedNorvevexDay == ENorvevexDay.Day0)
            {
                _selectedNorvevexDay = ENorvevexDay.Day1;
                SetLbmForNorvevexDay();
            }
            else if (_selectedNorvevexDay != NorvevexDay.Instance.CurrentNorvevexDayType && 
                NorvevexDay.Instance.CurrentNorvevexDayType != ENorvevexDay.Day5 &&
                NorvevexDay.Instance.CurrentNorvevexDayType != ENorvevexDay.Day0)
            {
                _selectedNorvevexDay = NorvevexDay.Instance.CurrentNorvevexDayType;
                SetLbmForNorvevexDay();
            }
            else
            {
                SetLbmForNorvevexDay();
            }

            return _selectedNorvevexDay;
        }

        public ENorvevexDay SelectPreviousLbms()
        {
            // Steps one enum value back, refills the list and returns the new day.
            _selectedNorvevexDay--;
            SetLbmForNorvevexDay();
            return _selectedNorvevexDay;
        }

        public ENorvevexDay SelectNextLbms()
        {
            _selectedNorvevexDay++;
            SetLbmForNorvevexDay();
            return _selectedNorvevexDay;
        }

        /// <summary>
        /// Returns null when today has Lbms but none lies beyond DistanceWalked. Returns a new
        /// empty Lbm when today has no Lbms at all.
        /// </summary>
        private Observable.Lbm GetNearestLbmForToday()
        {
            if (Observables.Any() && Observables.Any(x => x.NorvevexDay == NorvevexDay.Instance.CurrentNorvevexDayType))
            {
                Observable.Lbm lbmObservable = Observables.Where(x => x.NorvevexDay == NorvevexDay.Instance.CurrentNorvevexDayType && x.KmFromStart > Participant.Instance.ParticipantObservable.DistanceWalked).OrderBy(x => x.KmFromStart).FirstOrDefault();
                return lbmObservable;
            }
            return new Observable.Lbm();
        }

        public bool HasLbmVeryClose()
        {
            var lbmObservable = GetNearestLbmForToday();
            // The null-conditional operators make a null nearest Lbm fall through to false.
            if (lbmObservable?.NorvevexDay != ENorvevexDay.Day5 && lbmObservable?.HasNotificationScheduled == false)
            {
                var distance = lbmObservable.KmFromStart - Participant.Instance.ParticipantObservable.DistanceWalked;
                // True only for a gap strictly between 0 and 2; KmFromStart 12 with DistanceWalked
                // 10.5 gives 1.5, which is true.
                if (distance > 0 && distance < 2) return true;
            }

            return false;
        }

        public bool HasPastLbmsWithoutNotifications()
        {
            if (Observables.Any() && Observables.Any(x => x.HasNotificationScheduled == false))
            {
                foreach (var lbm in Observables.Where(x => x.HasNotificationScheduled == false).ToList())
                {
                    // An unflagged Lbm counts as past if its day is before today, or if it is on
                    // today and its KmFromStart is below DistanceWalked.
                    if (lbm.NorvevexDay < NorvevexDay.Instance.CurrentNorvevexDayType) return true;

                    if (lbm.NorvevexDay == NorvevexDay.Instance.CurrentNorvevexDayType && lbm.KmFromStart < Participant.Instance.ParticipantObservable.DistanceWalked)
                        return true;
                }
            }

            return false;
        }

        public async Task SetNearestLbmHasNotification()
        {
            var lbmObservable = GetNearestLbmForToday();
            lbmObservable.HasNotificationScheduled = true;
            // Sends the flag change using the business entity's Id as a string, after the local
            // observable is already flagged.
            await lbmObservable.Business.UpdateHasNotificationScheduled(lbmObservable.Business.DomainEntity.Id.ToString());
        }

        public void SetPastLbmsHaveNotifications()
        {
            if (Observables.Any() && Observables.Any(x => x.HasNotificationScheduled == false))
            {
                // Uses the same past test as HasPastLbmsWithoutNotifications, and flags each
                // match.
                foreach (var lbm in Observables.Where(x => x.HasNotificationScheduled == false).ToList())
                {
                    if (lbm.NorvevexDay < NorvevexDay.Instance.CurrentNorvevexDayType)
                        lbm.HasNotificationScheduled = true;

                    if (lbm.NorvevexDay == NorvevexDay.Instance.CurrentNorvevexDayType && lbm.KmFromStart < Participant.Instance.ParticipantObservable.DistanceWalked)
                        lbm.HasNotificationScheduled = true;

                    if (lbm.HasNotificationScheduled)
                        lbm.Business.UpdateHasNotificationScheduled(lbm.Business.DomainEntity.Id.ToString()).ConfigureAwait(false);
                }
            }
        }

        public void WaitForCde()
        {
            Cde.Wait();
        }
    }
}

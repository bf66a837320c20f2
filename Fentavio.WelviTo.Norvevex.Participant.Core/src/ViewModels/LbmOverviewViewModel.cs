/*
 * Pages a list of items through days Day1 to Day4, keeping the previous and next button flags in
 * step with the day chosen by the shared Presentation.Lbm instance. The constructor starts a load,
 * asks that instance for today's day and sets the flags from it. Each command moves the selection
 * in the shared instance, sets the flags and CurrentDay, then raises change notifications for the
 * two derived properties. LbmObservables and IsLoading store nothing here: they read and write the
 * shared instance.
 */
using System.Windows.Input;
using System.Linq;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Norvevex.Participant.Core.Domain;
using Fentavio.WelviTo.Norvevex.Participant.Core.Observable;
using Fentavio.WelviTo.Norvevex.Participant.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
	public class LbmOverviewViewModel : Fentavio.WelviTo.Fma.Mvx.ViewModels.BaseViewModel
	{
		#region >>> fields <<<
		private bool _previousButtonEnabled = false;
		private bool _nextButtonEnabled = false;
		private ENorvevexDay _currentDay;
		#endregion

		#region >>> construction <<<
		public LbmOverviewViewModel()
		{
			Business.Lbm.GetAllAsync ();

			var day = Presentation.Lbm.Instance.SelectLbmsForToday ();

			// Day1 or earlier disables Previous, Day4 or later disables Next, and any day between
			// enables both; for example, Day2 sets both to true.
			if (day <= ENorvevexDay.Day1) {
				PreviousButtonEnabled = false;
				NextButtonEnabled = true;
			} else if (day >= ENorvevexDay.Day4) {
				PreviousButtonEnabled = true;
				NextButtonEnabled = false;
			} else if (day == ENorvevexDay.Day1) {
				PreviousButtonEnabled = false;
				NextButtonEnabled = true;
			} else if (day == ENorvevexDay.Day4) {
				PreviousButtonEnabled = true;
				NextButtonEnabled = false;
			} else {
				PreviousButtonEnabled = true;
				NextButtonEnabled = true;
			}

			CurrentDay = day;

			// These getters have no backing field, so a bound view only rereads them when they are
			// raised by name here.
			RaisePropertyChanged (() => HasLbmsForSelectedDay);
			RaisePropertyChanged (() => LbmsCountAsString);
		}
		#endregion

		#region >>> calculated properties <<<
		public Melrivan.Uncommon.Collections.ISortedObservableCollection<Core.Observable.Lbm> LbmObservables
		{
			get { return Presentation.Lbm.Instance.DayObservables; }
			// Changing the list also changes the results of HasLbmsForSelectedDay and
			// LbmsCountAsString, so those are raised as well.
			set {
				Presentation.Lbm.Instance.DayObservables = value;
				RaisePropertyChanged (() => LbmObservables);
				RaisePropertyChanged (() => HasLbmsForSelectedDay);
				RaisePropertyChanged (() => LbmsCountAsString);
			}
		}
		public bool IsLoading {
			get { return Presentation.Lbm.Instance.IsLoading; }
			set {
				Presentation.Lbm.Instance.IsLoading = value;
				RaisePropertyChanged (() => IsLoading);
			}
		}
		public bool HasLbmsForSelectedDay {
			get {
				// Returns false both when no list has been assigned and when the day's list is
				// empty.
				if (LbmObservables != null && LbmObservables.Any()) {
					return true;
				}

				return false;
			}
		}
		/// <summary>
		/// For example, Day2 yields the localized text for Day2, then " / 4", with the total fixed
		/// at four.
		/// </summary>
		public string LbmsCountAsString {
			get {
				// The day text is looked up by the enum name as the key, so renaming an ENorvevexDay
				// member needs a matching localization entry.
				return string.Format("{0} / {1}", TextSource.GetText(CurrentDay.ToString()), "4");
			}
		}
		public bool PreviousButtonEnabled {
			get { return _previousButtonEnabled; }
			set { SetProperty(ref _previousButtonEnabled, value); }
		}
		public ENorvevexDay CurrentDay {
			get { return _currentDay; }
			set { SetProperty(ref _currentDay, value); }
		}
		public bool NextButtonEnabled {
			get { return _nextButtonEnabled; }
			set { SetProperty(ref _nextButtonEnabled, value); }
		}
		public ICommand NextLbmsCommand
		{
			get
			{
				// A new command is built on every get, and no CanExecute is given, so the flag
				// check inside is what blocks moving past the last day.
				return new Cirrious.MvvmCross.ViewModels.MvxCommand(() => 
					{
						if (NextButtonEnabled == true)
						{
							var day = Presentation.Lbm.Instance.SelectNextLbms();

							// Reaching Day4 disables Next, and stepping forward always leaves
							// Previous enabled.
							if (day >= ENorvevexDay.Day4)
							{
								NextButtonEnabled = false;
							}
							else
							{
								NextButtonEnabled = true;
							}

							PreviousButtonEnabled = true;
							CurrentDay = day;

							RaisePropertyChanged(() => HasLbmsForSelectedDay);
							RaisePropertyChanged(() => LbmsCountAsString);
						}
					});
			}
		}
		public ICommand PreviousLbmsCommand
		{
			get
			{
				return new Cirrious.MvvmCross.ViewModels.MvxCommand(() => 
					{
						if (PreviousButtonEnabled == true)
						{
							var day = Presentation.Lbm.Instance.SelectPreviousLbms();

							// Reaching Day1 disables Previous, and stepping back always leaves
							// Next enabled.
							if (day <= ENorvevexDay.Day1)
							{
								PreviousButtonEnabled = false;
							}
							else
							{
								PreviousButtonEnabled = true;
							}

							NextButtonEnabled = true;
							CurrentDay = day;

							RaisePropertyChanged(() => HasLbmsForSelectedDay);
							RaisePropertyChanged(() => LbmsCountAsString);
						}
					});
			}
		}
		#endregion
	}
}

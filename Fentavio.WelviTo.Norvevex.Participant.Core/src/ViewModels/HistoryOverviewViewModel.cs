using System.Globalization;
using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using System.Linq;
using Melrivan.Uncommon.Collections;
using Cirrious.MvvmCross.ViewModels;
using System.Windows.Input;
using System.Collections.Generic;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Norvevex.Participant.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Participant.Core.Observable;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using MvvmCross.Plugins.AlertDialog;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
    /// <summary>
    /// View Model to handle the screen where the participant can see the details for a specific history.
    /// </summary>
    public class HistoryOverviewViewModel : BaseViewModel
    {
        private readonly MvxSubscriptionToken _historiesToken;


        private bool _previousButtonEnabled;
        private bool _nextButtonEnabled;
        private string _historyCountAsString;

        /// <summary>
        /// Constructor to initialize the view model.
        /// </summary>
        public HistoryOverviewViewModel()
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();

            // The token is kept so the handler can unsubscribe itself after the first list
            // arrives. The fetch is started only after subscribing, so the reply cannot be missed.
            this._historiesToken = messenger.Subscribe<MessageBase<IList<Business.History>>>(message => this.SuccessAsyncHandler(message.Object));
            Business.History.GetAllAsync();
        }

        #region properties
        /// <summary>
        /// Collection of histories which is show in the overview
        /// </summary>
        public ISortedObservableCollection<Observable.History> HistoryObservables
        {
            get { return Presentation.History.Instance.Observables; }
            set
            {
                Presentation.History.Instance.Observables = value;
                RaisePropertyChanged(()=>HistoryObservables);
            }
        }

        /// <summary>
        /// Get or set the property that indicates in case of a busy indicator is shown or not.
        /// </summary>
        public bool IsLoading
        {
            get {return Presentation.History.Instance.IsLoading;}
            set
            {
                Presentation.History.Instance.IsLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// Get or set the string where the number of the history is shown and the counter
        /// ex. 3/6
        /// </summary>
        public string HistoryCountAsString
        {
            get
            {
                return _historyCountAsString;
            }
            set
            {
                _historyCountAsString = value;
                RaisePropertyChanged(() => HistoryCountAsString);
            }
        }

        /// <summary>
        /// Handler to be invoked when getting the histories succeeds.
        /// </summary>
        /// <param name="historys">collection of histories</param>
        private void SuccessAsyncHandler(IList<Business.History> historys)
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();
            // Unsubscribing on the first delivery makes this a one-shot load. Later history
            // broadcasts no longer reset the counter or the selection while the user is paging.
            messenger.Unsubscribe<MessageBase<IList<Business.History>>>(this._historiesToken);

            // The count comes from the shared presentation collection, not from the delivered
            // list. The handler relies on that collection already holding the new items when the
            // message arrives.
            var count = Presentation.History.Instance.Observables.Count;
            // With zero or one history there is nothing to step to, so Next stays disabled. With 4
            // items Next is enabled and the label reads "1/4".
            NextButtonEnabled = count > 1;
            PreviousButtonEnabled = false;
            // The counter always restarts at 1 to match SelectFirstHistory below. With an empty
            // list this still shows "1/0".
            HistoryCountAsString = $"{1}/{count}";
            
            Presentation.History.Instance.SelectFirstHistory();

            // The summary getters are computed values with no backing field, so the view only
            // refreshes them when these notifications are raised explicitly.
            RaisePropertyChanged(() => EarliestStartTimeAsTimeString);
            RaisePropertyChanged(() => EarliestFinishTimeAsTimeString);
            RaisePropertyChanged(() => FastestTimeWalked);
            RaisePropertyChanged(() => HighestAverageSpeed);
            RaisePropertyChanged(() => HistoryCountAsString);
            RaisePropertyChanged(() => SelectedObservable);
            RaisePropertyChanged(() => DayString);
        }

        /// <summary>
        /// Get the earliest start time as a string
        /// ex 08:00
        /// </summary>
        public string EarliestStartTimeAsTimeString
        {
            get
            {
                if (HistoryObservables.Any())
                {
                    // Runs over the whole collection, not the selected day, so this is the
                    // earliest start across all walked days, compared by the time of day.
                    return HistoryObservables.OrderBy(x => x.StarTime.TimeOfDay).First().StarTime.ToString("HH:mm");
                }
                // An empty collection shows a placeholder instead of throwing, because First on an
                // empty sequence throws.
                return "--:--";
            }
        }

        /// <summary>
        /// Get the earliest finish time as a string
        /// ex 08:00
        /// </summary>
        public string EarliestFinishTimeAsTimeString
        {
            get
            {
                if (this.HistoryObservables.Any())
                {
                    return HistoryObservables.OrderBy(x => x.FinishTime.TimeOfDay).First().FinishTime.ToString("HH:mm");
                }

                return "--:--";
            }
        }

        /// <summary>
        /// Get the fastest time walked
        /// ex 1:20
        /// </summary>
        public string FastestTimeWalked
        {
            get
            {
                if (this.HistoryObservables.Any())
                {
                    // TimeWalked is a duration written as text, such as "7:20", so it is compared
                    // as a duration.
                    return HistoryObservables.OrderBy(x => TimeSpan.Parse(x.TimeWalked, CultureInfo.InvariantCulture)).First().TimeWalked;
                }
                return "--:--";
            }
        }

        /// <summary>
        /// get the highest average speed
        /// ex 1:20
        /// </summary>
        public string HighestAverageSpeed
        {
            get
            {
                if (this.HistoryObservables.Any())
                {
                    // AverageSpeed is a number written as text, such as "5.2", so it is compared as
                    // a number.
                    return HistoryObservables.OrderByDescending(x => double.Parse(x.AverageSpeed, CultureInfo.InvariantCulture)).First().AverageSpeed;
                }
                return "--:--";
            }
        }

        /// <summary>
        /// Get or set currently selected history.
        /// </summary>
        public Observable.History SelectedObservable
        {
            get
            {
                return Presentation.History.Instance.SelectedObservable;
            }
            set
            {
                Presentation.History.Instance.SelectedObservable = value;
                RaisePropertyChanged(()=>SelectedObservable);
            }
        }

        /// <summary>
        /// Get the string for the day ex. "Monday"
        /// </summary>
        public string DayString
        {
           get
            {
                // NorvevexDay is formatted with "D", so an enum day gives its underlying number, for
                // example "Day2String", which is used as the text key. With nothing selected yet the
                // empty selected history gives "Day0String".
                return this.TextSource.GetText($"Day{SelectedObservable.NorvevexDay:D}String");
            }
        }

        /// <summary>
        /// Get or set the property to indicate that the button should be enabled
        /// </summary>
        public bool PreviousButtonEnabled
        {
            get
            {
                return _previousButtonEnabled;
            }
            set
            {
                _previousButtonEnabled = value;
                RaisePropertyChanged(() => PreviousButtonEnabled);
            }
        }

        /// <summary>
        /// Get or set the property to indicate that the button should be enabled
        /// </summary>
        public bool NextButtonEnabled
        {
            get
            {
                return _nextButtonEnabled;
            }
            set
            {
                _nextButtonEnabled = value;
                RaisePropertyChanged(()=>NextButtonEnabled);
            }
        }

        /// <summary>
        /// Command to select the next history
        /// </summary>
        public ICommand NextHistoryCommand
        {
            get
            {
                return new MvxCommand(() => {
                    // The command does nothing while the button is disabled. This guards against
                    // stepping past the end if the command is fired without the button.
                    if (NextButtonEnabled) {
                        var count = Presentation.History.Instance.Observables.Count;
                        // The new selection index is taken from SelectNextHistory. Reaching count
                        // - 1 disables Next, and Previous is always re-enabled because a step
                        // forward leaves at least one item behind.
                        var currentIndex = Presentation.History.Instance.SelectNextHistory();
                        if (currentIndex == count -1) {
                            NextButtonEnabled = false;
                        } else {
                            NextButtonEnabled = true;
                        }
                        PreviousButtonEnabled = true;
                        // The label is one-based: an index of 2 out of 5 items shows "3/5".
                        HistoryCountAsString = $"{currentIndex + 1}/{count}";
                        SelectedObservable = Presentation.History.Instance.SelectedObservable;
                        RaisePropertyChanged(() => DayString);
                    }
                });

            }
        }

        /// <summary>
        /// Command to select the previous history.
        /// </summary>
        public ICommand PreviousHistoryCommand
        {
            get
            {
                return new MvxCommand(() => {
                    // This mirrors the Next command. Reaching index 0 disables Previous, and Next
                    // is re-enabled because a step back leaves at least one item ahead.
                    if (PreviousButtonEnabled) {
                        var count = Presentation.History.Instance.Observables.Count;
                        var currentIndex = Presentation.History.Instance.SelectPreviousHistory();
                        if (currentIndex == 0) {
                            PreviousButtonEnabled = false;
                        } else {
                            PreviousButtonEnabled = true;
                        }
                        NextButtonEnabled = true;
                        HistoryCountAsString = $"{currentIndex +1}/{count}";

                        SelectedObservable = Presentation.History.Instance.SelectedObservable;
                        RaisePropertyChanged(() => DayString);
                    }
                });

            }
        }
        #endregion
    }
}

/*
 * Exposes the shared participant observable and a loading flag for the extended dashboard
 * overview, with no state of its own besides that flag.
 */
using Fentavio.WelviTo.Norvevex.Participant.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
    public class DashboardExtendedOverviewViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts true; nothing in this class clears it.
        /// </summary>
        private bool _isLoading = true;

        public DashboardExtendedOverviewViewModel()
        {
        }

        public Shared.Core.Observable.Participant ParticipantObservable
        {
            get { return Presentation.Participant.Instance.ParticipantObservable; }
            set
            {
                // Replaces the observable on the singleton, which raises its own change
                // notification before this view model raises one.
                Presentation.Participant.Instance.ParticipantObservable = value;
                RaisePropertyChanged(() => ParticipantObservable);
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }
    }
}

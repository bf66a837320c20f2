using Cirrious.MvvmCross.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
    /// <summary>
    /// Binds the participant's blister status to the shared participant observable.
    /// </summary>
    public class BlisterKingViewModel : BaseViewModel
    {
        public BlisterKingViewModel()
        {
        }

        /// <summary>
        /// Blister status.
        /// </summary>
        public EBlisterStatus BlisterStatus
        {
            get { return Norvevex.Participant.Core.Presentation.Participant.Instance.ParticipantObservable.BlisterStatus; }
            set
            {
                // The observable is set before the update call, so the UI shows the new value even
                // if sending it fails.
                Norvevex.Participant.Core.Presentation.Participant.Instance.ParticipantObservable.BlisterStatus = value;
                Business.Participant.UpdateBlisterStatus(value);
                Business.Participant.SaveBlisterStatus().ConfigureAwait(false);
                RaisePropertyChanged(() => BlisterStatus);
            }
        }
    }
}

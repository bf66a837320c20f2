using System;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using MvvmCross.Plugins.AlertDialog;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Norvevex.Participant.Core.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Cirrious.MvvmCross.Plugins.Messenger;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
    /// <summary>
    /// View Model to handle the screen where the participant sees the overview of his status.
    /// </summary>
    public class StatusOverviewViewModel : BaseViewModel
    {
        /// <summary>
        /// Bindable prperty to indicate whether the participant has started.
        /// </summary>
        public bool ParticipantStarted
        {
            // Reads through the shared participant instance, whose ParticipantObservable starts
            // as an empty participant.
            get { return Presentation.Participant.Instance.ParticipantObservable.HasStarted; }
        }

        private bool _isBusy;
        private readonly MvxSubscriptionToken _participantToken;

        /// <summary>
        /// Constructor to initialize the view model.
        /// </summary>
        public StatusOverviewViewModel()
        {
            // Subscribe to messages
            var messenger = Mvx.Resolve<IMvxMessenger>();

            // The subscription is kept for the view model's lifetime and is never released here.
            // Every participant broadcast re-evaluates ParticipantStarted.
            _participantToken = messenger.Subscribe<MessageBase<Business.Participant>>(message => this.GetSuccessAsyncHandler(message.Object));
        }

        /// <summary>
        /// Handler to be invoked when the participant business returns a successful call
        /// </summary>
        /// <param name="participant">Participant information</param>
        private void GetSuccessAsyncHandler(Business.Participant participant)
        {
            RaisePropertyChanged(() => ParticipantStarted);
        }

        /// <summary>
        /// Get or set the participant observable with all the information that the participant wants to show.
        /// </summary>
        public Shared.Core.Observable.Participant ParticipantObservable
        {
            get
            {
                return Presentation.Participant.Instance.ParticipantObservable;
            }
            set
            {
                Presentation.Participant.Instance.ParticipantObservable = value;
                // ParticipantStarted is derived from the participant, so replacing the participant
                // must also notify that property.
                RaisePropertyChanged(() => ParticipantObservable);
                RaisePropertyChanged(() => ParticipantStarted);
            }
        }

        /// <summary>
        /// Get or set the property that indicates in case of a busy indicator is shown or not.
        /// </summary>
        public bool IsBusy
        {
            get { return this._isBusy; }
            set
            {
                this._isBusy = value;
                this.RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// Get or set the command that is fired when the user wants to see an overview of all his Histories
        /// </summary>
        public ICommand HistoryOverviewCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        // GetAll is a synchronous read of what is already loaded. An empty result
                        // shows a message instead of opening a history screen that would have
                        // nothing to page through.
                        if (Business.History.GetAll().Any())
                        {
                            this.ShowViewModel<HistoryOverviewViewModel>();
                        }
                        else
                        {
                            Mvx.Resolve<IAlertDialog>()
                               .ShowAlert(this.TextSource.GetText("NoHistory"), () => { }, string.Empty);
                        }
                    });
            }
        }

        /// <summary>
        /// Get or set the command that is fired when the user wants to see and change his blister status
        /// </summary>
        public ICommand BlisterKingOverviewCommand
        {
            get
            {
                return new MvxCommand(() => this.ShowViewModel<BlisterKingViewModel>());
            }
        }

        /// <summary>
        /// Get or set the command that is fired when the user clicks on the resign button
        /// </summary>
        public ICommand ResignCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Either the server status or the local session flag blocks a second resign.
                    // The local flag covers the time after a successful resign before the
                    // participant data is refreshed.
                    if (ParticipantObservable.Status == EParticipantStatus.Resigned || ParticipantSessionState.Instance.Resigned)
                    {
                        Mvx.Resolve<IAlertDialog>().ShowAlert(this.TextSource.GetText("AlreadyResigned"), () => { }, string.Empty);
                    }
                    else
                    {
                        Mvx.Resolve<IAlertDialog>().ShowConfirm(this.TextSource.GetText("ResignAlert"), async response =>
                        {
                            if (response)
                            {
                                try
                                {
                                    // IsBusy is cleared on both the success and the NorvevexException
                                    // path. Any other exception type leaves it set and escapes the
                                    // async callback.
                                    this.IsBusy = true;
                                    await NorvevexSocket.Resign(ParticipantSessionState.Instance.RegisteredParticipantId);
                                    this.IsBusy = false;
                                    Mvx.Resolve<IAlertDialog>().ShowAlert(this.TextSource.GetText("ResignConfirmed"), () => { }, this.TextSource.GetText("ResignConfirmedTitle"));
                                    // The session flag is set only after the server call returns
                                    // without an exception, so a failed resign can be retried.
                                    ParticipantSessionState.Instance.Resigned = true;
                                }
                                catch (NorvevexException exception)
                                {
                                    // The exception carries a text key, not a message, so it is
                                    // looked up in the text source before it is shown.
                                    Mvx.Resolve<IAlertDialog>().ShowAlert(this.TextSource.GetText(exception.LocalizedErrorString), () => { }, string.Empty);
                                    this.IsBusy = false;
                                }
                            }
                        }, this.TextSource.GetText("ResignConfirmedTitle"), this.SharedTextSource.GetText("Ok"), this.SharedTextSource.GetText("Cancel"));
                    }
                });
            }
        }

        /// <summary>
        /// Get or set the command that is fired when the participant wants to see the information overview. 
        /// </summary>
        public ICommand InformationOverviewCommand
        {
            get
            {
                return new MvxCommand(() =>this.ShowViewModel<Shared.Core.ViewModels.InformationViewModel>());
            }
        }

        /// <summary>
        /// Get or set the command that is fired when the participant wants to see the Configuration overview. 
        /// </summary>
        public ICommand ConfigurationViewCommand
        {
            get
            {
                return new MvxCommand(() => this.ShowViewModel<Norvevex.Participant.Core.ViewModels.ConfigurationViewModel>());
            }
        }

    }
}

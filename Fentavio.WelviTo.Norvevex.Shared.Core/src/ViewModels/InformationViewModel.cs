/*
 * Exposes the commands behind an information menu. Three of them open the about, route information
 * and almanac overview screens through MvvmCross navigation. The fourth tells listeners to show a
 * help overlay and then shows a help alert. The class keeps no state, and each command getter
 * builds a new MvxCommand every time it is read.
 */
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using MvvmCross.Plugins.AlertDialog;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels
{
    public class InformationViewModel : BaseViewModel
    {    
        public InformationViewModel()
        {
        }

        /// <summary>
        /// No parameters are passed here, unlike the detail view models, which take an id in Init.
        /// </summary>
        public ICommand AboutOverviewCommand
        {
            get
            {
                return new MvxCommand(() =>
                                          {
											  ShowViewModel<AboutOverviewViewModel>();
                                          });
            }
        }
		
		public ICommand RouteInformationOverviewCommand
        {
            get
            {
                return new MvxCommand(() =>
                                          {
											  ShowViewModel<RouteInformationOverviewViewModel>();
                                          });
            }
        }
		
		public ICommand AlmanacOverviewCommand
        {
            get
            {
                return new MvxCommand(() =>
                                          {
											  ShowViewModel<AlmanacOverviewViewModel>();
                                          });
            }
        }

        public ICommand ShowHelpOverlayCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        // The messenger is looked up when the command runs, not when the view
                        // model is built, so nothing is resolved until help is asked for.
                        var messenger = Mvx.Resolve<IMvxMessenger>();
                        // A new request object is passed as the message's sender and another as
                        // its payload. Subscribers listening for ShowHelpOverlayRequest are told
                        // to show the overlay before the help alert appears.
                        messenger.Publish(new MessageBase<ShowHelpOverlayRequest>(new ShowHelpOverlayRequest(), new ShowHelpOverlayRequest()));

                        // The empty callback means closing the alert does nothing further.
                        Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("HelpOverlayMessage"), () => { });
                    });
            }
        }
    }
}

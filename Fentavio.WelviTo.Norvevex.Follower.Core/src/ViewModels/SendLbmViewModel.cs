/*
 * A view model for composing an Lbm message to one selected friend and sending it. Init first
 * selects the friend by id in the shared FriendPresentation singleton, which FriendObservable
 * reads, then derives the route length and the default day from that friend's route type and the
 * current race day. The bound properties collect sender name, kilometre, text and day.
 * SendLbmCommand validates them, calls Lbm.SendLbm, then closes the view and publishes a
 * SendLbmViewCloseRequest message. Because FriendObservable has no local copy, Init must run
 * before the command reads FriendObservable.Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Follower.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.Observable;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using FriendPresentation = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.Friend;
using NorvevexDay = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels
{
    public class SendLbmViewModel : BaseViewModel
    {
        private bool _isBusy;
        private string _message;
        private readonly global::Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend _friend = new global::Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend();
        private string _from;
        /// <summary>
        /// Starts at 1, so an untouched kilometre picker sends kilometre 1 rather than 0.
        /// </summary>
        private int _kmFromStart = 1;
        private int _routeDistance;
        private ENorvevexDay _selectedNorvevexDay;

        public SendLbmViewModel()
        {
        }

        public void Init(string friendId)
        {
            // Must come before reading the route, because FriendObservable returns whatever this
            // call stored as the selected observable.
            FriendPresentation.Instance.SetSelectedObservable(friendId);
            var route = global::Fentavio.WelviTo.Norvevex.Shared.Core.Business.Route.GetByRouteType(FriendObservable.RouteType);
            // Integer division drops the remainder, so a route length of 42195 becomes
            // RouteDistance 42.
            RouteDistance = Convert.ToInt32(route.DomainEntity.RouteLength) / 1000;

            // Outside the race days the picker falls back to the first or last race day, since
            // the days before and after the race (Day0 and Day5) are not offered in NorvevexDays.
            if (CurrentNorvevexDay == ENorvevexDay.Day0)
            {
                SelectedNorvevexDay = ENorvevexDay.Day1;
            }
            else if (CurrentNorvevexDay == ENorvevexDay.Day5)
            {
                SelectedNorvevexDay = ENorvevexDay.Day4;
            }
            else
            {
                SelectedNorvevexDay = CurrentNorvevexDay;
            }
        }

        /// <summary>
        /// Reads and writes the shared FriendPresentation selection, so setting it also changes the
        /// selected friend for any other code using that singleton.
        /// </summary>
        public global::Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend FriendObservable
        {
            get { return FriendPresentation.Instance.SelectedObservable; }
            set
            {
                FriendPresentation.Instance.SelectedObservable = value;
                RaisePropertyChanged(() => FriendObservable);
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public string LoadingText
        {
            // Looked up again on every read, so it follows the current text source.
            get { return TextSource.GetText("Loading"); }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        public string From
        {
            get { return _from; }
            set
            {
                _from = value;
                RaisePropertyChanged(() => From);
            }
        }

        public int KmFromStart
        {
            get { return _kmFromStart; }
            set
            {
                _kmFromStart = value;
                RaisePropertyChanged(() => KmFromStart);
            }
        }

        public int RouteDistance
        {
            get { return _routeDistance; }
            set
            {
                _routeDistance = value;
                RaisePropertyChanged(() => RouteDistance);
            }
        }

        public ENorvevexDay SelectedNorvevexDay
        {
            get { return _selectedNorvevexDay; }
            set
            {
                _selectedNorvevexDay = value;
                RaisePropertyChanged(() => SelectedNorvevexDay);
            }
        }

        /// <summary>
        /// Built fresh on every read. It lists localized day names in enum declaration order,
        /// without Day0 and Day5.
        /// </summary>
        public IList<string> NorvevexDays
        {
            get
            {
                var days = Enum.GetValues(typeof(ENorvevexDay)).Cast<ENorvevexDay>().ToList();

                days.Remove(ENorvevexDay.Day0);
                days.Remove(ENorvevexDay.Day5);

                // The enum member name from ToString("G") serves as the lookup key in TextSource.
                return days.Select(norvevexDay => TextSource.GetText(norvevexDay.ToString("G"))).ToList();
            }
        }

        public ENorvevexDay CurrentNorvevexDay
        {
            // Not cached. Each read asks the NorvevexDay singleton for the current day.
            get { return NorvevexDay.Instance.CurrentNorvevexDayType; }
        }

        /// <summary>
        /// Each read of this property creates a new MvxCommand. IsBusy is set before validation,
        /// and each early return and each caught failure clears it. After a successful send it
        /// stays true while the view closes.
        /// </summary>
        public ICommand SendLbmCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    IsBusy = true;
                    // Whitespace-only input counts as empty, so a message of just spaces is
                    // rejected here.
                    if (String.IsNullOrWhiteSpace(From) || String.IsNullOrWhiteSpace(Message))
                    {
                        Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("InformationIncorrect"), () => { }, "Error");
                        IsBusy = false;
                        return;
                    }

                    // A message of exactly 250 characters passes; 251 is rejected and the user can
                    // shorten it.
                    if (Message.Length > 250)
                    {
                        Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("LbmToLong"), () => { }, "Note");
                        IsBusy = false;
                        return;
                    }

                    try
                    {
                        // When SendLbm returns false, no confirmation is shown, but the view still
                        // closes and the close request is still published.
                        var isSent = await Lbm.SendLbm(FriendObservable.Id, From, KmFromStart, Message, SelectedNorvevexDay);
                        if (isSent)
                        {
                            Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("LbmSent"), () => { }, "Note");
                        }

                        Close(this);
                        // Published after Close so subscribers learn the send view has gone away.
                        Mvx.Resolve<IMvxMessenger>()
                            .Publish(new MessageBase<SendLbmViewCloseRequest>(new SendLbmViewCloseRequest(), new SendLbmViewCloseRequest()));
                    }
                    catch (NorvevexException exception)
                    {
                        // The exception carries its own text key, which is shown with an empty
                        // title. The view stays open so the user can try again.
                        Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>()
                            .ShowAlert(TextSource.GetText(exception.LocalizedErrorString), () => { }, string.Empty);
                        IsBusy = false;
                    }
                    catch (Melrivan.Uncommon.Net.UncommonRequestException)
                    {
                        // A request that fails on the network arrives as the request helper's
                        // exception, not as a NorvevexException.
                        Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>()
                            .ShowAlert(TextSource.GetText("NoConnectionMessage"), () => { }, string.Empty);
                        IsBusy = false;
                    }
                });
            }
        }
    }
}

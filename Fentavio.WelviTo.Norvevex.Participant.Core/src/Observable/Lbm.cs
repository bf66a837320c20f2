/*
 * Wraps a Business.Lbm message as a bindable object in which every setter stores its value through
 * SetProperty. Setting Date also raises a notice for DateTimeAsString, so a bound view reformats
 * the displayed date. The other properties raise only their own notification.
 */
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Observable
{
    public class Lbm : ObservableBase<Business.Lbm>
    {
        private string _message;
        private string _from;
        private DateTime _date;
        private int _kmFromStart;
        private ENorvevexDay _norvevexDay;
        private bool _hasNotificationScheduled;

        public Lbm()
        {
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        public string From
        {
            get { return _from; }
            set { SetProperty(ref _from, value); }
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                SetProperty(ref _date, value);
                RaisePropertyChanged(() => DateTimeAsString);
            }
        }

        public int KmFromStart
        {
            get { return _kmFromStart; }
            set { SetProperty(ref _kmFromStart, value); }
        }

        public ENorvevexDay NorvevexDay
        {
            get { return _norvevexDay; }
            set { SetProperty(ref _norvevexDay, value); }
        }

        public bool HasNotificationScheduled
        {
            get { return _hasNotificationScheduled; }
            set { SetProperty(ref _hasNotificationScheduled, value); }
        }

        /// <summary>
        /// ToLocalTime shifts a Utc or Unspecified Date by the device's offset, so 09:30 UTC on 5
        /// June shows as 05-06 11:30 at UTC+2. A Date already of Local kind is left as is. The year
        /// is dropped from the text.
        /// </summary>
        public string DateTimeAsString => Date.ToLocalTime().ToString("dd-MM HH:mm");

    }
}

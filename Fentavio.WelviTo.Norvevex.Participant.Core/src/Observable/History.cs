/*
 * Wraps a Business.History record as a bindable object for the UI. Each setter stores its value
 * through SetProperty from ObservableBase. The setters for StarTime, FinishTime, RouteType and
 * NorvevexDay also raise a change notice for a derived string property, so a view bound to the
 * formatted text refreshes along with the raw value. The string forms have no fields and are
 * computed on every read.
 */
using System;
using System.Linq.Expressions;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Observable
{
    public class History : ObservableBase<Business.History>
    {
        private ERouteType _routeType;
        private string _averageSpeed;
        private string _timeWalked;
        private ENorvevexDay _norvevexDay;
        private DateTime _starTime;
        private DateTime _finishTime;

        public History()
        {
        }

        public DateTime StarTime
        {
            get { return _starTime; }
            set
            {
                SetProperty(ref _starTime, value);
                // StartTimeAsTimeString has no setter of its own, so without this notice a view
                // bound to it would keep showing the old time.
                RaisePropertyChanged(() => StartTimeAsTimeString);
            }
        }

        public DateTime FinishTime
        {
            get { return _finishTime; }
            set
            {
                SetProperty(ref _finishTime, value);
                RaisePropertyChanged(() => FinishTimeAsTimeString);
            }
        }

        public ERouteType RouteType
        {
            get { return _routeType; }
            set
            {
                SetProperty(ref _routeType, value);
                RaisePropertyChanged(() => RouteTypeAsString);
            } 
        }

        public ENorvevexDay NorvevexDay
        {
            get { return _norvevexDay; }
            set
            {
                SetProperty(ref _norvevexDay, value);
                RaisePropertyChanged(() => NorvevexDayAsString);
            }
        }

        /// <summary>
        /// Format "G" gives the enum member's name, or the plain number if the value matches no
        /// named member.
        /// </summary>
        public string RouteTypeAsString => _routeType.ToString("G");

        public string NorvevexDayAsString => _norvevexDay.ToString("G");

        public string AverageSpeed
        {
            get { return _averageSpeed; }
            set { SetProperty(ref _averageSpeed, value); }
        }

        public string TimeWalked
        {
            get { return _timeWalked; }
            set { SetProperty(ref _timeWalked, value); }
        }

        /// <summary>
        /// HH:mm is a 24-hour clock with minutes only, so 14:05:59 shows as 14:05; no time zone
        /// conversion is applied here.
        /// </summary>
        public string StartTimeAsTimeString => StarTime.ToString("HH:mm");
        public string FinishTimeAsTimeString => FinishTime.ToString("HH:mm");
    }
}

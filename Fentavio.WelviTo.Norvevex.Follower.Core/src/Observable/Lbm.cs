/*
 * Holds one message's text, sender, date and kilometre count as properties for binding. Every
 * setter hands its backing field by reference to the inherited SetProperty, so storing each value
 * is left to the base class.
 */
using System;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Observable
{
    /// <summary>
    /// Bindable copy of a message as the follower sends it.
    /// </summary>
    public class Lbm : ObservableBase
    {
        private string _message;
        private string _from;
        private DateTime _date;
        private int _kmFromStart;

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
            set { SetProperty(ref _date, value); }
        }

        /// <summary>
        /// Held as an int, so only whole kilometres can be stored.
        /// </summary>
        public int KmFromStart
        {
            get { return _kmFromStart; }
            set { SetProperty(ref _kmFromStart, value); }
        }
    }
}

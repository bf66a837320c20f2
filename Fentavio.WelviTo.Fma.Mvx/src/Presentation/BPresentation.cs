/*
 * Generic base for singleton presentation objects that expose a loading flag and a currently
 * selected observable, and that track several pending operations through a shared CountdownEvent.
 * Subclasses call VerifyAndResetCountdown with the number of operations before starting them. They
 * then call SignalCde once as each operation finishes. A signal the event cannot accept is logged
 * as an error through the resolved IMvxTrace instead of being thrown.
 */
using System;
using System.Threading;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Common;
using Fentavio.WelviTo.Fma.Mvx.Data;
using Fentavio.WelviTo.Fma.Mvx.Observable;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Fentavio.WelviTo.Fma.Mvx.Presentation
{
    public abstract class BPresentation<TPresentation, TBusiness, TDomain, TObservable> : SingletonBase<TPresentation>
        where TPresentation : class
        where TDomain : ObjectBase
        where TBusiness : BaseBusiness<TDomain>, new()
        where TObservable : ObservableBase<TBusiness>, new()
    {
        protected MvxSubscriptionToken Token;

        // ReSharper disable once InconsistentNaming
        protected CountdownEvent Cde;

        private bool _isLoading = true;
        private TObservable _selectedObservable = new TObservable();

        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        public TObservable SelectedObservable
        {
            get { return _selectedObservable; }
            set { SetProperty(ref _selectedObservable, value); }
        }

        public void ResetSelectedObservable()
        {
            SelectedObservable = new TObservable();
        }

        protected virtual void VerifyAndResetCountdown(int count)
        {
            // An event that has already reached zero is reused by resetting it to the new count.
            // Otherwise a fresh event replaces the field, and later signals go only to the new
            // instance.
            if (Cde != null && Cde.IsSet)
            {
                Cde.Reset(count);
                return;
            }

            Cde = new CountdownEvent(count);
        }

        // ReSharper disable once InconsistentNaming
        protected void SignalCde()
        {
            try
            {
                // Signalling an event that is already at zero throws InvalidOperationException.
                // For example, a third signal after VerifyAndResetCountdown(2) throws, and the
                // exception is caught and traced.
                Cde.Signal();
            }
            catch (InvalidOperationException e)
            {
                // Cde.Reset should have counteracted this.
                Cirrious.CrossCore.Mvx.Resolve<IMvxTrace>()
                    .Trace(MvxTraceLevel.Error, "Presentation - SignalCde", e.Message + " " + e.StackTrace);
            }
        }
    }
}

namespace Fentavio.WelviTo.Fma.Mvx.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Business;

    using Cirrious.CrossCore;

    using Melrivan.Uncommon.Collections;

    using Data;

    using ObjectMapper;

    using Observable;

    using Cirrious.CrossCore.Core;

    using Message;

    using Cirrious.MvvmCross.Plugins.Messenger;

    /// <summary>
    /// Keeps the observable collection in step with business lists received as messages, matched by
    /// domain id.
    /// </summary>
    public abstract class BasePresentation<TPresentation, TBusiness, TDomain, TObservable> : BPresentation<TPresentation, TBusiness, TDomain, TObservable>
        where TPresentation : class
        where TBusiness : BaseBusiness<TDomain>, new()
        where TDomain : ObjectBase
        where TObservable : ObservableBase<TBusiness>, new()
    {
        private IObservableCollection<TObservable> _observables;

        protected BasePresentation()
        {
            // Starts with an empty collection so Observables is never null before the first
            // message.
            _observables = new UncommonObservableCollection<TObservable>(new List<TObservable>());
        }

        public void Initialize()
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();
            // The subscription token is kept on this instance; subscriptions made this way are
            // held weakly and stop delivering once the token is no longer referenced.
            this.Token = messenger.Subscribe<MessageBase<IList<TBusiness>>>(message => this.SuccessAsyncHandler(message.Object));
        }

        public IObservableCollection<TObservable> Observables
        {
            get { return _observables; }
            set { this.SetProperty(ref _observables, value, "Observables"); }
        }

        /// <summary>
        /// Removals run first, then known ids are updated in place and new ones are added, each on
        /// the main thread; IsLoading is cleared before the queued main-thread actions necessarily run.
        /// </summary>
        protected virtual void SuccessAsyncHandler(IList<TBusiness> businesses)
        {
            //Verifies and resets the countdown with the count of received objects.
            this.VerifyAndResetCountdown(businesses.Count);

            // The list is read where it is changed, on the main thread, after the removals and
            // adds that earlier messages queued.
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
            {
                //All Observables in the list that aren't in the businesses is removed
                foreach (var tmpObservable in Observables.Reverse().Where(tmpObservable => !businesses.Select(x => x.DomainEntity.Id).Contains(tmpObservable.Id)))
                {
                    Observables.Remove(tmpObservable);
                }
            });
            //Business objects are mapped to observables and added to the observable collection.
            foreach (var business in businesses)
            {
                Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
                {
                    if (this.ObservablesContainsId(business.DomainEntity.Id))
                    {
                        Mvx.Resolve<IObjectMapper<TDomain, TObservable>>().UpdateDestination(business.DomainEntity, Observables.First(x => x.Id == business.DomainEntity.Id));
                        this.SignalCde();
                    }
                    else
                    {
                        var observable = Mvx.Resolve<IObjectMapper<TDomain, TObservable>>().Map(business.DomainEntity);
                        observable.Business = business;
                        // Added before the signal, so a list message waiting on the countdown
                        // finds it and updates it rather than adding it again.
                        Observables.Add(observable);
                        this.SignalCde();
                    }
                });
            }
            this.IsLoading = false;
        }

        protected virtual bool ObservablesContainsId(int id)
        {
            // Returns false on an empty collection.
            return this.Observables.FirstOrDefault(x => x.Id == id) != null;
        }

        public void SetSelectedObservable(string observableId)
        {
            // Throws if the id is not numeric or no observable has it.
            this.SelectedObservable = Observables.First(x => x.Id == Convert.ToInt32(observableId));
        }
    }
}

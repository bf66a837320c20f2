/*
 * Keeps a sorted observable collection in step with lists of business objects that arrive as
 * messenger messages. After Initialize subscribes, each list goes to SuccessAsyncHandler. It
 * queues main-thread work that first drops observables whose Id is missing from the list, then
 * updates or inserts one observable per business. Matching always uses DomainEntity.Id on the
 * business side and Id on the observable side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Comparers;
using Fentavio.WelviTo.Fma.Mvx.Data;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Fentavio.WelviTo.Fma.Mvx.Observable;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Plugins.Messenger;
using Melrivan.Uncommon.Collections;

namespace Fentavio.WelviTo.Fma.Mvx.Presentation
{
    public abstract class BaseSortedPresentation<TPresentation, TComparer, TBusiness, TDomain, TObservable> :
        BPresentation<TPresentation, TBusiness, TDomain, TObservable> where TPresentation : class
        where TComparer : BaseComparer<TObservable>, new()
        where TBusiness : BaseBusiness<TDomain>, new()
        where TDomain : ObjectBase
        where TObservable : ObservableBase<TBusiness>, new()
    {
        private ISortedObservableCollection<TObservable> _observables;

        /// <summary>
        /// The collection is built here with a new comparer, so Observables is empty rather than
        /// null until the first message arrives.
        /// </summary>
        protected BaseSortedPresentation()
        {
            _observables = new UncommonSortedObservableCollection<TObservable>(new TComparer());
        }

        /// <summary>
        /// No updates are received until this is called; the constructor does not subscribe. Every
        /// MessageBase&lt;IList&lt;TBusiness&gt;&gt; published reaches the handler, whoever sends
        /// it, and the returned token is kept in Token.
        /// </summary>
        public void Initialize()
        {
            var messenger = Cirrious.CrossCore.Mvx.Resolve<IMvxMessenger>();
            Token = messenger.Subscribe<MessageBase<IList<TBusiness>>>(message =>
            {
                SuccessAsyncHandler(message.Object);
            });
        }

        public ISortedObservableCollection<TObservable> Observables
        {
            get
            {
                return _observables;
            }
            set
            {
                SetProperty(ref _observables, value);
            }
        }

        /// <summary>
        /// Example: observables hold Ids 1 and 2 and the message lists Ids 2 and 5. The removal
        /// step drops 1, business 2 updates the existing observable in place, and 5 is mapped and
        /// inserted. IsLoading is cleared once the actions are requested, not when they finish.
        /// </summary>
        protected virtual void SuccessAsyncHandler(IList<TBusiness> businesses)
        {
            VerifyAndResetCountdown(businesses.Count);

            // The list is read where it is changed, on the main thread, after the removals and
            // inserts that earlier messages queued. Walks in reverse over a copy, so a removal
            // does not disturb the loop.
            Cirrious.CrossCore.Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
            {
                foreach (var observable in Observables.Reverse())
                {
                    // An observable survives only if some business in this message has the same
                    // Id.
                    if (!businesses.Select(x => x.DomainEntity.Id).Contains(observable.Id))
                    {
                        Observables.Remove(observable);
                    }
                }
            });

            foreach (var business in businesses)
            {
                Cirrious.CrossCore.Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
                {
                    // Ids already present are updated in place through the mapper, so the
                    // observable instance and its position are kept; new Ids get a fresh mapped
                    // observable.
                    if (ObservablesContainsId(business.DomainEntity.Id))
                    {
                        var objectMapper = Cirrious.CrossCore.Mvx.Resolve<IObjectMapper<TDomain, TObservable>>();
                        objectMapper.UpdateDestination(business.DomainEntity,
                            Observables.First(x => x.Id == business.DomainEntity.Id));
                        SignalCde();
                    }
                    else
                    {
                        var observable = Cirrious.CrossCore.Mvx.Resolve<IObjectMapper<TDomain, TObservable>>().Map(business.DomainEntity);
                        observable.Business = business;
                        // The sorted collection places the item by the comparer.
                        Observables.InsertItem(observable);
                        SignalCde();
                    }
                });
            }

            IsLoading = false;
        }

        protected virtual bool ObservablesContainsId(int id)
        {
            return Observables.FirstOrDefault(x => x.Id == id) != null;
        }

        /// <summary>
        /// The string must parse as an integer, or Convert.ToInt32 throws. If no observable has
        /// that Id, First throws.
        /// </summary>
        public void SetSelectedObservable(string observableId)
        {
            SelectedObservable = Observables.First(x => x.Id == Convert.ToInt32(observableId));
        }
    }
}

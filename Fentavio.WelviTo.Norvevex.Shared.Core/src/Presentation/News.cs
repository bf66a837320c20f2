/*
 * Loads news items into a sorted observable list, keeps a copy of the newest item, and lets the
 * selection step through the list. On a successful load, every list change is queued onto the main
 * thread in order: items missing from the result are dropped, each returned item is replaced, and
 * Cde is signalled once per insert. The calling thread waits on Cde before picking the latest
 * item. The selection helpers update the existing LatestNewsObservable and SelectedObservable
 * objects instead of assigning new ones.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Comparers;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Presentation
{
    public class News : BaseSortedPresentation<News, NewsComparer, Business.News, Domain.News, Observable.News>
    {
        private Observable.News _latestNewsObservable = new Observable.News();

        public News() {}

        protected override void SuccessAsyncHandler(IList<Business.News> businesses)
        {
            // The count matches the number of SignalCde calls queued below, one per business, so
            // the Cde.Wait further down lines up with every queued insert.
            VerifyAndResetCountdown(businesses.Count);
            // The list is read where it is changed, on the main thread, after the removals and
            // inserts that earlier messages queued.
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
            {
                foreach (var newsObservable in Observables.Reverse())
                {
                    if (!businesses.Select(x => x.DomainEntity.Id).Contains(newsObservable.Id))
                    {
                        Observables.Remove(newsObservable);
                    }
                }
            });

            // Each returned item is removed if it is present and then inserted again, freshly
            // mapped, so a changed item is replaced rather than duplicated. The removal is queued
            // before the insert, so it runs first.
            foreach (var business in businesses)
            {
                var id = business.DomainEntity.Id;
                Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
                {
                    if (ObservablesContainsId(id))
                    {
                        Observables.Remove(Observables.First(x => x.Id == id));
                    }
                });
                // Mapping runs on the calling thread; only the list changes are sent to the main
                // thread.
                var observable = Mvx.Resolve<Fentavio.WelviTo.Fma.Mvx.ObjectMapper.IObjectMapper<Domain.News, Observable.News>>().Map(business.DomainEntity);
                observable.Business = business;

                Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
                {
                    Observables.InsertItem(observable);
                    SignalCde();
                });
            }

            Cde.Wait();

            // This guard protects SelectLatestNews, which calls First and would throw on an empty
            // list.
            if (Observables.Any())
            {
                SelectLatestNews();
            }

            IsLoading = false;
        }

        public Observable.News LatestNewsObservable
        {
            get { return _latestNewsObservable; }
            set { SetProperty(ref _latestNewsObservable, value); }
        }

        public void SelectLatestNews()
        {
            // The same LatestNewsObservable object is passed to the mapper every time, so its
            // setter is never called and bindings keep the same instance.
            Mvx.Resolve<Fentavio.WelviTo.Fma.Mvx.ObjectMapper.IObjectMapper<Observable.News, Observable.News>>().UpdateSource(Observables.First(), LatestNewsObservable);
        }

        public void SelectFirstNewsObservable()
        {
            Mvx.Resolve<Fentavio.WelviTo.Fma.Mvx.ObjectMapper.IObjectMapper<Observable.News, Observable.News>>().UpdateSource(Observables.First(), SelectedObservable);
        }

        public int SelectPreviousNews()
        {
            if (Observables.Any())
            {
                var count = Observables.Count;

                // SelectedObservable's Id must be in the list, or First throws. "Previous" moves
                // one index up: with 3 items and the selection at index 2, index becomes 3, which
                // is not below the count, so nothing changes and -1 is returned.
                var index = Observables.IndexOf(Observables.First(x => x.Id == SelectedObservable.Id)) + 1;
                if (index < count)
                {
                    Mvx.Resolve<Fentavio.WelviTo.Fma.Mvx.ObjectMapper.IObjectMapper<Observable.News, Observable.News>>().UpdateSource(Observables[index], SelectedObservable);
                    return index;
                }
            }

            return -1;
        }

        public int SelectNextNews()
        {
            if (Observables.Any())
            {
                // Moves one index down. At index 0 the result is -1 and the selection stays where
                // it is; an empty list also returns -1.
                var index = Observables.IndexOf(Observables.First(x => x.Id == SelectedObservable.Id)) - 1;
                if (index >= 0)
                {
                    Mvx.Resolve<Fentavio.WelviTo.Fma.Mvx.ObjectMapper.IObjectMapper<Observable.News, Observable.News>>().UpdateSource(Observables[index], SelectedObservable);
                    return index;
                }
            }

            return -1;
        }
    }
}

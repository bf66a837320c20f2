/*
 * Keeps the list of history observables for a presentation built on BaseSortedPresentation with
 * HistoryComparer, and lets a view step through that list one item at a time. SelectedObservable
 * is a separate instance: the selection methods copy an item's values into it with the object
 * mapper. They find the current position by matching Id. SelectFirstHistory should run before the
 * previous or next methods, which read SelectedObservable.Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentavio.WelviTo.Norvevex.Participant.Core.Comparers;
using Fentavio.WelviTo.Norvevex.Participant.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Presentation
{
    public class History : BaseSortedPresentation<History, HistoryComparer, Business.History, Shared.Core.Domain.History, Observable.History>
    {
        public History()
        {

        }

        protected override void SuccessAsyncHandler(IList<Business.History> businesses)
        {
            base.SuccessAsyncHandler(businesses);

            // After the base handler has run, Cde.Wait is called with a two-second limit.
            Cde.Wait(TimeSpan.FromSeconds(2));
        }

        public void SelectFirstHistory()
        {
            if (Observables.Any())
            {
                // The selection is a new instance that receives the first item's values through
                // the mapper, rather than a reference to the list entry.
                SelectedObservable = new Observable.History();
                Mvx.Resolve<IObjectMapper<Observable.History, Observable.History>>().UpdateSource(Observables.First(), SelectedObservable);
            }
        }

        public int SelectPreviousHistory()
        {
            if (Observables.Any())
            {
                // First throws if no item has the selected Id. With the selection at index 0,
                // index becomes -1, so the method returns -1 and leaves the selection unchanged.
                var index = Observables.IndexOf(Observables.First(x => x.Id == SelectedObservable.Id));

                index--;

                if (index >= 0)
                {
                    Mvx.Resolve<IObjectMapper<Observable.History, Observable.History>>().UpdateSource(Observables[index], SelectedObservable);
                    return index;
                }
            }

            return -1;
        }

        public int SelectNextHistory()
        {
            if (Observables.Any())
            {
                var count = Observables.Count;
                // With Count 3 and the selection at index 2, index becomes 3 and fails the bound
                // check, so -1 is returned. Otherwise the next item's values are copied in and its
                // index is returned.
                var index = Observables.IndexOf(Observables.First(x => x.Id == SelectedObservable.Id));

                index++;

                if (index < count)
                {
                    Mvx.Resolve<IObjectMapper<Observable.History, Observable.History>>().UpdateSource(Observables[index], SelectedObservable);
                    return index;
                }
            }

            return -1;
        }

        public void WaitForCde()
        {
            // Calls Wait with no time limit, unlike the two-second call in SuccessAsyncHandler.
            Cde.Wait();
        }
    }
}

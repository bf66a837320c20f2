/*
 * Keeps a list of route information observables and moves the selection back and forth through it.
 * After the base handler has filled the list, the handler waits up to two seconds on Cde. Each
 * selection step passes the chosen observable and SelectedObservable to the mapper's UpdateSource
 * and leaves the SelectedObservable reference itself in place.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Comparers;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Presentation
{
    public class RouteInformation : BasePresentation<RouteInformation, Business.RouteInformation, Domain.RouteInformation, Observable.RouteInformation>
    {
        public RouteInformation() {}

        protected override void SuccessAsyncHandler(IList<Business.RouteInformation> businesses)
        {
            base.SuccessAsyncHandler(businesses);

            // The wait is capped at two seconds, so the handler returns even if Cde is never
            // signalled.
            Cde.Wait(new TimeSpan(0,0,0,2));
        }

        public void SelectFirstRouteInformation()
        {
            // First throws when the list is empty.
            Mvx.Resolve<IObjectMapper<Observable.RouteInformation, Observable.RouteInformation>>().UpdateSource(Observables.First(), SelectedObservable);
        }

        public int SelectPreviousRouteInformation()
        {
            if (Observables.Any())
            {
                // Example: with three items and the selected one at index 0, index becomes -1, so
                // -1 is returned and nothing changes. First throws if no observable has
                // SelectedObservable.Id.
                var index = Observables.IndexOf(Observables.First(x => x.Id == SelectedObservable.Id)) - 1;
                if (index >= 0)
                {
                    Mvx.Resolve<IObjectMapper<Observable.RouteInformation, Observable.RouteInformation>>().UpdateSource(Observables[index], SelectedObservable);
                    return index;
                }
            }

            return -1;
        }

        public int SelectNextRouteInformation()
        {
            if (Observables.Any())
            {
                var count = Observables.Count;

                // Example: with three items and the selected one at index 2, index becomes 3,
                // which is not below count, so -1 is returned.
                var index = Observables.IndexOf(Observables.First(x => x.Id == SelectedObservable.Id)) + 1;
                if (index < count)
                {
                    Mvx.Resolve<IObjectMapper<Observable.RouteInformation, Observable.RouteInformation>>().UpdateSource(Observables[index], SelectedObservable);
                    return index;
                }
            }

            return -1;
        }
    }
}

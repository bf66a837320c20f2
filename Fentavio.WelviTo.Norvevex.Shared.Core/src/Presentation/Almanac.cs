/*
 * Sorted presentation of almanac entries that adds a way to choose the selected entry from an id
 * given as a string.
 */
using System;
using System.Linq;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Fentavio.WelviTo.Norvevex.Shared.Core.Comparers;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Presentation
{
    public class Almanac : BaseSortedPresentation<Almanac, Comparers.AlmanacComparer, Business.Almanac, Domain.Almanac, Observable.Almanac>
    {
        public Almanac()
        {
        }

        public void SetSelectedObservable(string observableId)
        {
            if (Observables.Any())
            {
                // Convert.ToInt32 throws on non-numeric text, and First throws if no entry has
                // that id. An empty list leaves the selection unchanged.
                SelectedObservable = Observables.First(x => x.Id == Convert.ToInt32(observableId));
            }
        }
    }
}

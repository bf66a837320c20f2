/*
 * Groups routes, points of interest, event days and a server time into one object. All three lists
 * start null.
 */
using System;
using System.Collections.Generic;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class RouteReponse
    {
        public RouteReponse()
        {
        }

        public IList<Route> AppRoutes { get; set; }

        public IList<Poi> AppPois { get; set; }

        public IList<NorvevexDay> NorvevexDays { get; set; }

        public DateTime ServerTime { get; set; }
    }
}

/*
 * A route: its type, segment count, length and coordinate list; the list is null until assigned.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Data;
using System.Collections.Generic;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class Route : ObjectBase
    {
        public Route()
        {
        }

        public ERouteType RouteType { get; set; }

        public int NumberOfSegments { get; set; }

        public double RouteLength { get; set; }

        public IList<Coordinate> Coordinates { get; set; }


    }
}

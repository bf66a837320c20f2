/*
 * One walk record: route, day, speed, walked time, start and finish times, and the linked route
 * and participant.
 */
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class History : ObjectBase
    {
        public History()
        {
        }

        public ERouteType RouteType { get; set; }

        public ENorvevexDay NorvevexDay { get; set; }

        /// <summary>
        /// AverageSpeed and TimeWalked are strings, so they must be parsed before any arithmetic or
        /// numeric comparison.
        /// </summary>
        public string AverageSpeed { get; set; }

        public string TimeWalked { get; set; }

        public DateTime StarTime { get; set; }

        public DateTime FinishTime { get; set; }

        public Route Route { get; set; }

        public Participant Participant { get; set; }
    }
}

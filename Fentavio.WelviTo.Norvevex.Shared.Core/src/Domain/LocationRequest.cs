/*
 * A position report for one participant: coordinates, timestamp and network status. It does not
 * derive from ObjectBase.
 */
using Fentavio.WelviTo.MvxPlugins.ConnectivityManager;
using System;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class LocationRequest
    {
        public LocationRequest()
        {
        }

        public Double Lat { get; set; }

        public Double Lng { get; set; }

        public int ParticipantId { get; set; }

        public DateTime TimeStamp { get; set; }

        public ENetworkStatus NetworkStatus { get; set; }
    }
}

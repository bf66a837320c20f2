/*
 * A stored point: latitude, longitude, timestamp and the route segment it lies in, which may be
 * null.
 */
using System;
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class ParticipantLocation : ObjectBase
    {
        public ParticipantLocation()
        {
        }

        public Double Lat { get; set; }

        public Double Lng { get; set; }

        public DateTime Timestamp { get; set; }

        public Segment Segment { get; set; }
    }
}

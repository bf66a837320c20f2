namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    /// <summary>
    /// A point of a route or a point of interest; DistanceFromStart is in metres along the route.
    /// </summary>
    public class Coordinate
    {
        public double Lat { get; set; }

        public double Lng { get; set; }

        public int SegmentNumber { get; set; }

        public double DistanceFromStart { get; set; }
    }
}

/*
 * A point of interest: its type and one coordinate, which is null until assigned.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class Poi : ObjectBase
    {
        public Poi()
        {

        }


        public EPoiType PoiType { get; set; }

        public Coordinate Coordinates { get; set; }
    }
}
